// Stand-in of the application server's database, file storage and calculations, kept in memory:
// one table per model and company; a row holds item 0 (timestamp), item int.MaxValue (tech id)
// and one item per property of the model.
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;

namespace Host;

public partial class StandInServer
{
    public StandInDatabase Database { get; private set; }

    /// <summary>
    /// One StandInDatabase object serves as the database, calculation and file interface, and the
    /// action part is started only after these are set.
    /// </summary>
    partial void StartParts()
    {
        Database = new StandInDatabase(this);
        Server.Database = Database;
        Server.Calculation = Database;
        Server.File = Database;
        StartAction();
    }

    partial void StartAction();
}

public class StandInDatabase(StandInServer server) : IDatabaseInterface, ICalculationInterface, IFileInterface
{
    private const int TechId = int.MaxValue;
    private readonly Dictionary<(int, string), List<DataRow>> tables = [];
    private readonly Dictionary<Guid, byte[]> files = [];

    /// <summary>
    /// The stored rows of a model and company, in the order they were inserted; a table the server
    /// maintains starts with its rows.
    /// </summary>
    public List<DataRow> Table(Model model, Company company)
    {
        var key = (model.Id, company?.Name ?? string.Empty);
        if (!tables.TryGetValue(key, out var table))
        {
            tables[key] = table = server.MaintainedRows(model).Select(values =>
            {
                var row = new DataRow { { 0, server.GetTimestamp() }, { TechId, Guid.NewGuid() } };
                foreach (var property in model.Properties)
                {
                    row.Add(property.Id, values.GetValueOrDefault(property.Name) is { } value
                        ? DataTypes.Processor[property.Type].ConvertSetValue(value)
                        : DataUtil.DefaultValue(property));
                }

                return row;
            }).ToList();
        }

        return table;
    }

    #region Reading

    public Result<DataRow, string> ReadFirst(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems) =>
        First(Ordered(model, company, sortings, filters), model, projection, filterFieldItems, "first");

    public Result<DataRow, string> ReadLast(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems) =>
        First(Ordered(model, company, sortings, filters).AsEnumerable().Reverse(), model, projection, filterFieldItems, "last");

    private Result<DataRow, string> First(IEnumerable<DataRow> rows, Model model, string[] projection,
        List<DataItem> filterFieldItems, string which)
    {
        var row = rows.FirstOrDefault();
        return row == null
            ? Result<DataRow, string>.Fail($"The {which} record of {model.Name} could not be found")
            : Result<DataRow, string>.Okay(Output(row, model, projection, filterFieldItems));
    }

    public DataRow ReadSingle(DataRow row, Model model, Company company, string[] projection, Guid temporaryId,
        List<DataItem> filterFieldItems)
    {
        var found = FindByKey(Table(model, company), row, model);
        return found == null ? null : Output(found, model, projection, filterFieldItems);
    }

    public DataRow GetDataRowByTechId(DataRow operation, Model model, Company company, List<DataItem> filterFieldItems,
        string[] projection = null, Guid temporaryId = default)
    {
        var found = Table(model, company).Find(r => Equals(r[TechId], operation[TechId]));
        return found == null ? null : Output(found, model, projection, filterFieldItems);
    }

    public DataRow ReadNext(DataRow row, Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems) =>
        Seek(row, model, company, sortings, filters, projection, filterFieldItems, 1);

    public DataRow ReadPrevious(DataRow row, Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems) =>
        Seek(row, model, company, sortings, filters, projection, filterFieldItems, -1);

    /// <summary>Seeks the next (1) or previous (-1) row in the order from the given key.</summary>
    private DataRow Seek(DataRow key, Model model, Company company, List<Sorting> sortings, List<string> filters,
        string[] projection, List<DataItem> filterFieldItems, int direction)
    {
        var current = FindByKey(Table(model, company), key, model);
        var order = current == null ? Order(model, []) : Order(model, sortings);
        var from = current ?? key;
        var rows = Ordered(model, company, sortings, filters);
        var found = direction > 0
            ? rows.FirstOrDefault(r => order(r, from) > 0)
            : rows.LastOrDefault(r => order(r, from) < 0);
        return found == null ? null : Output(found, model, projection, filterFieldItems);
    }

