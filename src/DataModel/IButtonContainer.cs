using System.Collections.Generic;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public interface IButtonContainer
{
    /// <summary>
    /// 
    /// </summary>
    List<RibbonButton> Buttons { get; set; }
}
