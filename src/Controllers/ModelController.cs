using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Cysaria.ReportEngine.Model;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.SystemModels;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers
{
    public abstract partial class ModelController : BaseController, IHasViewProperties
    {
        /// <summary>
        /// Names of optional trigger methods a subclass may declare. They are found by reflection,
        /// so renaming one here or in a subclass silently stops that trigger from running.
        /// </summary>
        private const string DeleteMethod = "OnDelete";
        private const string ModifyMethod = "OnModify";
        private const string InsertMethod = "OnInsert";
        private const string ValidateMethod = "OnValidate";
        private const string Midnight = "00:00:00";
        private const string DateTimeFormat = "dd.MM.yyyy hh:mm:ss";
        /// <summary>
        /// Separates the lower and upper bound in date and time filter strings, as in
        /// "08:00..17:30".
        /// </summary>
        private const string IntervalOperator = "..";
        private const string OrOperator = "|";

        private ModelDataRow? reference;
        private ModelDataRow row;
        internal TemporaryModel temporaryModel;
        private DataSet? currentDataSet;
        private int currentJoinedIndex;
        private int currentSetIndex;
        private FilterSet? filterSet;
        private bool isBulkInsert;
        private JoinedDataSet? joinedData;
        private string[]? projection;
        private int? stepIndex;
        private int? stepSize;
        
        public TableFilter? TableFilter { get; set; }

        /// <summary>
        /// Gets the model's localization.
        /// </summary>
        public string ModelLocalization => Model.Localization.LocalizeOrSubstitude();

        /// <summary>
        /// Gets or sets the data row of the current model controller.
        /// </summary>
        public ModelDataRow Row
        {
            get => row;
            set
            {
                // Binds the assigned row to this controller's model, which changes the row that
                // was passed in. Name lookups on Row depend on this.
                value.Model = Model;
                row = value;
            }
        }

        /// <summary>
        /// GetValue picks up the member name "TechId" through CallerMemberName, so renaming this
        /// property changes the key that is read from the row.
        /// </summary>
        public Guid TechId => GetValue<Guid>();

        public ModelDataRow? Reference
        {
            // With no separate reference set, Reference falls back to Row. It is therefore only
            // null when Row is null.
            get => reference ?? row;
            set
            {
                // Null clears the separate reference, so Reference falls back to Row again.
                if (value == null)
                {
                    reference = null;
                    return;
                }
                value.Model = Model;
                reference = value;
            }
        }

        [Obsolete("PreviousRow is deprecated. Please use Reference instead.")]
        public ModelDataRow PreviousRow
        {
            get => reference ?? row;
            set
            {
                if (value == null)
                {
                    reference = null;
                    return;
                }
                value.Model = Model;
                reference = value;
            }
        }

        public NamedBoolCache Visible => ViewProperties.Visible;

        public NamedBoolCache Enabled => ViewProperties.Enabled;

        public NamedBoolCache Editable => ViewProperties.Editable;

        public TitleCache FieldNames => ViewProperties.FieldNames;

        /// <summary>
        /// Gets the name of the model.
        /// </summary>
        public string TableName => Model.Name;

        /// <summary>
        /// Created on first use and bound to this controller.
        /// </summary>
        public FilterSet FilterSet => filterSet ?? (filterSet = new FilterSet(this));

        public bool IsSequentialUpdatingAllowed { get; private set; }
        private FilterSet? filterSetBackup = null;

        /// <summary>
        /// Warning: The view cannot accompany all changes made to the
        /// model property settings.
        /// </summary>
        public override View? View
        {
            get => view;
            set
            {
                view = value;
                // The value must not be null, because the view's flags are copied into
                // ViewProperties right away.
                ViewProperties.IsDeletable = View.IsDeletable;
                ViewProperties.IsUnlockable = View.IsEditable;
                ViewProperties.IsInsertable = View.IsInsertable;
                ViewProperties.IsSwitchingAllowed = View.IsSwitchingAllowed;
            }
        }

        public int CurrentPropertyNumber { get; set; }

        public string? MultiSelection { get; set; }

        public ViewProperties ViewProperties { get; set; } = new ViewProperties();

        /// <summary>
        /// This controller insert a temporary data row
        /// </summary>
        public Guid TemporaryId { get; protected set; } = Guid.Empty;

        /// <summary>
        /// Synthetic property for the row's tech id. Every row keeps its tech id in the item with
        /// id Int32.MaxValue, just as the item with id 0 holds the timestamp.
        /// </summary>
        public static readonly Property TechIdProperty = new Property
        {
            CanBeEmpty = false,
            Id = Int32.MaxValue,
            IsSearchable = true,
            Name = "techid",
            Type = DataType.Guid
        };

        /// <summary>
        /// The order matters. Model and View are resolved first because the new Row and
        /// ShouldBeTemporary both read them. OnInit runs last, so it sees a row and any temporary
        /// store.
        /// </summary>
        public ModelController()
        {
            if (ModelId != 0)
            {
                Model = Server.LookUp.Model(ModelId);
            }

            if (ViewId != 0)
            {
                View = Server.LookUp.View(ViewId);
            }

            if (Model != null)
            {
                Row = new ModelDataRow(Model, Server.Transaction.GetTimestamp(), (TemporaryModel)null);
            }

            // Sets a TemporaryId for temporary-only models or views, so that every read and write
            // below goes to the temporary store.
            if (ShouldBeTemporary())
            {
                InitializeTemporaryModel();
            }

            if (ViewId != 0 && View != null)
            {
                Invoke("OnInit");
            }
        }

        /// <summary>
        /// Init runs first, so properties missing from dataRow keep their initial values. Items
        /// whose id is not a property of this model are ignored.
        /// </summary>
        public void AcceptDataRow(DataRow dataRow)
        {
            Init();
            foreach (DataItem dataItem in dataRow)
            {
                if (Model.Properties.Find(x => x.Id == dataItem.Id) != null)
                {
                    // Converts the item's string value in place to the property's type before it
                    // is stored.
                    DataUtil.ConvertStringValue(Model, dataItem);
                    this.Row[dataItem.Id] = dataItem.Value;
                }
            }
            // Adds a timestamp item (id 0) from Now.Ticks when the row's first item is not id 0.
            if (Row.Items.Count > 0 && Row.Items[0].Id != 0) Row.Items.Add(new DataItem(0, Now.Ticks));
            // Makes sure the row carries a tech id. Only a missing tech id gets a new one.
            if (!Row.Items.Exists(x => x.Id == int.MaxValue)) Row.Items.Add(new DataItem(int.MaxValue, Guid.NewGuid()));
            // The accepted values become the reference, so a later Modify compares against them.
            Reference = Row.Clone();
        }

        /// <summary>
        /// Initialize the current model controller by setting all properties
        /// to their initialization value.
        /// </summary>
        public void Init()
        {
            foreach (Property property in Model.Properties)
            {
                var value = DataUtil.DefaultValue(property);
                if (property.InitValue != null)
                {
                    value = DataUtil.ConvertStringValue(property, property.InitValue);
                }
                // SetValue converts through the type processor and throws for names the model
                // lacks.
                SetValue(value, property.Name);
            }

            // Every Init gives the row a fresh timestamp and a fresh tech id, so a reinitialised
            // row never keeps the identity of the one before.
            Row[0] = Server.Transaction.GetTimestamp();
            if (Row.Items.Exists(x => x.Id == int.MaxValue))
            {
                Row[int.MaxValue] = Guid.NewGuid();
            }
            else
            {
                Row.Items.Add(new DataItem(int.MaxValue, Guid.NewGuid()));
            }

            // Later changes are measured against these initial values.
            Reference = Row.Clone();
        }
        
        /// <summary>
        /// Clone a controller by copying its properties.
        /// </summary>
        /// <typeparam name="T">The model.</typeparam>
        /// <returns>A copy of the current controller.</returns>
        public T Clone<T>() where T : ModelController, new()
        {
            // new T runs the constructor, including model and view lookups and OnInit. Filters,
            // sortings and projection are not copied.
            var clone = new T
            {
                Row = Row.Clone(),
                CurrentCompany = CurrentCompany
            };
            // The clone gets a new TemporaryId of its own, and rows in this controller's temporary
            // store are not carried over.
            if (IsTemporary())
            {
                clone.Temporary();
            }

            // When Reference is only the fallback to Row, the clone's Reference falls back to its
            // own Row in the same way.
            if (!ReferenceEquals(Reference, Row))
            {
                clone.Reference = Reference.Clone();
            }

            return clone;
        }

        /// <summary>
        /// Copy the properties of the given data row to the
        /// current controller.
        /// </summary>
        /// <param name="dataRow">The data row to copy from.</param>
        /// <exception cref="Exception">Thrown when current model and copy source are from different models.</exception>
        public void Copy(ModelDataRow dataRow)
        {
            if (Model.Id != dataRow.Model.Id)
            {
                throw new Exception($"Cannot copy between different models: {Model.Id} != {dataRow.Model.Id}");
            }
            foreach (Property property in Model.Properties)
            {
                // Blobs are deep-copied so the two rows never share one array. A null blob becomes
                // an empty array.
                if (property.Type == DataType.Blob)
                {
                    byte[] bytes = (byte[])dataRow[property.Id] ?? Array.Empty<byte>();
                    Row[property.Id] = DataUtil.DeepCopyByteArray(bytes);
                    continue;
                }

                this.Row[property.Id] = dataRow[property.Id];
            }

            // An empty source row leaves this row's timestamp and tech id unchanged.
            if (dataRow.Items.Count > 0) // Copy the timestamp and tech id if they exist
            {
                this.Row[0] = dataRow[0];
                this.Row[int.MaxValue] = dataRow[int.MaxValue];
            }

            this.Reference = this.Row.Clone();
        }
        
        public void Copy(ModelController unit)
        {
            Copy(unit.Row);
            CopyFilters(unit);
        }

        /// <summary>
        /// Test a value against an expected test value
        /// </summary>
        /// <param name="propertyName">The name of the property to test against.</param>
        /// <param name="value">The value to test against the value in the property.</param>
        public void TestProperty(string propertyName, object? value = null)
        {
            // Enum arguments are compared by their underlying value converted to int, because rows
            // store them as numbers.
            if (value != null && value.GetType().IsEnum)
            {
                value = Convert.ToInt32(Convert.ChangeType(value, ((Enum)value).GetTypeCode()));
            }
            
            if (Row[propertyName] == null)
            {
                throw new TestPropertyException(propertyName + " is null");
            }

            if (value != null && !Row[propertyName].Equals(value))
            {
                throw new TestPropertyException(
                    $"{propertyName} is not {value}, but {Row[propertyName]} instead");
            }

            if (value == null && //the value is not set in the properties and
                DataUtil.DefaultValue(Model.Properties.Find(x => x.Name == propertyName)).Equals(Row[propertyName]))
            {
                //the value is still the default one and has not been altered from javascript or anywhere else
                throw new TestPropertyException(propertyName + " is default value");
            }
        }

        
        /// <summary>
        /// Without a value, only OnValidate&lt;propertyName&gt; runs. With a value, the row is
        /// written first, so the validator sees the new value. Null cannot be written through here.
        /// </summary>
        public void Validate(string propertyName, object? value = null)
        {
            if (value == null)
            {
                CallOnValidate(propertyName);
                return;
            }
            
            //set value in row
            Row[propertyName] = value;
            
            //call OnValidate<propertyName>
            CallOnValidate(propertyName);
        }

        /// <summary>
        /// Raise an error in the current user session. This method throws a 
        /// ControllerExceptionn immediately.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="text">The text of the error.</param>
        public void PropertyError(string propertyName, string text = "")
        {
            // Appends each primary key value with a leading space. With keys 10 and "A" the
            // message ends in " 10 A".
            List<int> primaryKeys = ModelUtil.GetPrimaryKeyIds(Model);
            string primaryKeysString = string.Empty;
            foreach (var primaryKey in primaryKeys)
            {
                primaryKeysString += " " + Row[primaryKey];
            }
            
            Error($"{propertyName} {text} in {primaryKeysString}");
        }

        /// <summary>
        /// Lookup the property id from suppplied name.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <returns>The property id.</returns>
        public int PropertyId(string propertyName)
        {
            var property = GetProperty(propertyName);
            return property.Id;
        }

        /// <summary>
        /// Lookup the property name from the supplied id.
        /// </summary>
        /// <param name="id">The id of the property.</param>
        /// <returns>The name of the property.</returns>
        public string PropertyName(int id)
        {
            var property = GetProperty(id);
            return property.Name;
        }

        /// <summary>
        /// Get the localization for the property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The localization.</returns>
        public string PropertyLocalization(string propertyName)
        {
            var property = GetProperty(propertyName);
            return Localize(property.Localization);
        }

        /// <summary>
        /// Gets the max string length of the specified property
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The max string length.</returns>
        public int MaxStrLen(string propertyName)
        {
            // Unknown property names give 9999 instead of throwing.
            try
            {
                var property = GetProperty(propertyName);
                return property.Length;
            }
            catch
            {
                return 9999;
            }
        }

        /// <summary>
        /// Specify that this model should be temporary.
        /// 
        /// This means that its data will not be persisted in the database.
        /// </summary>
        public void Temporary()
        {
            if (!IsTemporary())
            {
                InitializeTemporaryModel();
            }
        }

        /// <summary>
        /// Initialize current model's rows from the given data row.
        /// </summary>
        /// <param name="previous">The data row supplier.</param>
        public void FromPreviousRow(ModelDataRow previous)
        {
            // Only items already present in Row are copied. Items that exist only in previous are
            // ignored.
            if (previous == null)
            {
                return;
            }

            foreach (DataItem dataItem in Row.Items)
            {
                Row[dataItem.Id] = previous[dataItem.Id];
            }
        }

        /// <summary>
        /// Initialize current model's rows from the given data row.
        /// </summary>
        /// <param name="previousRowSupplier">Model from which to import DataRow.</param>
        public void FromPreviousRow(ModelController previousRowSupplier)
        {
            // Reference falls back to the supplier's Row when it has no separate reference.
            FromPreviousRow(previousRowSupplier.Reference);
        }
        
        /// <summary>
        /// Returns Option of SelectionProperty for given Property Name and Value
        /// </summary>
        /// <param name="propertyName">Name of the Selection Property</param>
        /// <param name="value">Selection Option</param>
        public string GetOptionLocalization(string propertyName, int value)
        {
            var property = GetProperty(propertyName);
            return PropertyUtil.GetOptionLocalization(property, value);
        }

        /// <summary>
        /// Resets the model and it's column values
        /// </summary>
        public void HardReset()
        {
            // Replaces the row, clears the reference and resets filters and the loaded set.
            ClearModelController();
        }

        /// <summary>
        /// Trigger showing a view.
        /// This will shutdown the current controller.
        /// </summary>
        /// <exception cref="ControllerException">Thrown if the current controller does not have a view.</exception>
        /// <exception cref="ControllerExitException">Thrown after the view has been shown.</exception>
        public void Show()
        {
            if (View == null || ViewId == 0)
            {
                throw new ControllerException("Can only show views!");
            }
            Server.Action.ShowView(this);
            // Always thrown, so code after Show() never runs.
            throw new ControllerExitException();
        }

        /// <summary>
        /// Applies a given tablefilter to the controller
        /// </summary>
        /// <param name="tableFilter">the tablefilter to apply</param>
        /// <param name="activate">if not activated, the given table filter gets removed from the filter list</param>
        public void ApplyTableFilter(TableFilter tableFilter, bool activate)
        {
            // The table filter's entries are added and removed in the User group. The caller's
            // group is restored on both paths.
            var groupBackup = GetFilterGroup();
            FilterGroup(FilterGroups.User);
            TableFilter = tableFilter;

            // Deactivating removes only the filters by property id. Sortings added by an earlier
            // activation stay in place.
            if (!activate)
            {
                foreach (var filter in tableFilter.Filters)
                {
                    FilterSet.RemoveFilter(filter.PropertyId);
                }
                FilterGroup(groupBackup);
                return;
            }

            foreach (var orderBy in tableFilter.OrderBys)
            {
                var parsedOrderBy = TableFilterUtil.CreateSorting(orderBy, Model);
                Sort(parsedOrderBy);
            }

            foreach (var filter in tableFilter.Filters)
            {
                // Filter types that CreateFilter does not resolve give an empty string, which does
                // not filter.
                string filterString = CreateFilter(filter, out var propertyName);
                if (filterString == string.Empty)
                {
                    continue;
                }
                
                // Date, month and time values come in user notation and must be parsed. Everything
                // else is passed on unchanged.
                switch (ModelUtil.GetProperty(Model, propertyName).Type)
                {
                    case DataType.Date:
                    case DataType.Month:
                        ApplyDateFilter(filterString, ModelUtil.GetProperty(Model, propertyName).Type, propertyName);
                        break;
                    case DataType.Time:
                        ApplyTimeFilter(filterString, propertyName);
                        break;
                    default:
                        Filter(propertyName, filterString);
                        break;
                }
            }
            
            FilterGroup(groupBackup);
            
        }

        /// <summary>
        /// Leading non-digit characters are the operator: "&gt;=08:00" gives operator "&gt;=" and
        /// value "08:00". A string with no digit at all is taken whole as the operator, which
        /// leaves an empty value.
        /// </summary>
        private void ApplyTimeFilter(string filterString, string propertyName)
        {
            string operatorPart = string.Empty;
            foreach (var c in filterString)
            {
                if (Char.IsDigit(c))
                {
                    break;
                }

                operatorPart += c;
            }

            // An interval is recognised only when there is no leading operator.
            if (operatorPart != string.Empty)
            {
                // Replace removes every occurrence of the operator text, not only the leading one.
                filterString = filterString.Replace(operatorPart, "");
            }
            else if (filterString.Contains(IntervalOperator))
            {
                ApplyTimeIntervalFilter(filterString, propertyName);
                return;
            }

            if (operatorPart != string.Empty)
            {
                // Operator and value go in as format parameters, not concatenated into the filter
                // text.
                Filter(propertyName, "{0}{1}", operatorPart, filterString);
            }
            else
            {
                Filter(propertyName, filterString);
            }
        }

        /// <summary>
        /// Same operator split as ApplyTimeFilter. Without an operator, an interval or a "|" list
        /// of dates may follow.
        /// </summary>
        private void ApplyDateFilter(string filterString, DataType propertyType, string propertyName)
        {
            string operatorPart = string.Empty;
            foreach (var c in filterString)
            {
                if (Char.IsDigit(c))
                {
                    break;
                }

                operatorPart += c;
            }

            if (operatorPart != string.Empty)
            {
                filterString = filterString.Replace(operatorPart, "");
            }
            else
            {
                if (filterString.Contains(IntervalOperator))
                {
                    ApplyDateIntervalFilter(filterString, propertyType, propertyName);
                    return;
                }

                // Each date in a "d1|d2" list is converted to database notation with DateToSql and
                // joined again with "|".
                if (filterString.Contains(OrOperator))
                {
                    var dates = filterString.Split(OrOperator);
                    filterString = string.Empty;
                    for (var i = 0; i < dates.Length; i++)
                    {
                        if (i == 0)
                        {
                            filterString += Server.DatabaseUtil.DateToSql(GetDateTimeFromFilterString(dates[i], propertyType));
                        }
                        else
                        {
                            filterString += OrOperator + Server.DatabaseUtil.DateToSql(GetDateTimeFromFilterString(dates[i], propertyType));
                        }
                    }

                    Filter(propertyName, filterString);

                    return;
                }
            }

            DateTime filterDate = GetDateTimeFromFilterString(filterString, propertyType);

            if (operatorPart != string.Empty)
            {
                Filter(propertyName, "{0}{1}", operatorPart, filterDate);
            }
            else
            {
                Filter(propertyName, filterDate);
            }
        }

        /// <summary>
        /// Tries the text as given in the user's culture first. If that fails, a Date gets "
        /// 00:00:00" appended, and a Month written as "MM.yyyy" becomes "01.MM.yyyy 00:00:00". Text
        /// that still does not parse throws.
        /// </summary>
        private DateTime GetDateTimeFromFilterString(string filterString, DataType propertyType)
        {
            if (!DateTime.TryParse(filterString, UserCulture, System.Globalization.DateTimeStyles.None, out DateTime parsedDate))
            {
                if (propertyType == DataType.Date)
                {
                    filterString += " " + Midnight;
                }
                
                if (propertyType == DataType.Month)
                {
                    filterString = filterString.Insert(0, "01.") + " " + Midnight;
                }
                
                if (!DateTime.TryParse(filterString, UserCulture, System.Globalization.DateTimeStyles.None, out parsedDate))
                {
                    throw new Exception("Das angegebene Datum [" + filterString + "] befindet sich nicht im richtigen Format.");
                }
            }

            return parsedDate;
        }

        private void ApplyDateIntervalFilter(string filterString, DataType propertyType, string propertyName)
        {
            // Only the first two parts around ".." are used. An empty bound fails to parse and
            // throws.
            var startDate = GetDateTimeFromFilterString(filterString.Split(IntervalOperator)[0], propertyType);
            var endDate = GetDateTimeFromFilterString(filterString.Split(IntervalOperator)[1], propertyType);
            
            Filter(propertyName, startDate, endDate);
        }

        private void ApplyTimeIntervalFilter(string filterString, string propertyName)
        {
            string from = filterString.Split(IntervalOperator)[0];
            string to = filterString.Split(IntervalOperator)[1];

            // Removes the colons and appends seconds: "08:00..17:30" gives "080000" and "173000".
            Time fromTime = new Time(from.Replace(":", "") + "00");
            Time toTime = new Time(to.Replace(":", "") + "00");
            Filter(propertyName, fromTime, toTime);
        }
        
        /// <summary>
        /// Only properties marked PersonalInformation are touched. DefaultRedaction takes
        /// precedence over an OnRedact&lt;Name&gt; method, and with neither the property is set to
        /// its type's default value.
        /// </summary>
        public void Redact()
        {
            foreach (var property in Model.Properties)
            {
                if (!property.PersonalInformation)
                {
                    continue;
                }
                
                if (property.DefaultRedaction != String.Empty)
                {
                    RedactByString(property, property.DefaultRedaction);
                    continue;
                }
                
                MethodInfo? redactMethod = GetType().GetMethod("OnRedact" + property.Name);
                
                if (redactMethod == null)
                {
                    RedactByDefaultValue(property);
                    continue;
                }

                // An OnRedact method must return string, otherwise redaction stops with a
                // ControllerException.
                if (redactMethod.ReturnType != typeof(string))
                {
                    throw new ControllerException("OnRedact" + property.Name + " does not return a string!");
                }

                try
                {
                    string? propertyRedaction = (string?)redactMethod.Invoke(this, Array.Empty<object>());
                    RedactByString(property, propertyRedaction);
                }
                catch (Exception e)
                {
                    // Invoke wraps the script's exception in a TargetInvocationException. The
                    // inner one is rethrown so callers see the script's own exception.
                    if (e.InnerException != null)
                    {
                        throw e.InnerException;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// The key is the calling member's name. Null gives an empty string for string and the
        /// type's default otherwise.
        /// </summary>
        protected T GetValue<T>([CallerMemberName] string? name = null)
        {
            object? value = Row[name];

            if (value == null && typeof(T) == typeof(string))
            {
                return (T)(object)string.Empty;
            }

            if (value == null)
            {
                return default;
            }

            //Easy and dirty hack for BigInteger. long value is easier for handling
            if (value is long longValue && typeof(T) == typeof(BigInteger))
            {
                return (T)Convert.ChangeType(new BigInteger(longValue), typeof(T));
            }

            // Apart from long read as BigInteger, any mismatch between the stored type and T
            // throws InvalidCastException.
            return (T)value;
        }

        protected void SetValue<T>(T value, [CallerMemberName] string? name = null)
        {
            var property = GetProperty(name);
            // Null strings are stored as empty strings, so a string property set through here is
            // never null.
            if (value == null && typeof(string).IsAssignableFrom(typeof(T)))
            {
                value = (T)Convert.ChangeType(string.Empty, typeof(T));
            }
            Row[name] = DataTypes.Processor[property.Type].ConvertSetValue(value);
        }

        protected T GetReference<T>([CallerMemberName] string? name = null)
        {
            // Strips "Reference" from the caller's name: "ReferenceAmount" reads "Amount". Replace
            // removes every occurrence, so the property's own name must not contain "Reference".
            name = name.Replace("Reference", string.Empty);

            object? value = Reference[name];

            if (value == null && typeof(T) == typeof(string))
            {
                return (T)(object)string.Empty;
            }

            if (value == null)
            {
                return default;
            }

            return (T)value;
        }

        protected void SetReference<T>(T value, [CallerMemberName] string? name = null)
        {
            // Same naming rule as GetReference. The value is converted by the property's type
            // processor before it is stored.
            name = name.Replace("Reference", string.Empty);
            var property = GetProperty(name);
            Reference[name] = DataTypes.Processor[property.Type].ConvertSetValue(value);
        }
        

        /// <summary>
        /// \Deprecated
        /// This method is deprecated and should be removed as quickly as possible.
        /// Please use GetReference() instead.
        /// Please mind, that GetReference() now needs the name to begin with 'Reference',
        /// instead of the former 'XRec'.
        /// </summary>
        [Obsolete("GetXValue is deprecated. Please use GetReference instead. Please mind, " +
                  "that GetReference now needs the name to begin with 'Reference' instead of the" +
                  " former 'XRec'")]
        protected T GetXValue<T>([CallerMemberName] string? name = null)
        {
            name = name.Replace("XRec", string.Empty);

            object? value = Reference[name];

            if (value == null && typeof(T) == typeof(string))
            {
                return (T)(object)string.Empty;
            }

            if (value == null)
            {
                return default;
            }

            return (T)value;
        }

        /// <summary>
        /// \Deprecated
        /// This method is deprecated and should be removed as quickly as possible.
        /// Please use SetReference() instead.
        /// Please mind, that SetReference() now needs the name to begin with 'Reference',
        /// instead of the former 'XRec'.
        /// </summary>
        [Obsolete("SetXValue is deprecated. Please use SetReference instead. Please mind, " +
                  "that SetReference now needs the name to begin with 'Reference' instead of" +
                  " the former 'XRec'")]
        protected void SetXValue<T>(T value, [CallerMemberName] string? name = null)
        {
            name = name.Replace("XRec", string.Empty);
            var property = GetProperty(name);
            Reference[name] = DataTypes.Processor[property.Type].ConvertSetValue(value);
        }

        /// <summary>
        /// Reset the current controller rows.
        /// </summary>
        internal void ClearModelController()
        {
            // Reference is cleared so it falls back to the fresh row.
            Row = new ModelDataRow(Model, Server.Transaction.GetTimestamp(), (TemporaryModel)null);
            Reference = null;
            Reset();
        }

        internal Property GetProperty(string propertyName)
        {
            Property property;
            // "techid" matches in any letter case and resolves to the synthetic TechIdProperty.
            // Other names must match exactly, including case.
            if (propertyName.ToLower() == "techid")
            {
                property = TechIdProperty;
            }
            else
            {
                property = Model.Properties.Find(x => x.Name == propertyName);
            }

            // Unknown names throw, so this method never returns null.
            if (property == null)
            {
                throw new ControllerException($"Cannot access the property {propertyName} in {Model.Name}, since it is not a property of that model. Model {ModelId} {Model.Name}");
            }
            return property;
        }
        
        /// <summary>
        /// Gets property from the current model, throws exception if not existing
        /// </summary>
        /// <param name="id"> the property id to get </param>
        /// <returns>the required property</returns>
        internal Property GetProperty(int id)
        {
            return ModelUtil.GetProperty(Model, id);
        }

        #region private-methods

        /// <summary>
        /// a model should be temporary if its attribute says so,
        /// or if its view says so.
        /// </summary>
        /// <returns>whether the model should be temporary</returns>
        private bool ShouldBeTemporary()
        {
            // && binds tighter than ||, so either condition alone makes the controller temporary.
            return Model != null && Model.IsOnlyTemporary || View != null && View.UsesTemporaryData;
        }

        private string? Localize(string? localization)
        {
            return DataUtil.GetLocalizationOrNullAsString(localization);
        }
                
        /// <summary>
        /// Calls the on_validate methode for the given property.
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        private void CallOnValidate(string propertyName)
        {
            // Looks up "OnValidate" + property name, e.g. OnValidateAmount. Only public methods
            // are found, and a missing method is skipped. An overload with the same name makes
            // GetMethod throw AmbiguousMatchException. Exceptions from the trigger arrive with
            // their own type.
            Invoke(ValidateMethod + propertyName);
        }

        /// <summary>
        /// If exists call script OnInsert
        /// </summary>
        private void CallOnInsert()
        {
            Invoke(InsertMethod);
        }
        
        /// <summary>
        /// If exists call script OnModify
        /// </summary>
        private void CallOnModify()
        {
            Invoke(ModifyMethod);
        }
        
        /// <summary>
        /// If exists call script OnDelete
        /// </summary>
        private void CallOnDelete()
        {
            Invoke(DeleteMethod);
        }

        /// <summary>
        /// Creates a filter sql string for a certain filter.
        /// </summary>
        private string CreateFilter(Filter filter, out string propertyName)
        {
            // Value and Filter return the stored filter text. Property takes the id of a property
            // of this controller, and that property's current value becomes the filter.
            var property = ModelUtil.GetProperty(Model, filter.PropertyId);
            propertyName = property.Name;

            if (filter.Type == FilterType.Value || filter.Type == FilterType.Filter)
            {
                return filter.Value;
            }
            
            if (filter.Type != FilterType.Property ||
                filter.Type == FilterType.LiveFilter)
            {
                return String.Empty;
            }

            //Current Controller
            var ownPropertyId = Int32.Parse(filter.Value);

            // No item with that id gives an empty filter. A DateTime value is put into database
            // notation.
            var value = row.Items.Find(x => x.Id == ownPropertyId);

            if (value?.Value is DateTime dateTime)
            {
                return Server.DatabaseUtil.DateToSql(dateTime);
            }
            else
            {
                return value?.Value?.ToString() ?? String.Empty;
            }
        }

        private void RedactByDefaultValue(Property property)
        {
            Row[property.Id] = DataUtil.DefaultValue(property);
        }
        
        /// <summary>
        /// Converts the redaction text to the property's type the same way incoming string values
        /// are converted.
        /// </summary>
        private void RedactByString(Property property, string value)
        {
            DataItem dataitem = new DataItem(property.Id, value);
            DataUtil.ConvertStringValue(Model, dataitem);
            Row[property.Id] = dataitem.Value;
        }

        #endregion private-methods
    }
}
