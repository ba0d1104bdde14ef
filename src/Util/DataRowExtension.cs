/*
 * Reads typed values from a DataRow by property id, and copies a row.
 */
using System.Data;

namespace Cysaria.Tasman.Api.Util;

public static class DataRowExtension {
    /// <summary>
    /// Returns null when Items is null or no item has the id; the typed getters below all build on
    /// this.
    /// </summary>
    public static object GetValue(this DataModel.DataRow row, int propertyId) {
        var item = row.Items?.Find(x => x.Id == propertyId);
        if (item == null) return null;
        return item.Value;
    }

    public static string GetValueString(this DataModel.DataRow row, int propertyId) {
        var val = GetValue(row, propertyId);
        return val?.ToString();
    }

    /// <summary>
    /// Missing or unparsable values give false, 0 or Guid.Empty instead of throwing, so a stored
    /// default cannot be told apart from an absent one.
    /// </summary>
    public static bool GetValueBoolean(this DataModel.DataRow row, int propertyId) {
        var val = GetValue(row, propertyId);
        bool.TryParse(val?.ToString(), out bool result);
        return result;

    }

    public static long GetValueLong(this DataModel.DataRow row, int propertyId) {
        var val = GetValue(row, propertyId);
        long.TryParse(val?.ToString(), out long result);
        return result;

    }

    public static System.Guid GetValueGuid(this DataModel.DataRow row, int propertyId) {
        var val = GetValue(row, propertyId);
        if(System.Guid.TryParse(val?.ToString(), out System.Guid result)) return result;
        else return System.Guid.Empty;
    }

    /// <summary>
    /// Copies each item's id and value into a new row.
    /// </summary>
    public static DataModel.DataRow Clone(this DataModel.DataRow row) {
        var dataRow = new DataModel.DataRow();

        foreach (var item in row) {
            dataRow.Add(item.Id, item.Value);
        }
        return dataRow;
    }
}
