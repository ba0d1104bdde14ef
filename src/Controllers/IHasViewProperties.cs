namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// 
/// </summary>
public interface IHasViewProperties
{
    /// <summary>
    /// 
    /// </summary>
    ViewProperties ViewProperties { get; set; }
}
