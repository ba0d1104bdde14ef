/*
 * Answers questions about a Model's property list: it resolves primary key entries to properties,
 * names or ids, looks properties up by name or id, and finds searchable properties and properties
 * of aggregation class. The list-returning primary key helpers go through GetPrimaryKeys, which
 * matches each PrimaryKey id against model.Properties. The aggregation helpers can be narrowed to
 * one View. In that case a property counts only if PropertyIsDisplayed finds its id in the view's
 * localized titles, its table columns or its detail-view controls.
 */
using System.Collections.Generic;
using System.Linq;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Util
{
    public static class ModelUtil
    {
        public static List<string> GetPrimaryKeyNames(Model model)
        {
            return GetPrimaryKeys(model).Select(x => x.Name).ToList();
        }

        /// <summary>
        /// The result keeps the order of model.PrimaryKeys, not of Properties. List.Find returns
        /// null when no property has a key's id, so the result can hold null entries.
        /// </summary>
        public static List<Property> GetPrimaryKeys(Model model)
        {
            List<Property> result = new List<Property>();

            foreach (PrimaryKey primaryKey in model.PrimaryKeys)
            {
                result.Add(model.Properties.Find(x => x.Id == primaryKey.Id));
            }

            return result;
        }

        /// <summary>
        /// The first id here is the one GetProperty(model, 0) falls back to.
        /// </summary>
        public static List<int> GetPrimaryKeyIds(Model model)
        {
            return GetPrimaryKeys(model).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// This reads PrimaryKeys directly without resolving against Properties, so it answers true
        /// even for a key id that has no matching property.
        /// </summary>
        public static bool IsPrimaryKey(Model model, Property property)
        {
            return model.PrimaryKeys.Any(x => x.Id == property.Id);
        }

        public static bool IsPrimaryKey(Model model, int propertyId)
        {
            return model.PrimaryKeys.Any(x => x.Id == propertyId);
        }

        /// <summary>
        /// Returns ids, not names, in the order of model.Properties.
        /// </summary>
        public static List<int> GetAllSearchableProperties(Model model)
        {
            return model.Properties.Where(x => x.IsSearchable).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Without a view, every aggregation-class property is returned; with a view, only those
        /// PropertyIsDisplayed finds in it. Example: A is an aggregation shown in a table column
        /// and B is an aggregation that is not shown. This gives [A, B] with no view and [A] with
        /// that table view.
        /// </summary>
        public static List<string> GetAggregatablePropertyNames(Model model, View view = null)
        {
            List<string> propertyNamesWithAggregationClass = new List<string>();
            foreach (Property property in model.Properties)
            {
                // Properties of other classes fall through both branches and are skipped.
                if (property.Class == PropertyClass.Aggregation && view != null)
                {
                    if (!PropertyIsDisplayed(view, property))
                    {
                        continue;
                    }

                    propertyNamesWithAggregationClass.Add(property.Name);
                }
                else if (property.Class == PropertyClass.Aggregation)
                {
                    propertyNamesWithAggregationClass.Add(property.Name);
                }
            }

            return propertyNamesWithAggregationClass;
        }

        /// <summary>
        /// Uses the same filter as GetAggregatablePropertyNames but stops at the first match. An
        /// empty property list, or no displayed aggregation, gives false.
        /// </summary>
        public static bool HasAggregations(Model model, View view = null)
        {
            foreach (Property property in model.Properties)
            {
                if (property.Class == PropertyClass.Aggregation && view != null)
                {
                    if (!PropertyIsDisplayed(view, property))
                    {
                        continue;
                    }

                    return true;
                }
                else if (property.Class == PropertyClass.Aggregation)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive name match; null when absent, and the first in list order when
        /// names repeat.
        /// </summary>
        public static Property GetProperty(Model model, string propertyName)
        {
            return model.Properties.Find(x => x.Name == propertyName);
        }

        /// <summary>
        /// Id int.MaxValue returns the technical id property held by ModelController, and id 0 is
        /// redirected to the model's first primary key. GetPropertyName maps the same two ids to
        /// 'techid' and 'timestamp'.
        /// </summary>
        public static Property GetProperty(Model model, int propertyId)
        {
            if (propertyId == int.MaxValue)
            {
                return ModelController.TechIdProperty;
            }

            if (propertyId == 0)
            {
                // Indexing [0] throws ArgumentOutOfRangeException when the model has no primary
                // keys.
                propertyId = GetPrimaryKeyIds(model)[0];
            }

            return model.Properties.Find(x => x.Id == propertyId);
        }

        /// <summary>
        /// Returns the first property of type Text in list order, or null if there is none.
        /// </summary>
        public static Property GetFirstTextProperty(Model model)
        {
            return model.Properties.Find(x => x.Type == DataType.Text);
        }

        /// <summary>
        /// Gives one item per primary key in key order, matched by property id. A key with no item
        /// in the row gives a null entry.
        /// </summary>
        public static List<DataItem> GetPrimaryKeyData(Model model, DataRow dataRowLeft)
        {
            List<DataItem> result = new List<DataItem>();

            foreach (Property primaryKey in GetPrimaryKeys(model))
            {
                result.Add(dataRowLeft.Items.Find(x => x.Id == primaryKey.Id));
            }

            return result;
        }

        /// <summary>
        /// Special ids are handled before the lookup: 0 gives 'timestamp', int.MaxValue gives
        /// 'techid', and negative or unknown ids give an empty string. Callers therefore never
        /// receive null.
        /// </summary>
        public static string GetPropertyName(Model model, int propertyId)
        {
            if (propertyId == 0)
            {
                return "timestamp";
            }

            if (propertyId == int.MaxValue)
            {
                return "techid";
            }

            if (propertyId < 0)
            {
                return string.Empty;
            }

            Property property = model.Properties.Find(x => x.Id == propertyId);

            if (property == null)
            {
                return string.Empty;
            }

            return property.Name;
        }

        /// <summary>
        /// Checks in order: an '[id]' token in the localized Title or TabTitle, then a TableView's
        /// columns, then a DetailView's category contents. Any other view type counts only through
        /// the title check; for example, property 7 is displayed if the title localizes to 'Total
        /// [7]'.
        /// </summary>
        private static bool PropertyIsDisplayed(View view, Property property)
        {
            string localizedTitle = view.Title.Localize();
            string localizedTabTitle = view.TabTitle.Localize();

            if (TitleContainsPropertyId(localizedTitle, property.Id) || TitleContainsPropertyId(localizedTabTitle, property.Id))
            {
                return true;
            }

            // A table view returns false here and never reaches the detail-view check.
            if (view is TableView tableView)
            {
                foreach (Column column in tableView.Columns)
                {
                    if (column.PropertyId == property.Id)
                    {
                        return true;
                    }
                }

                return false;
            }

            if (view is DetailView detailView)
            {
                foreach (Category category in detailView.Categories)
                {
                    foreach (Content content in category.Contents)
                    {
                        if (IsPropertyInContent(property, content))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private static bool TitleContainsPropertyId(string localizedTitle, int propertyId)
        {
            // The bracketed token keeps ids apart: id 7 matches 'Sum [7]' but not 'Sum [17]'.
            return localizedTitle.Contains($"[{propertyId}]");
        }

        /// <summary>
        /// Only Line and Region contents are searched, and a Region is searched through each of its
        /// lines.
        /// </summary>
        private static bool IsPropertyInContent(Property property, Content content)
        {
            if (content is Line line)
            {
                if (IsPropertyInControls(property, line))
                {
                    return true;
                }
            }

            if (content is Region region)
            {
                foreach (Line regionLine in region.Lines)
                {
                    if (IsPropertyInControls(property, regionLine))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only Input and Text controls have their PropertyId compared; other control types never
        /// match.
        /// </summary>
        private static bool IsPropertyInControls(Property property, Line line)
        {
            foreach (Control control in line.Controls)
            {
                if ((control is Input input && input.PropertyId == property.Id) || (control is Text text && text.PropertyId == property.Id))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
