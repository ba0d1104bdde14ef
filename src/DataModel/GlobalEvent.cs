/*
 * Carries one model change: the row, its model, a reference row, the modified property id and
 * origin flags.
 */
using JetBrains.Annotations;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
/// Represents an internal model changed event.
/// </summary>
public class GlobalEvent
{
    public DataRow Row { get; set; }
    public Model Model { get; set; }
    public DataRow Reference { get; set; }

    public int ModifiedPropertyId { get; set; }
    public bool IsTemporary { get; set; }
    public string CompanyName { get; set; }

    public bool IsUserAction { get; set; } = true;

    /// <summary>
    /// Reads Model.Name and Row.Items, so both must be set before this is called. IsUserAction
    /// defaults to true.
    /// </summary>
    public override string ToString()
    {
        return $"{Model.Name}:{Row.Items.Count} - {(IsUserAction ? "by user" : "by code")} - {(IsTemporary ? "temporary" : "persistent")}";
    }
}
}