    public DataSet ReadRange(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, int start, int count, List<DataItem> filterFieldItems) =>
        new()
        {
            Rows = start < 0
                ? []
                : Ordered(model, company, sortings, filters).Skip(start).Take(count)
                    .Select(r => Output(r, model, projection, filterFieldItems)).ToList()
        };

    public Result<DataSet, string> ReadAll(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems) =>
        Result<DataSet, string>.Okay(new DataSet
        {
            ModelId = model.Id, CompanyId = company?.Id ?? 0,
            Rows = Ordered(model, company, sortings, filters).Select(r => Output(r, model, projection, filterFieldItems)).ToList()
        });

    public JoinedDataSet Join(DataRow leftRow, DataRow rightRow, Model left, Model right, Company company,
        Property leftProperty, Property rightProperty, List<Sorting> sortingsLeft, List<Sorting> sortingsRight,
        List<string> filtersLeft, List<string> filtersRight, JoinType joinType)
    {
        var result = new JoinedDataSet();
        var rightRows = Ordered(right, company, sortingsRight, filtersRight);
        foreach (var row in Ordered(left, company, sortingsLeft, filtersLeft))
        {
            var matches = rightRows.Where(r => Equals(r[rightProperty.Id], row[leftProperty.Id]))
                .Select(r => Output(r, right, null, null)).ToList();
            if (matches.Count == 0 && joinType == JoinType.Inner)
            {
                continue;
            }

            result.Rows.Add(Output(row, left, null, null));
            result.JoinedSet.Add(new JoinedPrimaryKey { Items = KeyItems(row, left) }, new DataSet { Rows = matches });
        }

        return result;
    }

    /// <summary>
    /// The sortings are ignored for the count here, since only the filters decide which rows are
    /// counted.
    /// </summary>
    public int Count(Model model, Company company, List<Sorting> sortings, List<string> filters, Guid temporaryId) =>
        Filtered(model, company, filters).Count();

    public bool IsEmpty(Model model, Company company, List<string> filters, Guid temporaryId) =>
        !Filtered(model, company, filters).Any();

    public bool IsMsSql() => false;

    #endregion

    #region Writing

    public Result<object, string> Insert(DataRow row, Model model, Company company, Guid temporaryId)
    {
        var table = Table(model, company);
        if (FindByKey(table, row, model) != null)
        {
            return Result<object, string>.Fail($"A record of {model.Name} with the key {KeyText(row, model)} exists already");
        }

        var stored = new DataRow { { 0, Stamp(row) }, { TechId, row.Items.Find(i => i.Id == TechId)?.Value is Guid g && g != Guid.Empty ? g : Guid.NewGuid() } };
        foreach (var property in model.Properties)
        {
            stored.Add(property.Id, property.AutoIncrement
                ? DataTypes.Processor[property.Type].ConvertSetValue(server.DrawIncrement(model, property, company))
                : Value(row, property));
        }

        table.Add(stored);
        server.OnRollback(() => table.Remove(stored));
        return Result<object, string>.Okay();
    }

    public Result<object, string> Update(DataRow row, DataRow formerRow, Model model, Company company, string[] projection,
        Guid temporaryId)
    {
        var table = Table(model, company);
        var stored = FindByKey(table, formerRow, model);
        if (stored == null)
        {
            return Result<object, string>.Fail($"The record of {model.Name} with the key {KeyText(formerRow, model)} does not exist");
        }

        if (!Equals(stored[0], row.Items.Find(i => i.Id == 0)?.Value))
        {
            return Result<object, string>.Fail("The record has been modified by another user");
        }

        var other = FindByKey(table, row, model);
        if (other != null && other != stored)
        {
            return Result<object, string>.Fail($"A record of {model.Name} with the key {KeyText(row, model)} exists already");
        }

        var before = Copy(stored);
        server.OnRollback(() => table[table.IndexOf(stored)] = before);
        foreach (var property in model.Properties.Where(p => projection == null || projection.Contains(p.Name)))
        {
            stored[property.Id] = Value(row, property);
        }

        stored[0] = Stamp(row);
        return Result<object, string>.Okay();
    }

    public bool UpdateAll(Property property, object value, Model model, Company company, List<string> filters,
        Guid temporaryId) => throw new NotSupportedException();

