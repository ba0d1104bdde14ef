/*
 * Keeps a model's temporary rows in memory and answers the read, insert, update, delete, count and
 * sum calls that a database-backed model gets. Rows live in DataRows, with primaryKeyIndex and
 * techIdIndex kept as parallel lists, so one position names the same row in all three; lookups go
 * through the key text built by GetPrimaryKeyValuesString. Most reads first call ApplyFilters,
 * which rebuilds FilteredDataRows from DataRows, and then SortFilteredDataRows. currentIndex then
 * walks that list for next and previous calls. Updates and deletes must pass a timestamp check
 * before they change a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using Property = Cysaria.Tasman.Api.DataModel.Property;

namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// One instance serves one parent ModelController, and every row that InsertAction creates is given
/// this instance.
/// </summary>
internal class TemporaryModel
{
    /// <summary>
    /// Holds each row's primary key text at that row's position in DataRows; InsertAction,
    /// UpdateAction and the delete methods keep it in step.
    /// </summary>
    private readonly List<string> primaryKeyIndex = new();
    /// <summary>
    /// Holds the TechId of the row at the same position in DataRows.
    /// </summary>
    private readonly List<Guid> techIdIndex = new();
    private readonly ModelController parentModelController;
    /// <summary>
    /// Holds every stored row in insertion order; a removal shifts later positions in all three
    /// parallel lists together.
    /// </summary>
    private List<ModelDataRow> DataRows { get; set; } = new();
    /// <summary>
    /// Holds the rows of DataRows that passed the last ApplyFilters call, in the order of the last
    /// sort; currentIndex points into this list.
    /// </summary>
    private List<ModelDataRow> FilteredDataRows { get; set; } = new();
    /// <summary>
    /// Property Ids of the last sort: the sort Ids first, then each primary key not already among
    /// them.
    /// </summary>
    public List<int> Orderings { get; set; }
    private int currentIndex;
    /// <summary>
    /// Is false when any sorting of the last read or sort was descending; next and previous calls
    /// use the value left by an earlier call rather than recomputing it.
    /// </summary>
    private bool ascending = true;
    /// <summary>
    /// Is set while a first/last or next/previous call has been handed to its mirror, so the mirror
    /// does not hand it back again.
    /// </summary>
    private bool ignoreAscending;

    /// <summary>
    /// Holds the last filter map seen by ApplyFilters; ConstructModelErrorMessage also prints it.
    /// </summary>
    private HashMap<string, string> currentFilters = new();
    /// <summary>
    /// When false, SortFilteredDataRows returns without sorting; ApplyFilters sets it whenever the
    /// filters change.
    /// </summary>
    private bool needsSorting = true;

    public TemporaryModel(ModelController parentModelController)
    {
        this.parentModelController = parentModelController;
    }

    /// <summary>
    /// Returns all filtered rows as a DataSet, reversed when a descending sort left ascending
    /// false, and resets the cursor to the first of them.
    /// </summary>
    public DataSet ReadAllAction(Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        if (!ascending)
        {
            FilteredDataRows.Reverse();
        }

        currentIndex = 0;
        return ModelDataRow.ToDataSet(FilteredDataRows);
    }

    public Result<DataRow, string> ReadFirstAction(Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        // ascending turns false as soon as one sorting is descending.
        ascending = !sortings.Exists(x => !x.Ascending);
        // With a descending sort the first record is read from the other end of the list: for
        // example, three rows with sortings [X desc] go to ReadLastAction, whose cursor ends on
        // index 2. ignoreAscending stops ReadLastAction from sending the call back, and finally
        // clears it even on an exception.
        if (!ascending && !ignoreAscending)
        {
            ignoreAscending = true;
            try { return ReadLastAction(model, sortings, filterSqls); }
            finally { ignoreAscending = false; }
        }

        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        currentIndex = 0;

        // When no row survives the filters, the failure text lists each filter as "key = value"
        // and each sorting by its ToString, then trims trailing newline characters from that list.
        if (FilteredDataRows.Count == 0)
        {
            var modelName = model.Localization.Localize();

            var errorTail = string.Empty;
            if (filterSqls.Count > 0)
                errorTail += "DEU=Filter:\n;ENU=Filter\n".Localize();

            foreach (var keyValue in filterSqls)
                errorTail += keyValue.Key + " = " + keyValue.Value + "\n";

            if (sortings.Count > 0)
                errorTail += "DEU=Sortierung:\n;ENU=Sorting\n".Localize();

            foreach (var sorting in sortings)
                errorTail += sorting + "\n";

            // The message holds a DEU= part and an ENU= part split by ';', and Localize is applied
            // to the whole string.
            return Result<DataRow, string>.Fail(($"DEU=Der erste TEMP Datensatz {modelName} konnte nicht gefunden werden!\n\n" +
                                                $"Identifizierende Filter und Sortierungen:\n{errorTail.TrimEnd(Environment.NewLine.ToCharArray())};" +
                                                $"ENU=First TEMP Record {modelName} could not be found!\n\n" +
                                                $"Identifying filters an sortings:\n{errorTail.TrimEnd(Environment.NewLine.ToCharArray())}").Localize());
        }

        // The row handed back is built from Clone() of the stored row, not from the stored object
        // itself.
        return Result<DataRow, string>.Okay(FilteredDataRows[currentIndex].Clone().ToDataRow());
    }

    public Result<DataRow, string> ReadLastAction(Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        ascending = !sortings.Exists(x => !x.Ascending);
        if (!ascending && !ignoreAscending)
        {
            ignoreAscending = true;
            try { return ReadFirstAction(model, sortings, filterSqls); }
            finally { ignoreAscending = false; }
        }

        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        // The cursor sits on the last index; for an empty list that is -1, but the method fails
        // below before using it.
        currentIndex = FilteredDataRows.Count - 1;

        if (FilteredDataRows.Count == 0)
        {
            var modelName = model.Localization.Localize();

            var errorTail = string.Empty;
            if (filterSqls.Count > 0)
                errorTail += "DEU=Filter:\n;ENU=Filter\n".Localize();

            foreach (var keyValue in filterSqls)
                errorTail += keyValue.Key + " = " + keyValue.Value + "\n";

            if (sortings.Count > 0)
                errorTail += "DEU=Sortierung:\n;ENU=Sorting\n".Localize();

            foreach (var sorting in sortings)
                errorTail += sorting + "\n";

            return Result<DataRow, string>.Fail(($"DEU=Der letzte TEMP Datensatz {modelName} konnte nicht gefunden werden!\n\n" +
                                                $"Identifizierende Filter und Sortierungen:\n{errorTail.TrimEnd(Environment.NewLine.ToCharArray())};" +
                                                $"ENU=Last TEMP Record {modelName} could not be found!\n\n" +
                                                $"Identifying filters an sortings:\n{errorTail.TrimEnd(Environment.NewLine.ToCharArray())}").Localize());
        }

        return Result<DataRow, string>.Okay(FilteredDataRows[currentIndex].Clone().ToDataRow());
    }

    /// <summary>
    /// Filters and sorts like a read, so it also replaces FilteredDataRows and ascending, which
    /// later next and previous calls read.
    /// </summary>
    public bool IsEmpty(Model model, HashMap<string, string> filterSqls, List<Sorting> sortings)
    {
        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        return !FilteredDataRows.Any();
    }

    public DataRow? ReadNextAction(DataRow current, Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        // Mirrors ReadFirstAction: under a descending sort, next means the previous list position.
        if (!ascending && !ignoreAscending)
        {
            ignoreAscending = true;
            try { return ReadPreviousAction(current, model, sortings, filterSqls); }
            finally { ignoreAscending = false; }
        }

        // Puts the cursor on current, or where current would sort, before stepping, so the step
        // follows the caller's row and not the stored cursor.
        SeekCurrent(current, model, sortings, filterSqls, 1);
        // At the last position there is no next row, so null is returned and the cursor stays put.
        if (currentIndex + 1 >= FilteredDataRows.Count)
            return null;

        ++currentIndex;
        return FilteredDataRows[currentIndex].Clone().ToDataRow();
    }

    public DataRow? ReadPreviousAction(DataRow current, Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        if (!ascending && !ignoreAscending)
        {
            ignoreAscending = true;
            try { return ReadNextAction(current, model, sortings, filterSqls); }
            finally { ignoreAscending = false; }
        }

        SeekCurrent(current, model, sortings, filterSqls, -1);

        // At position 0 there is no previous row, so null is returned and the cursor stays put.
        if (currentIndex - 1 < 0)
            return null;

        --currentIndex;
        return FilteredDataRows[currentIndex].Clone().ToDataRow();
    }

    /// <summary>
    /// Moves the index onto the current row (given by its primary key items), so that stepping
    /// starts from it as on the database. For a row no longer in the filtered set, the index is
    /// put where that row sorts, so that a step of +1 or -1 reaches the row after or before it.
    /// </summary>
    private void SeekCurrent(DataRow current, Model model, List<Sorting> sortings, HashMap<string, string> filterSqls, int step)
    {
        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        // The wrapped row needs its Model set because GetPrimaryKeyValuesString reads
        // row.Model.PrimaryKeys.
        var currentRow = new ModelDataRow(current, (Assistant)null) { Model = model };
        var key = GetPrimaryKeyValuesString(currentRow);
        var index = FilteredDataRows.FindIndex(row => GetPrimaryKeyValuesString(row) == key);
        if (index != -1)
        {
            currentIndex = index;
            return;
        }

        // Example with filtered keys 1, 3, 5 and a missing current key 4: after is 2, so a step of
        // +1 sets currentIndex to 1 and ReadNextAction returns row 5, while -1 sets it to 2 and
        // ReadPreviousAction returns row 3. If no row sorts after, after counts as Count, and +1
        // leaves the cursor on the last index, so next returns null.
        var after = FilteredDataRows.FindIndex(row => row.CompareTo(currentRow) > 0);
        currentIndex = (after == -1 ? FilteredDataRows.Count : after) - (step > 0 ? 1 : 0);
    }

    /// <summary>
    /// Finds the stored row by the primary key values of operation, or returns null when none
    /// matches.
    /// </summary>
    public DataRow? ReadSingleAction(DataRow operation, Model model)
    {
        var row = FindDataRow(operation, model);
        return row?.Clone().ToDataRow();
    }

    public DataRow? ReadSingleByTechIdAction(Guid techId, Model model)
    {
        // An empty id is swapped for a freshly generated Guid, so in practice it matches no stored
        // row.
        if (techId == Guid.Empty)
            techId = Guid.NewGuid();

        // A position in techIdIndex is the same position in DataRows.
        var i = techIdIndex.IndexOf(techId);
        if (i != -1)
            return DataRows[i]?.Clone().ToDataRow();

        return null;
    }

    public Result<object, string> InsertAction(DataRow newDataRow, Model model)
    {
        // The duplicate check uses the key as supplied, before any auto-increment values are drawn
        // below.
        if (FindDataRow(newDataRow, model) != null)
            return Result<object, string>.Fail(ConstructModelErrorMessage(newDataRow, model, "Row already exists"));

        // The new row gets the transaction's timestamp and this instance.
        var newRow = new ModelDataRow(model, Server.Transaction.GetTimestamp(), this);

        foreach (var item in newDataRow)
        {
            var p = model.Properties.Find(x => x.Id == item.Id);
            // Item Id 0 is the timestamp slot that CheckConcurrency reads, so it never draws an
            // increment. Any other auto-increment property gets a value drawn by
            // DrawTemporaryIncrement and converted by its type's processor, replacing the caller's
            // value.
            if (item.Id != 0 && p is { AutoIncrement: true })
                item.Value = DataTypes.Processor[p.Type].ConvertSetValue(DrawTemporaryIncrement(model, p));

            newRow[item.Id] = item.Value;
        }

        // A missing TechId throws ControllerException; an empty one is replaced by a new Guid,
        // which the stored row and the caller's row take too.
        var techId = GetTechId(newDataRow);
        if (techId == Guid.Empty)
        {
            techId = Guid.NewGuid();
            newDataRow[ModelController.TechIdProperty.Id] = techId;
            newRow[ModelController.TechIdProperty.Id] = techId;
        }

        // The three lists are appended together so one position keeps naming the same row; the key
        // text is taken from newRow, so it includes any drawn increments.
        DataRows.Add(newRow);
        techIdIndex.Add(techId);
        primaryKeyIndex.Add(GetPrimaryKeyValuesString(newRow));
        return Result<object, string>.Okay();
    }

    public Result<object, string> UpdateAction(DataRow operation, DataRow reference, Model model)
    {
        // The row to change is found by the reference row's key, while operation carries the new
        // values.
        var row = FindDataRow(reference, model);
        if (row == null)
        {
            // For the failure text, collects the names and values of the operation's data
            // properties that are not auto-increment, leaving out Id int.MaxValue and Ids of 0 or
            // less.
            var modelColumns = new List<string>();
            var modelValues = new List<string>();

            foreach (var item in operation)
            {

                if (item.Id > 0 && item.Id != int.MaxValue)
                {
                    var prop = model.Properties.Find(x => x.Id == item.Id);
                    if (prop.Class == PropertyClass.Data && !prop.AutoIncrement)
                    {
                        modelColumns.Add(prop.Name);

                        var obj = operation[prop.Id];
                        modelValues.Add(obj != null ? obj.ToString() : string.Empty);
                    }
                }
            }

            var modelName = model.Localization.Localize();
            var values = "TechId = " + operation[ModelController.TechIdProperty.Id] + "\n";

            // Prints each primary key with its value from that list, or with empty text when the
            // key was not collected, such as an auto-increment key.
            foreach (var primaryKey in ModelUtil.GetPrimaryKeys(model))
            {
                var index = modelColumns.FindIndex(p => p == primaryKey.Name);
                var value = index == -1 ? string.Empty : modelValues[index];
                values += primaryKey.Name + " = " + value + "\n";
            }

            return Result<object, string>.Fail(($"DEU=Der zu modifizierende TEMP Datensatz {modelName} existiert nicht!\n\n" +
                                               $"Identifizierende Felder und Werte:\n{values.TrimEnd(Environment.NewLine.ToCharArray())};" +
                                               $"ENU=TEMP Record to modify {modelName} does not exist!\n\n" +
                                               $"Identifying fields an values:\n{values.TrimEnd(Environment.NewLine.ToCharArray())}").Localize());
        }

        var concurrency = CheckConcurrency(operation, row);
        if (!concurrency.Success)
            return Result<object, string>.Fail(concurrency.Error);

        // This is the same position as row, since both come from the reference key.
        var rowIndex = FindDataRowIndex(reference, model);

        foreach (var item in operation)
        {
            // Id int.MaxValue is never copied onto the stored row; Id 0 brings the timestamp that
            // CheckConcurrency refreshed.
            if (item.Id >= 0 && item.Id != int.MaxValue)
                row[item.Id] = item.Value;
        }

        // The new values may change key fields, so the key text at that position is rebuilt from
        // the updated row.
        primaryKeyIndex[rowIndex] = GetPrimaryKeyValuesString(row);
        return Result<object, string>.Okay();
    }

    /// <summary>
    /// Returns the position of the stored row whose key matches row's key, or -1.
    /// </summary>
    private int FindDataRowIndex(DataRow row, Model model)
    {
        var temporaryRow = new ModelDataRow(row, (Assistant)null!);
        temporaryRow.Model = model;
        return primaryKeyIndex.IndexOf(GetPrimaryKeyValuesString(temporaryRow));
    }

    /// <summary>
    /// Without filters every list is emptied; with filters, only the rows that pass them are
    /// removed.
    /// </summary>
    public void DeleteAllAction(Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        if (filterSqls.Count == 0)
        {
            DataRows.Clear();
            FilteredDataRows.Clear();
            techIdIndex.Clear();
            primaryKeyIndex.Clear();
            return;
        }

        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        foreach (var dr in FilteredDataRows)
        {
            // Positions are looked up per row because each removal shifts later positions in the
            // three lists; FilteredDataRows itself keeps the removed rows until the next
            // ApplyFilters.
            var i = primaryKeyIndex.IndexOf(GetPrimaryKeyValuesString(dr));
            if (i != -1)
            {
                DataRows.RemoveAt(i);
                techIdIndex.RemoveAt(i);
                primaryKeyIndex.RemoveAt(i);
            }
        }
    }

    public Result<object, string> DeleteAction(DataRow operation, Model model)
    {
        var row = FindDataRow(operation, model);
        if (row == null)
        {
            var modelColumns = new List<string>();
            var modelValues = new List<string>();

            foreach (var item in operation)
            {
                if (item.Id > 0 && item.Id != int.MaxValue)
                {
                    var prop = model.Properties.Find(x => x.Id == item.Id);
                    if (prop.Class == PropertyClass.Data && !prop.AutoIncrement)
                    {
                        modelColumns.Add(prop.Name);

                        var obj = operation[prop.Id];
                        modelValues.Add(obj != null ? obj.ToString() : string.Empty);
                    }
                }
            }

            var modelName = model.Localization.Localize();
            var values = "TechId = " + operation[ModelController.TechIdProperty.Id] + "\n";

            foreach (var primaryKey in ModelUtil.GetPrimaryKeys(model))
            {
                var index = modelColumns.FindIndex(p => p == primaryKey.Name);
                var value = index == -1 ? string.Empty : modelValues[index];
                values += primaryKey.Name + " = " + value + "\n";
            }

            return Result<object, string>.Fail(($"DEU=Der zu löschende TEMP Datensatz {modelName} existiert nicht!\n\n" +
                                               $"Identifizierende Felder und Werte:\n{values.TrimEnd(Environment.NewLine.ToCharArray())};" +
                                               $"ENU=TEMP Record to delete {modelName} does not exist!\n\n" +
                                               $"Identifying fields an values:\n{values.TrimEnd(Environment.NewLine.ToCharArray())}").Localize());
        }

        var concurrency = CheckConcurrency(operation, row);
        if (!concurrency.Success)
            return Result<object, string>.Fail(concurrency.Error);

        // The position is found again from the stored row's key; if none is found, the call still
        // succeeds.
        var rowIndex = primaryKeyIndex.IndexOf(GetPrimaryKeyValuesString(row));
        if (rowIndex == -1)
            return Result<object, string>.Okay();

        DataRows.RemoveAt(rowIndex);
        techIdIndex.RemoveAt(rowIndex);
        primaryKeyIndex.RemoveAt(rowIndex);
        return Result<object, string>.Okay();
    }

    public void AggregationAction(string[] properties)
    {
        // Always throws, because temporary models offer no aggregation.
        throw new NotImplementedException("Cannot aggregate on temporary models");
    }

    /// <summary>
    /// Sums a named property over the rows that pass the parent controller's current filters and
    /// writes the total into the parent's current row.
    /// </summary>
    public void SumAction(string propertyName)
    {
        var p = parentModelController.Model.Properties.Find(prop => prop.Name == propertyName);
        // Unknown names, and types the processor marks as not summable, are skipped without error.
        if (p == null)
            return;

        if (!DataTypes.Processor[p.Type].IsSummable)
            return;

        // This rebuilds FilteredDataRows from the parent's filters, replacing the list that later
        // cursor moves use.
        ApplyFilters(parentModelController.GetFilterMap(), parentModelController.Model);
        // A total that grows past decimal's range makes the addition throw OverflowException.
        decimal sum = 0;
        foreach (var dr in FilteredDataRows)
        {
            // Convert.ToDecimal takes a value of any numeric type; null adds 0.
            sum = Convert.ToDecimal(dr[propertyName]) + sum;
        }

        parentModelController.Row[propertyName] = DataTypes.Processor[p.Type].ConvertSetValue(sum);
    }

    public int CountAction(Model model, List<Sorting> sortings, HashMap<string, string> filterSqls)
    {
        ApplyFilters(filterSqls, model);
        SortFilteredDataRows(model, sortings);
        return FilteredDataRows.Count;
    }

    /// <summary>
    /// Reads the item whose Id is TechIdProperty's; a missing item or a null value throws, and a
    /// value that is not a boxed Guid fails the cast.
    /// </summary>
    private Guid GetTechId(DataRow row)
    {
        var obj = row.Items.Find(x => x.Id == ModelController.TechIdProperty.Id)?.Value;
        if (obj == null)
            throw new ControllerException("DataRow is missing the property TechId");

        return (Guid)obj;
    }

    private void RefreshTimestamp(DataRow operation)
    {
        // Writes the first item by position, so it relies on the timestamp item, read as Id 0 by
        // CheckConcurrency, being first in Items.
        operation.Items[0].Value = DateTime.Now.Ticks;
    }

    /// <summary>
    /// Builds text such as "Row already exists (Model Id:5 Name:X). Primary key: (P: 7) Filters:
    /// (Name: A)"; the filters shown are the last ones applied, which need not concern this row.
    /// </summary>
    private string ConstructModelErrorMessage(DataRow dataRow, Model model, string messageStart)
    {
        var errorMessage = messageStart;
        errorMessage += $" (Model Id:{model.Id} Name:{model.Name}). Primary key: ";
        var primaryKeyValues = new List<string>();
        foreach (var primaryKey in model.PrimaryKeys)
        {
            primaryKeyValues.Add($"({model.Properties.Find(property => (property.Id == primaryKey.Id))}: {dataRow[primaryKey.Id]})");
        }

        errorMessage += string.Join(", ", primaryKeyValues);
        if (currentFilters.Count > 0)
        {
            errorMessage += " Filters: ";
            var filterValues = new List<string>();
            foreach (var (propertyName, filterValue) in currentFilters)
            {
                filterValues.Add($"({propertyName}: {filterValue})");
            }

            errorMessage += string.Join(", ", filterValues);
        }

        return errorMessage;
    }

    /// <summary>
    /// Draws the next auto-increment value from DatabaseUtil. Instead of the real model, it passes
    /// a model with Id int.MaxValue named "!Temporary__" plus the model's name, and a company with
    /// Id int.MaxValue.
    /// </summary>
    private static long DrawTemporaryIncrement(Model model, Property property)
    {
        var temporaryModel = new Model { Id = int.MaxValue, Name = "!Temporary__" + model.Name };
        var company = new Company { Id = int.MaxValue };
        return Server.DatabaseUtil.DrawIncrement(temporaryModel, property, company);
    }

    private Result<object, string> CheckConcurrency(DataRow operation, ModelDataRow modelDataRow)
    {

        // Fails when the stored timestamp is newer than the operation's: stored 500 against 400
        // fails, while equal values pass.
        var modelTimestamp = ExtractLong(modelDataRow[0]);
        var operationTimestamp = ExtractLong(operation[0]);
        if (modelTimestamp > operationTimestamp)
            return Result<object, string>.Fail("Current temporary row has been modified by another user.");

        // The caller's operation row gets the new tick value; UpdateAction copies it onto the
        // stored row.
        RefreshTimestamp(operation);
        return Result<object, string>.Okay();
    }

    /// <summary>
    /// Reads a timestamp stored as text, long or int; any other value, null included, counts as 0,
    /// and text that is not a whole number makes long.Parse throw.
    /// </summary>
    private long ExtractLong(object? obj)
    {
        long result = 0L;
        switch (obj)
        {
            case string text:
                {
                    result = long.Parse(text);
                    break;
                }
            case long longValue:
                {
                    result = longValue;
                    break;
                }
            case int intValue:
                {
                    result = intValue;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Builds the key text every lookup uses: the row's primary key values joined by two backslash
    /// characters, so keys 7 and A give 7, two backslashes, then A. Null values join as empty text,
    /// a BigInteger beyond long's range throws on the cast, and row.Model must be set.
    /// </summary>
    private string GetPrimaryKeyValuesString(ModelDataRow row)
    {
        var items = row.Model.PrimaryKeys
            .Select(x => x.Id)
            .Select(x => new DataItem(x, row[x]))
            .ToList();

        return string.Join(@"\\", items.Select(x =>
        {
            if (x.Value is BigInteger val)
                x.Value = (long)val;

            return x.Value;
        }));
    }

    private ModelDataRow? FindDataRow(DataRow operation, Model model)
    {
        var temporaryRow = new ModelDataRow(operation, (Assistant)null!);
        temporaryRow.Model = model;
        // A position in primaryKeyIndex is the row's position in DataRows.
        var i = primaryKeyIndex.IndexOf(GetPrimaryKeyValuesString(temporaryRow));
        if (i != -1)
            return DataRows[i];

        return null;
    }

    private void SortFilteredDataRows(Model model, List<Sorting> sortings)
    {
        if (!needsSorting)
            return;

        // Example: sortings on Name with primary key No give Orderings [Name, No]; a key already
        // sorted on is not added twice.
        var orderings = sortings.Select(sorting => sorting.Id).ToList();
        foreach (var modelPrimary in model.PrimaryKeys)
        {
            if (!orderings.Contains(modelPrimary.Id))
            {
                orderings.Add(modelPrimary.Id);
            }
        }

        Orderings = orderings;

        ascending = !sortings.Exists(x => !x.Ascending);
        // List.Sort uses the rows' own comparison and is not stable, so rows that compare equal
        // may swap places.
        FilteredDataRows.Sort();
    }

    private HashMap<int, string> ConvertPropertyNamesToIds(HashMap<string, string> filters, Model model)
    {
        var result = new HashMap<int, string>();

        foreach (var (propertyName, filterValue) in filters)
        {
            // "techid" is matched in any letter case and maps to TechIdProperty; every other name
            // must match a property name exactly or MissingFieldException is thrown.
            if (propertyName.ToLower() == "techid")
            {
                result.Add(ModelController.TechIdProperty.Id, filterValue);
            }
            else
            {
                var property = model.Properties.Find(x => x.Name == propertyName);
                if (property == null)
                    throw new MissingFieldException(model.Name + " has no property called " + propertyName + "!");

                result.Add(property.Id, filterValue);
            }
        }

        return result;
    }

    private bool FiltersChanged(HashMap<string, string> newFilters)
    {
        // Maps with the same count and the same value for every key count as unchanged, whatever
        // their order.
        if (newFilters.Count != currentFilters.Count)
            return true;

        foreach (var (propertyName, filterValue) in newFilters)
        {
            if (!currentFilters.ContainsKey(propertyName))
                return true;

            if (currentFilters[propertyName] != filterValue)
                return true;
        }

        return false;
    }

    private void ApplyFilters(HashMap<string, string> filters, Model model)
    {
        // A changed map is stored and marks the list for sorting.
        if (FiltersChanged(filters))
        {
            needsSorting = true;
            currentFilters = filters;
        }

        var filterMap = ConvertPropertyNamesToIds(filters, model);
        // FilteredDataRows is rebuilt in DataRows order on every call, so callers sort afterwards.
        FilteredDataRows.Clear();
        foreach (var dataRow in DataRows)
        {
            var shouldAdd = true;
            foreach (var (fieldId, filter) in filterMap)
            {
                // A filter value is split at FilterSet.AndSeparator, and every part must pass
                // Server.Filter.Test on the row's field. A row must pass every field's filter, and
                // an empty map lets every row through.
                if (!filter.Split(FilterSet.AndSeparator).All(part => Server.Filter.Test(part, dataRow[fieldId])))
                    shouldAdd = false;
            }

            if (shouldAdd)
                FilteredDataRows.Add(dataRow);
        }
    }
}
