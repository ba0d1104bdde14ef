namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum ViewType
{
    /// <summary>
    /// Data list view
    /// </summary>
    Table,

    /// <summary>
    /// Single data object detail view
    /// </summary>
    Detail,

    /// <summary>
    /// Assistant view
    /// </summary>
    Assistant
}