    public bool DeleteAll(Model model, Company company, List<Sorting> sortings, List<string> filters, Guid temporaryId)
    {
        foreach (var row in Filtered(model, company, filters).ToList())
        {
            Remove(Table(model, company), row);
        }

        return true;
    }

    public Result<object, string> Delete(DataRow row, Model model, Company company, Guid temporaryId)
    {
        var table = Table(model, company);
        var stored = FindByKey(table, row, model);
        if (stored == null)
        {
            return Result<object, string>.Fail($"The record of {model.Name} with the key {KeyText(row, model)} does not exist");
        }

        if (!Equals(stored[0], row[0]))
        {
            return Result<object, string>.Fail("The record has been modified by another user");
        }

        Remove(table, stored);
        return Result<object, string>.Okay();
    }

    public Result<object, string> ModifyOrInsert(DataRow row, Model model, Company company)
    {
        var stored = FindByKey(Table(model, company), row, model);
        if (stored == null)
        {
            return Insert(row, model, company, Guid.Empty);
        }

        row.Items.Find(i => i.Id == 0)!.Value = stored[0];
        return Update(row, row, model, company, null, Guid.Empty);
    }

    public void BulkInsert(List<DataRow> operations, Model model, Company company)
    {
        foreach (var row in operations)
        {
            var result = Insert(row, model, company, Guid.Empty);
            if (!result.Success)
            {
                throw new InvalidOperationException(result.Error);
            }
        }
    }

    private void Remove(List<DataRow> table, DataRow row)
    {
        var index = table.IndexOf(row);
        table.RemoveAt(index);
        server.OnRollback(() => table.Insert(index, row));
    }

    /// <summary>A new timestamp, also written back into the caller's row.</summary>
    private long Stamp(DataRow row)
    {
        var stamp = server.GetTimestamp();
        var item = row.Items.Find(i => i.Id == 0);
        if (item != null)
        {
            item.Value = stamp;
        }

        return stamp;
    }

    #endregion

    #region Rows, keys and order

    private static object Value(DataRow row, Property property)
    {
        var item = row.Items.Find(i => i.Id == property.Id);
        return item == null ? DataUtil.DefaultValue(property) : DataTypes.Processor[property.Type].ConvertSetValue(item.Value);
    }

    private static DataRow Copy(DataRow row) => new(row.Items.Select(i => new DataItem(i.Id, i.Value)).ToList());

    private static List<DataItem> KeyItems(DataRow row, Model model) =>
        ModelUtil.GetPrimaryKeys(model).Select(p => new DataItem(p.Id, Value(row, p))).ToList();

    private static string KeyText(DataRow row, Model model) => string.Join(", ", KeyItems(row, model).Select(i => i.Value));

    private static DataRow FindByKey(List<DataRow> table, DataRow key, Model model)
    {
        var keyItems = KeyItems(key, model);
        return table.Find(r => keyItems.All(k => Equals(r[k.Id], k.Value)));
    }

    /// <summary>The row as the library gets it: a copy, projected, with the Filter-class items.</summary>
    private static DataRow Output(DataRow stored, Model model, string[] projection, List<DataItem> filterFieldItems)
    {
        var row = Copy(stored);
        var keys = ModelUtil.GetPrimaryKeyIds(model);
        foreach (var property in model.Properties)
        {
            if (projection != null && !projection.Contains(property.Name) && !keys.Contains(property.Id))
            {
                row[property.Id] = DataUtil.DefaultValue(property);
            }
        }

        foreach (var item in filterFieldItems ?? [])
        {
            if (row.Items.Exists(i => i.Id == item.Id))
            {
                row[item.Id] = item.Value;
            }
        }

        return row;
    }

    private IEnumerable<DataRow> Filtered(Model model, Company company, List<string> filters)
    {
        var tests = (filters ?? []).Select(StandInFilter.ParseToken).ToList();
        // The filters are parsed back from their filter strings and tested row by row in memory;
        // no SQL is run.
        return Table(model, company).Where(r => tests.All(t => Server.Filter.Test(t.Filter, r[t.PropertyId])));
    }

    private List<DataRow> Ordered(Model model, Company company, List<Sorting> sortings, List<string> filters)
    {
        var order = Order(model, sortings);
        var rows = Filtered(model, company, filters).ToList();
        rows.Sort((a, b) => order(a, b));
        return rows;
    }

