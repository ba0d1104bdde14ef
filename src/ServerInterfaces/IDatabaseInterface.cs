/*
 * Declares the data-access contract for reading, counting, joining, writing and deleting rows of a
 * Model within a Company. Several reads share one query shape: a sorting list, filter strings, a
 * projection of column names, a temporaryId and filter field items. Callers can therefore reuse
 * one query description across the first, last, next, previous and all reads. Failure is reported
 * in different ways depending on the member: through a Result with a string type argument, through
 * a bool, or not at all.
 */
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface IDatabaseInterface
{
    /// <summary>
    /// ReadFirst and ReadLast return a Result typed over DataRow and string. ReadSingle, ReadNext
    /// and ReadPrevious return a bare DataRow instead.
    /// </summary>
    Result<DataRow, string> ReadFirst(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems);

    public Result<DataRow, string> ReadLast(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems);

    DataRow ReadSingle(DataRow row, Model model, Company company, string[] projection, Guid temporaryId,
        List<DataItem> filterFieldItems);

    /// <summary>
    /// Projection and temporaryId are optional here, so a caller can pass only the row, model,
    /// company and filter field items.
    /// </summary>
    DataRow GetDataRowByTechId(DataRow operation, Model model, Company company, List<DataItem> filterFieldItems, string[] projection=null, Guid temporaryId=default);

    /// <summary>
    /// ReadNext and ReadPrevious take the current row along with the same sortings and filters as
    /// the other reads.
    /// </summary>
    DataRow ReadNext(DataRow row, Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems);

    DataRow ReadPrevious(DataRow row, Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems);

    /// <summary>
    /// ReadRange pages by start and count. Unlike its neighbours, it takes no temporaryId and
    /// returns a plain DataSet.
    /// </summary>
    DataSet ReadRange(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, int start, int count, List<DataItem> filterFieldItems);

    Result<DataSet, string> ReadAll(Model model, Company company, List<Sorting> sortings,
        List<string> filters, string[] projection, Guid temporaryId, List<DataItem> filterFieldItems);

    /// <summary>
    /// Join links a left and a right model through one property on each side. Each side gets its
    /// own sortings and filters, and a JoinType selects the kind of join.
    /// </summary>
    JoinedDataSet Join(DataRow leftRow, DataRow rightRow, Model left, Model right, Company company,
        Property leftProperty, Property rightProperty,
        List<Sorting> sortingsLeft, List<Sorting> sortingsRight, List<string> filtersLeft, List<string> filtersRight, JoinType joinType);

    /// <summary>
    /// Count takes no projection and no filter field items.
    /// </summary>
    int Count(Model model, Company company, List<Sorting> sortings,
        List<string> filters, Guid temporaryId);

    Result<object,string> Insert(DataRow row, Model model, Company company, Guid temporaryId);
    /// <summary>
    /// Update receives formerRow next to the new row, plus a projection.
    /// </summary>
    Result<object, string> Update(DataRow row, DataRow formerRow, Model model, Company company, string[] projection, Guid temporaryId);

    /// <summary>
    /// UpdateAll takes a single property, one value and the filters, and reports its outcome only
    /// as a bool.
    /// </summary>
    bool UpdateAll(Property property, object value, Model model, Company company, List<string> filters,
        Guid temporaryId);

    bool DeleteAll(Model model, Company company, List<Sorting> sortings,
        List<string> filters, Guid temporaryId);

    Result<object, string> Delete(DataRow row, Model model, Company company, Guid temporaryId);

    bool IsMsSql();

    /// <summary>
    /// ModifyOrInsert, unlike Insert and Update, takes no temporaryId.
    /// </summary>
    Result<object,string> ModifyOrInsert(DataRow row, Model model, Company company);

    /// <summary>
    /// BulkInsert returns nothing, so it gives callers no outcome to check.
    /// </summary>
    void BulkInsert(List<DataRow> operations, Model model, Company company);

    bool IsEmpty(Model model, Company company, List<string> filters, Guid temporaryId);
}
