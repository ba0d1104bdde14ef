using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// Collection of filter methods available to filter the <see cref="ModelController"/>.
/// </summary>
public class FilterSet
{
    public ModelController Controller { get; }

    /// <summary>
    /// Joins two filters of one property in GetFilterDictionary; a row must pass both.
    /// </summary>
    internal const char AndSeparator = '\u001F';

    private readonly HashMap<string, string> codeFilters = new();
    private readonly HashMap<string, string> codeFilterSqlCache = new();
    private readonly List<Sorting> sorting = new();
    private readonly HashMap<string, string> userFilters = new();
    private readonly HashMap<string, string> userFilterSqlCache = new();
    private bool ascending = true;
    private FilterGroups currentFilterGroup = FilterGroups.User;

    /// <summary>
    /// Constructs a new instance of the FilterSet
    /// </summary>
    /// <param name="controller"></param>
    internal FilterSet(ModelController controller)
    {
        Controller = controller;
    }

    /// <summary>
    /// Gets the filter value of the passed property, this uses the current set filter group.
    /// </summary>
    /// <param name="propertyName">The name of the property</param>
    /// <returns>The filter string</returns>
    public string GetFilter(string propertyName)
    {
        // Returns empty when the current group has no filter for the property.
        return GetCurrentFilters().GetOrDefault(propertyName, string.Empty);
    }

    /// <summary>
    /// Checks whether there is at least one filter set.
    /// </summary>
    /// <param name="propertyName">A specific property to check the filter for, or null for any filter.</param>
    /// <returns>True if a filter is set, otherwise false.</returns>
    public bool HasFilter(string? propertyName = null)
    {
        // Without a name, both groups are checked. With a name, only the current group is checked.
        if (propertyName == null)
            return userFilters.Count > 0 || codeFilters.Count > 0;

        return GetCurrentFilters().ContainsKey(propertyName);
    }

