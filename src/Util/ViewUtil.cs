/*
 * Helps render and navigate views: it finds buttons by id or name, builds a view's display titles
 * and walks a DetailView's layout tree. For titles, the text is localized, then each '[id]' token
 * naming a known property is replaced. The replacement is the row's value for that property,
 * formatted by DataUtil.ToDefaultFormat, and minimum date and time values show as blank. Traverse
 * descends from categories to contents, lines and controls, calling the action on the nodes of
 * type T.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Util
{
    public static class ViewUtil
    {
        private static readonly Regex InsertionRegex = new Regex(@"\[(\d+)\]");

        /// <summary>
        /// With an assistant and no view, the assistant resolves the id. Otherwise the menu ribbon
        /// buttons are searched first, then a DetailView's own buttons; the result is null if
        /// nothing matches.
        /// </summary>
        public static IButton GetAction(int actionId, View view, Assistant assistant)
        {
            if(assistant != null && view == null)
            {
                return assistant.GetButton(actionId);
            }

            foreach (ViewMenu viewMenu in view.Menus)
            {
                foreach (RibbonButton button in viewMenu.Buttons)
                {
                    if (button.Id == actionId)
                    {
                        return button;
                    }
                }
            }

            if (view is DetailView detailView)
            {
                return detailView.GetButton(actionId);
            }

            return null;
        }

        /// <summary>
        /// Falls back in order: the view title with values inserted, then the model's localized
        /// name, then the primary key values joined by ' - '. Example: with no title or
        /// localization, keys formatted as '12' and 'A' give '12 - A'.
        /// </summary>
        public static string GetEvaluatedTitle(this View view, Model model, DataRow row)
        {
            if (!string.IsNullOrWhiteSpace(view.Title))
            {
                return InsertValues(view.Title, model, row);
            }

            if (!string.IsNullOrWhiteSpace(model.Localization))
            {
                return model.Localization.Localize();
            }

            return ConstructPrimaryKeyTitle(model, row);
        }

        /// <summary>
        /// Unlike GetEvaluatedTitle, the only fallback is the fixed text 'No Title'.
        /// </summary>
        public static string GetEvaluatedTabTitle(this View view, Model model, DataRow row)
        {
            if (string.IsNullOrWhiteSpace(view.TabTitle))
            {
                return "No Title";
            }

            return InsertValues(view.TabTitle, model, row);
        }

        /// <summary>
        /// Each match is replaced with Replace over the whole text, so a token that repeats is
        /// fully replaced on its first match. Later matches of it find nothing left to replace.
        /// Example: 'Order [3]' becomes 'Order ' followed by property 3's formatted value.
        /// </summary>
        public static string InsertValues(string text, Model model, DataRow row)
        {
            text = text.Localize();
            MatchCollection matches = InsertionRegex.Matches(text);

            foreach (Match match in matches)
            {
                // The group captures only digits, so Parse fails only when the number overflows
                // int.
                int propertyId = int.Parse(match.Groups[1].Value);
                Property property = model.Properties.Find(x => x.Id == propertyId);

                // A token whose id is not a model property stays in the text unchanged.
                if (property == null)
                {
                    continue;
                }

                // A missing item is still passed to ToDefaultFormat; the blanking checks below run
                // only when an item exists.
                DataItem dataItem = row.Items.Find(x => x.Id == property.Id);
                string replacement = DataUtil.ToDefaultFormat(property, dataItem);

                // Date and DateTime values are compared with BaseController.MinDate and Time
                // values with MinTime, and a match blanks the text. The cast requires Value to
                // hold a DateTime for these types.
                if (dataItem != null && property.Type == DataType.Date && (DateTime)dataItem.Value == BaseController.MinDate)
                {
                    replacement = string.Empty;
                }
                else if (dataItem != null && property.Type == DataType.DateTime && (DateTime)dataItem.Value == BaseController.MinDate)
                {
                    replacement = string.Empty;
                }
                else if (dataItem != null && property.Type == DataType.Time && (DateTime)dataItem.Value == BaseController.MinTime)
                {
                    replacement = string.Empty;
                }

                text = text.Replace(match.Value, replacement);
            }

            return text;
        }

        /// <summary>
        /// When T is Category or derives from it, the action receives each category and nothing
        /// deeper. Otherwise each category's contents are walked for T.
        /// </summary>
        public static void Traverse<T>(this DetailView view, Action<T> action) where T : class
        {
            bool traverseCategory = typeof(Category).IsAssignableFrom(typeof(T));

            foreach (Category category in view.Categories)
            {
                if (traverseCategory)
                {
                    action(category as T);
                    continue;
                }

                TraverseCategory(category, action);
            }
        }

        /// <summary>
        /// Only ribbon buttons with the Execute action count; the name must match exactly, and the
        /// first match in menu order wins.
        /// </summary>
        public static RibbonButton FindExecuteButtonByName(View view, string buttonName)
        {
            foreach (ViewMenu viewMenu in view.Menus)
            {
                foreach (RibbonButton button in viewMenu.Buttons)
                {
                    if (button.Action == ButtonAction.Execute && button.Name == buttonName)
                    {
                        return button;
                    }
                }
            }

            return null;
        }

        private static string ConstructPrimaryKeyTitle(Model model, DataRow row)
        {
            // Values follow model.PrimaryKeys order, and a key with no item in the row is still
            // passed to ToDefaultFormat.
            var primaryKeys = ModelUtil.GetPrimaryKeys(model);
            var primaryKeyValues = primaryKeys.Select(key =>
                {
                    var dataItem = row.Items.Find(x => x.Id == key.Id);
                    return DataUtil.ToDefaultFormat(key, dataItem);
                })
                .ToArray();
            return string.Join(" - ", primaryKeyValues);
        }

        private static void TraverseCategory<T>(Category category, Action<T> action) where T : class
        {
            foreach (Content content in category.Contents)
            {
                // A content can both receive the action and be descended into: a Line that is a T
                // goes to the action, and then its controls are walked too.
                if (content is T)
                {
                    action(content as T);
                }

                if (content is Line line)
                {
                    TraverseLine(line, action);
                }

                if (content is Region region)
                {
                    TraverseRegion(region, action);
                }
            }
        }

        private static void TraverseLine<T>(Line line, Action<T> action) where T : class
        {
            // Controls are leaves, and only the line's direct controls are checked.
            foreach (Control control in line.Controls)
            {
                if (control is T)
                {
                    action(control as T);
                }
            }
        }

        private static void TraverseRegion<T>(Region region, Action<T> action) where T : class
        {
            // When T is Line or derives from it, each region line goes to the action and its
            // controls are skipped; otherwise the lines' controls are walked.
            bool traverseLine = typeof(Line).IsAssignableFrom(typeof(T));

            foreach (Line line in region.Lines)
            {
                if (traverseLine)
                {
                    action(line as T);
                    continue;
                }

                TraverseLine(line, action);
            }
        }
    }
}
