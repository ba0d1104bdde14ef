/*
 * Converts between the model's DataRow and a flat REST form made of id, name and value items.
 * Project copies a row's items out, optionally filtered by a projection list, and names each one
 * from the model. Deproject goes the other way, writing item values by id into either a fresh
 * default row of the model or an existing row. Matching is by id in both directions; item names
 * are only used in error messages on the way back in.
 */
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Util;
using System;
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class RestDataRow
{
    /// <summary>
    /// 
    /// </summary>
    public List<RestDataItem> Items { get; set; } = new List<RestDataItem>();

    /// <summary>
    /// 
    /// </summary>
    /// <param name="model"></param>
    public DataRow Deproject(Model model)
    {
        // Properties not listed in Items keep the values this default row starts with; only the
        // ids present in Items are overwritten.
        var row = DataUtil.CreateDefaultRow(model);
        foreach(RestDataItem item in Items)
        {
            var dataItem = row.Items.Find(x => x.Id == item.Id);
            // An id the model lacks stops the whole conversion, and the partly filled local row is
            // discarded with the throw.
            if(dataItem == null)
            {
                throw new ArgumentOutOfRangeException($"The property {item.Id} ({item.Name}) is not part of the model.");
            }
            dataItem.Value = item.Value;
        }
        return row;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="controller"></param>
    public DataRow Deproject(ModelController controller)
    {
        // Only the controller's model is used, so the result starts from defaults and not from the
        // controller's current row.
        return Deproject(controller.Model);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="row"></param>
    public DataRow Deproject(DataRow row)
    {
        foreach(RestDataItem item in Items)
        {
            var dataItem = row.Items.Find(x => x.Id == item.Id);
            // This overload writes into the caller's row, so a throw here leaves the items before
            // the unknown id already changed.
            if(dataItem == null)
            {
                throw new ArgumentOutOfRangeException($"The property {item.Id} ({item.Name}) is not part of the model.");
            }
            dataItem.Value = item.Value;
        }
        return row;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="row"></param>
    /// <param name="model"></param>
    /// <param name="projection"></param>
    public static RestDataRow Project(DataRow row, Model model, List<PropertyProjection> projection = null)
    {
        var restRow = new RestDataRow();
        foreach(var item in row.Items)
        {
            // Filtering keeps row order, not projection order: row ids 1, 2, 3 with projection [3,
            // 1] yield items 1 then 3.
            if(projection != null && !projection.Exists(x => x.Id == item.Id))
            {
                continue;
            }
            restRow.Items.Add(
                new RestDataItem
                {
                    Id = item.Id,
                    Value = item.Value,
                    Name = ModelUtil.GetPropertyName(model, item.Id)
                });
        }
        return restRow;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="controller"></param>
    public static RestDataRow Parse(ModelController controller)
    {
        // No projection is passed, so every item of the controller's current row is included.
        return Project(controller.Row.ToDataRow(), controller.Model);
    }
}