    /// <summary>
    /// Filters on a string, including simple expression support.
    /// <example><code>
    /// // Filters datasource, where column State matches *Dakota or *Wyo.
    /// controller.Filter("State", "*Dakota|*Wyo");
    /// </code></example>
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="filter">A filter value, Supports the simple expression syntax. Where a filter string can be a value or operator and a value. Multiple expressions can be divided by adding a "|"</param>
    /// <param name="parameters">directly replaced within the filter string, these will be formatted before inserted. To quote an argument use \"%n\", where n is the parameter index.</param>
    public void Filter(string propertyName, string filter, params object[] parameters)
    {
        // Placeholders are rewritten before formatting. When parameters are given, the template
        // goes through string.Format, so literal braces in it must be doubled.
        filter = ReplaceFilterDummies(filter);
        var prop = Controller.GetProperty(propertyName);
        // Converts each parameter in place, which also changes an array the caller passed
        // explicitly.
        for (var i = 0; i < parameters.Length; i++)
            parameters[i] = DataUtil.CreateFilterStringFromValue(parameters[i], prop);

        // With parameters, only the parameters are converted. Without them, the whole filter text
        // is converted as one value.
        if (parameters.Length > 0)
            filter = string.Format(filter, parameters);
        else
            filter = DataUtil.CreateFilterStringFromValue(filter, prop);

        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filters on an exact match between long and column value
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="filter">An exact filter value</param>
    public void Filter(string propertyName, long filter)
    {
        var prop = Controller.GetProperty(propertyName);
        var sqlFilter = Server.Filter.ToSql(filter.ToString(), prop);
        AddFilter(propertyName, filter.ToString(), sqlFilter);
    }

    /// <summary>
    /// Filters on an exact match between int and column value
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="filter">An exact filter value</param>
    public void Filter(string propertyName, int filter)
    {
        var prop = Controller.GetProperty(propertyName);
        var sqlFilter = Server.Filter.ToSql(filter.ToString(), prop);
        AddFilter(propertyName, filter.ToString(), sqlFilter);
    }

    /// <summary>
    /// Filters on numeric values, from and including 'from' to and including 'until', e.g.: [from, until], (from,until), (from,until] or [from,until).
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="from">Numeric filter from value</param>
    /// <param name="until">Numeric filter until value</param>
    public void Filter(string propertyName, int from, int until)
    {
        var prop = Controller.GetProperty(propertyName);
        // Range text uses "from..until", e.g. 5 and 10 give "5..10".
        var filter = $"{from}..{until}";
        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filters on an exact floating point match
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="filter">An exact filter value</param>
    public void Filter(string propertyName, decimal filter)
    {
        var prop = Controller.GetProperty(propertyName);
        // decimal.ToString() follows the current culture, so the decimal separator varies with it.
        var sqlFilter = Server.Filter.ToSql(filter.ToString(), prop);
        AddFilter(propertyName, filter.ToString(), sqlFilter);
    }

    /// <summary>
    /// Filters on floating point values, from and including 'from' to and including 'until', e.g.: [from, until], (from,until), (from,until] or [from,until).
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="from">Numeric filter from value</param>
    /// <param name="until">Numeric filter until value</param>
    public void Filter(string propertyName, decimal from, decimal until)
    {
        var prop = Controller.GetProperty(propertyName);
        var filter = $"{from}..{until}";
        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filters on exact date value.  Setting a  filter to a value of BaseController.MinDate is equivalent to clearing a filter.
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="filter">An exact filter date value</param>
    public void Filter(string propertyName, DateTime filter)
    {
        // MinDate means "no date" and removes the filter instead of matching it.
        if (filter == BaseController.MinDate)
        {
            ClearFilter(propertyName);
            return;
        }

        var dateFilter = Server.DatabaseUtil.DateToSql(filter);
        var prop = Controller.GetProperty(propertyName);
        var sqlFilter = Server.Filter.ToSql(dateFilter, prop);
        // DateToSql may return null. The stored text is then empty.
        AddFilter(propertyName, dateFilter ?? string.Empty, sqlFilter);
    }

    /// <summary>
    /// Filters between and including from and until dates.  Setting a  filter to a range from and until values of BaseController.MinDate is equivalent to clearing a filter. 
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="from">Date filter from value</param>
    /// <param name="until">Date filter until value</param>
    public void Filter(string propertyName, DateTime from, DateTime until)
    {
        // Clears only when both ends are MinDate. A single MinDate end is still sent as a range
        // bound.
        if (from == BaseController.MinDate && until == BaseController.MinDate)
        {
            ClearFilter(propertyName);
            return;
        }

        var fromFilter = Server.DatabaseUtil.DateToSql(from);
        var untilFilter = Server.DatabaseUtil.DateToSql(until);
        var prop = Controller.GetProperty(propertyName);
        var filter = fromFilter + ".." + untilFilter;
        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filters between and including from and until time.
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="from">Time filter from value</param>
    /// <param name="until">Time filter until value</param>
    public void Filter(string propertyName, Time from, Time until)
    {
        // The times are written culture-invariantly, e.g. "08:00:00..17:30:00".
        var fromFilter = from.ToDateTime().ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        var untilFilter = until.ToDateTime().ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        var prop = Controller.GetProperty(propertyName);
        var filter = fromFilter + ".." + untilFilter;
        var sqlFilter = Server.Filter.ToSql(filter, prop); // convert sql here
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filters on an exact match between boolean and column value
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="filterBool">A boolean filter value</param>
    public void Filter(string propertyName, bool filterBool)
    {
        // Booleans are stored as "1" or "0".
        var filter = filterBool ? "1" : "0";
        var prop = Controller.GetProperty(propertyName);
        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filters on numeric values, from and including 'from' to and including 'until', e.g.: [from, until], (from,until), (from,until] or [from,until).
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="from">Long numeric filter from value</param>
    /// <param name="until">Long numeric filter until value</param>
    public void Filter(string propertyName, long from, long until)
    {
        var prop = Controller.GetProperty(propertyName);
        var filter = $"{from}..{until}";
        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Filter on enum values, with multiple filtering using the "or" operator(|).
    /// </summary>
    /// <param name="propertyName">The name of the column/property to filter</param>
    /// <param name="enumValues">A list of enum values to filter on</param>
    /// <typeparam name="T">Generic Enum</typeparam>
    public void Filter<T>(string propertyName, params T[] enumValues) where T : Enum
    {
        // An empty list clears the filter rather than matching nothing.
        if (enumValues.Length == 0)
        {
            ClearFilter(propertyName);
            return;
        }

        var enumValueIndexes = new List<int>();
        // The value of the underlying type is converted to int. Values join as "2|5".
        foreach (var enumValue in enumValues)
            enumValueIndexes.Add(Convert.ToInt32(Convert.ChangeType(enumValue, enumValue.GetTypeCode())));

        var prop = Controller.GetProperty(propertyName);
        var filter = string.Join("|", enumValueIndexes);
        var sqlFilter = Server.Filter.ToSql(filter, prop);
        AddFilter(propertyName, filter, sqlFilter);
    }

    /// <summary>
    /// Gets filter sql statements for the filter nickname
    /// </summary>
    /// <param name="nickName">The filter nickname to get the filters for</param>
    /// <returns>A list of filter strings as sql</returns>
    public List<string> GetFilterSqlsWithNickName(string nickName)
    {
        // Rebuilds SQL from the stored text so the nickname can be applied. The cached fragments
        // are not used. Like GetFilterSqls, only Data-class properties are included.
        var sqlFilters = new List<string>();
        foreach (var (propName, filter) in codeFilters)
        {
            var prop = Controller.GetProperty(propName);
            if (prop.Class != PropertyClass.Data) continue;
            var sqlFilter = Server.Filter.ToSql(filter, prop, nickName);
            sqlFilters.Add(sqlFilter);
        }

        foreach (var (propName, filter) in userFilters)
        {
            var prop = Controller.GetProperty(propName);
            if (prop.Class != PropertyClass.Data) continue;
            var sqlFilter = Server.Filter.ToSql(filter, prop, nickName);
            sqlFilters.Add(sqlFilter);
        }

        return sqlFilters;
    }

    /// <summary>
    /// Gets filter sql statements
    /// </summary>
    /// <returns>A list of filter strings as sql</returns>
    public List<string> GetFilterSqls()
    {
        // Reads the cached SQL rather than rebuilding it. Only properties of class Data are
        // returned, code group first, then user group.
        var sqlFilters = new List<string>();
        foreach (var (propName, sqlFilter) in codeFilterSqlCache)
        {
            var prop = Controller.GetProperty(propName);
            if (prop.Class != PropertyClass.Data) continue;
            sqlFilters.Add(sqlFilter);
        }

        foreach (var (propName, sqlFilter) in userFilterSqlCache)
        {
            var prop = Controller.GetProperty(propName);
            if (prop.Class != PropertyClass.Data) continue;
            sqlFilters.Add(sqlFilter);
        }

        return sqlFilters;
    }

    /// <summary>
    /// Clears everything first, so passing the controller that owns this set leaves it empty. The
    /// ascending flag and current group are not copied.
    /// </summary>
    public void CopyFilters(ModelController unit)
    {
        codeFilterSqlCache.Clear();
        codeFilters.Clear();
        userFilterSqlCache.Clear();
        userFilters.Clear();
        sorting.Clear();

        foreach (var (key, value) in unit.FilterSet.codeFilterSqlCache)
            codeFilterSqlCache.Add(key, value);

        foreach (var (key, value) in unit.FilterSet.userFilterSqlCache)
            userFilterSqlCache.Add(key, value);

        foreach (var (key, value) in unit.FilterSet.codeFilters)
            codeFilters.Add(key, value);

        foreach (var (key, value) in unit.FilterSet.userFilters)
            userFilters.Add(key, value);

        // Sorting entries are copied, so a later Ascending or Descending leaves the other set as it is.
        foreach (var sort in unit.FilterSet.sorting)
            sorting.Add(new Sorting { Id = sort.Id, Name = sort.Name, Ascending = sort.Ascending });
    }

    public void SetKeyFilter()
    {
        var keys = ModelUtil.GetPrimaryKeys(Controller.Model);

        // Filters each primary key on its value in the current row, in the current group, picking
        // the overload by runtime type. A null value reaches the default branch and throws
        // NullReferenceException. A DateTime key equal to MinDate clears that filter.
        foreach (var key in keys)
        {
            var obj = Controller.Row[key.Id];
            switch (obj)
            {
                case string s:
                    Filter(key.Name, s);
                    break;
                case bool b:
                    Filter(key.Name, b);
                    break;
                case DateTime dateTime:
                    Filter(key.Name, dateTime);
                    break;

                case int i:
                    Filter(key.Name, i);
                    break;

                case long l:
                    Filter(key.Name, l);
                    break;

                case decimal dec:
                    Filter(key.Name, dec);
                    break;

                default:
                    Filter(key.Name, obj.ToString()!);
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the selected filter on a property.
    /// </summary>
    /// <param name="propertyName">The name of the column/property to clear the filter for</param>
    public void ClearFilter(string propertyName)
    {
        // Removes the filter only from the current group.
        GetCurrentFilterCache().Remove(propertyName);
        GetCurrentFilters().Remove(propertyName);

        // Blanks the row value that AddFilter wrote for Filter-class properties.
        if (Controller.GetProperty(propertyName).Class == PropertyClass.Filter)
            Controller.Row[propertyName] = string.Empty;
    }

    /// <summary>
    /// Selects the group of filters that apply to subsequent filter method calls <see cref="Filter(string, string, object[])"/>.
    /// </summary>
    /// <example><code>
    /// controller.FilterGroup(FilterGroups.Code);
    /// controller.Filter("Description", "*music*");
    /// </code></example>
    /// <param name="groups"></param>
    public void FilterGroup(FilterGroups groups)
    {
        currentFilterGroup = groups;
    }

    /// <summary>
    /// Sort the controller by a number of columns/properties.
    /// </summary>
    /// <param name="keys">Column names</param>
    public void Sort(params string[] keys)
    {
        // A null or empty key list leaves no sorting.
        sorting.Clear();
        if (keys == null)
            return;

        // Each entry takes the current ascending flag. Ascending() and Descending() set the flag
        // for later Sort calls and rewrite existing entries.
        foreach (var key in keys)
            sorting.Add(new Sorting
            {
                Id = Controller.GetProperty(key).Id,
                Name = key,
                Ascending = ascending
            });
    }

    /// <summary>
    /// Sorts all sorting ascending.
    /// </summary>
    public void Ascending()
    {
        ascending = true;
        ApplySorting();
    }

    /// <summary>
    /// Sorts all sorting descending.
    /// </summary>
    public void Descending()
    {
        ascending = false;
        ApplySorting();
    }

    public List<Sorting> GetSortings()
    {
        return sorting;
    }

    /// <summary>
    /// Clears all filters and sortings of all filter groups.
    /// </summary>
    public void Reset()
    {
        // Clears both groups regardless of the current group. The ascending flag and current group
        // are kept.
        sorting.Clear();
        codeFilters.Clear();
        userFilters.Clear();
        codeFilterSqlCache.Clear();
        userFilterSqlCache.Clear();
    }

    public string GetAllFilters()
    {
        var filters = new List<string>();
        // Current group only, joined as "State: *Dakota;Id: 5".
        foreach (var (property, filter) in currentFilterGroup == FilterGroups.Code ? codeFilters : userFilters)
            filters.Add(property + ": " + filter);

        return string.Join(';', filters);
    }

    public bool HasFilters()
    {
        // Current group only. HasFilter() with no name checks both groups.
        return currentFilterGroup == FilterGroups.Code ? codeFilters.Count > 0 : userFilters.Count > 0;
    }

    public HashMap<string, string> GetFilterDictionary()
    {
        var result = new HashMap<string, string>();

        // Only Data-class properties are included, code group first.
        foreach (var (propName, filter) in codeFilters)
        {
            var prop = Controller.GetProperty(propName);
            if (prop.Class == PropertyClass.Data)
                result.Add(propName, filter);
        }

        // A property filtered by both groups gets both filters, joined by AndSeparator, and the
        // temporary store applies each of them.
        foreach (var (propName, filter) in userFilters)
        {
            var prop = Controller.GetProperty(propName);
            if (prop.Class == PropertyClass.Data)
                result.AddOrReplace(propName, result.ContainsKey(propName) ? result[propName] + AndSeparator + filter : filter);
        }

        return result;
    }

    /// <summary>
    /// Clears all filters in the set filter group.
    /// </summary>
    public void ClearAllFiltersInGroup()
    {
        // Sorting is cleared whichever group is selected.
        sorting.Clear();
        if (currentFilterGroup == FilterGroups.User)
        {
            userFilters.Clear();
            userFilterSqlCache.Clear();
        }
        else if (currentFilterGroup == FilterGroups.Code)
        {
            codeFilters.Clear();
            codeFilterSqlCache.Clear();
        }
    }

    /// <summary>
    /// Clones all filters.
    /// </summary>
    /// <returns>A new filterset that is a copy of the master, any changes to the clone will not affect the master or vice versa.</returns>
    public FilterSet CloneFilters()
    {
        // The clone starts with the User group and ascending order, whatever this set uses.
        // Sorting objects are copied.
        var filterSet = new FilterSet(Controller);
        foreach (var (key, value) in codeFilters)
            filterSet.codeFilters.Add(key, value);

        foreach (var (key, value) in codeFilterSqlCache)
            filterSet.codeFilterSqlCache.Add(key, value);

        foreach (var (key, value) in userFilters)
            filterSet.userFilters.Add(key, value);

        foreach (var (key, value) in userFilterSqlCache)
            filterSet.userFilterSqlCache.Add(key, value);

        foreach (var sort in sorting)
            filterSet.sorting.Add(new Sorting { Id = sort.Id, Name = sort.Name, Ascending = sort.Ascending });

        return filterSet;
    }

    /// <summary>
    /// Deletes all filters from the receiver and replaces them with the passed filters.
    /// </summary>
    /// <param name="filterSet">FilterSet to copy filters from.</param>
    public void ReplaceFilters(FilterSet filterSet)
    {
        codeFilters.Clear();
        codeFilterSqlCache.Clear();
        userFilters.Clear();
        userFilterSqlCache.Clear();
        sorting.Clear();

        foreach (var (key, value) in filterSet.codeFilters)
            codeFilters.Add(key, value);

        foreach (var (key, value) in filterSet.codeFilterSqlCache)
            codeFilterSqlCache.Add(key, value);

        foreach (var (key, value) in filterSet.userFilters)
            userFilters.Add(key, value);

        foreach (var (key, value) in filterSet.userFilterSqlCache)
            userFilterSqlCache.Add(key, value);

        // Sorting objects are copied from the source set.
        foreach (var sort in filterSet.sorting)
            sorting.Add(new Sorting { Id = sort.Id, Name = sort.Name, Ascending = sort.Ascending });
    }

    internal HashMap<string, string> GetCurrentFilters()
    {
        // Any group other than Code uses the user maps.
        return currentFilterGroup == FilterGroups.Code ? codeFilters : userFilters;
    }

    internal HashMap<string, string> GetCurrentFilterCache()
    {
        return currentFilterGroup == FilterGroups.Code ? codeFilterSqlCache : userFilterSqlCache;
    }

    internal FilterGroups GetFilterGroup()
    {
        return currentFilterGroup;
    }

    /// <summary>
    /// Maps %1 to %9 onto {0} to {8} for string.Format, so "%2" becomes "{1}". Only single-digit
    /// indexes are mapped, and "!=" is rewritten to the "&lt;&gt;" operator.
    /// </summary>
    private string ReplaceFilterDummies(string filter)
    {
        for (var i = 1; i < 10; i++)
        {
            var j = i - 1;
            filter = filter.Replace($"%{i}", $"{{{j}}}");
        }

        filter = filter.Replace("!=", "<>");
        return filter;
    }

    private void ApplySorting()
    {
        foreach (var sortKey in sorting)
            sortKey.Ascending = ascending;
    }

    /// <summary>
    /// Keeps each group's text map and SQL map on the same keys: every add or overwrite writes both
    /// together under the property name.
    /// </summary>
    private void AddFilter(string propertyName, string filter, string sqlFilter)
    {
        // An empty quoted literal is stored as empty text. The SQL fragment passed in was already
        // built from the original value.
        if (filter == "''") filter = string.Empty;
        var prop = Controller.GetProperty(propertyName);
        // Filter-class properties mirror their filter text into the current row. ClearFilter
        // blanks it again.
        if (prop.Class == PropertyClass.Filter)
            Controller.Row[prop.Id] = filter;

        var filterCache = GetCurrentFilterCache();
        var filters = GetCurrentFilters();

        if (filterCache.ContainsKey(propertyName) || filters.ContainsKey(propertyName))
        {
            filterCache[propertyName] = sqlFilter;
            filters[propertyName] = filter;
        }
        else
        {
            filterCache.Add(propertyName, sqlFilter);
            filters.Add(propertyName, filter);
        }
    }

    /// <summary>
    /// Removes a filter for a given property within a given filter group.
    /// </summary>
    /// <param name="propertyId">The ID if the property to remove the filter(s) for.</param>
    public void RemoveFilter(int propertyId)
    {
        // Unlike ClearFilter, this leaves a Filter-class property's row value as it is. A group
        // that is neither Code nor User removes nothing.
        var prop = Controller.GetProperty(propertyId);
        switch (currentFilterGroup)
        {
            case FilterGroups.Code:
                codeFilters.Remove(prop.Name);
                codeFilterSqlCache.Remove(prop.Name);
                break;
            case FilterGroups.User:
                userFilters.Remove(prop.Name);
                userFilterSqlCache.Remove(prop.Name);
                break;
        }
    }
}
