namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum TableFilterOrigin
{
    /// <summary>
    /// 
    /// </summary>
    Software,

    /// <summary>
    /// 
    /// </summary>
    User
}
