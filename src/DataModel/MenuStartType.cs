namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum MenuStartType
{
    /// <summary>
    /// 
    /// </summary>
    View,

    /// <summary>
    /// 
    /// </summary>
    Assistant
}