    /// <summary>By the sortings in turn (descending reverses a key), then by the primary keys.</summary>
    private static Func<DataRow, DataRow, int> Order(Model model, List<Sorting> sortings)
    {
        var keys = (sortings ?? []).Select(s => (s.Id, s.Ascending ? 1 : -1))
            .Concat(ModelUtil.GetPrimaryKeyIds(model).Select(id => (id, 1))).ToList();
        return (a, b) => keys.Select(k => k.Item2 * Compare(a.Items.Find(i => i.Id == k.Item1)?.Value, b.Items.Find(i => i.Id == k.Item1)?.Value))
            .FirstOrDefault(c => c != 0);
    }

    private static int Compare(object a, object b) =>
        a == null || b == null ? (a == null ? 0 : 1) - (b == null ? 0 : 1)
        : a is IComparable comparable && a.GetType() == b.GetType() ? comparable.CompareTo(b)
        : string.CompareOrdinal(a.ToString(), b.ToString());

    #endregion

    #region ICalculationInterface

    public DateTime DateExpression(DateTime date, string formula) => TasmanDateTime.CalcDate(formula, date);

    public void Sum(ModelController controller, Property property) =>
        controller.Row[property.Id] = DataTypes.Processor[property.Type].ConvertSetValue(
            Filtered(controller.Model, controller.CurrentCompany, controller.GetFilterSqls())
                .Sum(r => Convert.ToDecimal(r[property.Id])));

    public void Aggregate(ModelController controller, string[] propertyNames)
    {
        foreach (var property in controller.Model.Properties.Where(p => propertyNames.Contains(p.Name)))
        {
            object result = null;
            foreach (var aggregation in property.Aggregations ?? [])
            {
                var value = Compute(controller, aggregation);
                result = aggregation.Type is AggregationType.Sum or AggregationType.Count && result != null
                    ? (decimal)result + (decimal)value
                    : value;
            }

            controller.Row[property.Id] = DataTypes.Processor[property.Type].ConvertSetValue(result);
        }
    }

    private object Compute(ModelController controller, Aggregation aggregation)
    {
        var model = server.Model(aggregation.ModelId);
        var filters = new List<string>();
        foreach (var filter in aggregation.Filters ?? [])
        {
            var target = ModelUtil.GetProperty(model, filter.PropertyId);
            var text = filter.Type switch
            {
                FilterType.Value or FilterType.Filter => filter.Value,
                FilterType.Property => DataUtil.CreateFilterStringFromValue(controller.Row[int.Parse(filter.Value)], target),
                _ => null
            };
            if (text != null)
            {
                filters.Add(Server.Filter.ToSql(text, target));
            }
        }

        var rows = Filtered(model, controller.CurrentCompany, filters).ToList();
        var values = rows.Select(r => r[aggregation.PropertyId]).ToList();
        return aggregation.Type switch
        {
            AggregationType.Sum => values.Sum(Convert.ToDecimal),
            AggregationType.Count => (decimal)rows.Count,
            AggregationType.Average => values.Count == 0 ? 0m : values.Average(Convert.ToDecimal),
            AggregationType.Minimum => values.Min(),
            AggregationType.Maximum => values.Max(),
            AggregationType.Exists => rows.Count > 0,
            _ => values.FirstOrDefault()
        };
    }

    #endregion

    #region IFileInterface

    /// <summary>A new file gets a new id; a file stored before keeps its id and its bytes are replaced.</summary>
    public StorageResult Store(File file)
    {
        if (file.Id == Guid.Empty)
        {
            file.Id = Guid.NewGuid();
        }

        files[file.Id] = file.Data;
        return new StorageResult { Success = true, Id = file.Id, FileName = file.Name };
    }

    /// <summary>Keeps the bytes under the given id, as a restore does.</summary>
    public void Keep(Guid id, byte[] data) => files[id] = data;

    public StorageResult Read(File file) =>
        files.TryGetValue(file.Id, out var data)
            ? new StorageResult { Success = true, Id = file.Id, FileName = file.Name, Data = data }
            : new StorageResult { Success = false, Id = file.Id, Error = $"No file {file.Id}" };

    #endregion
}
