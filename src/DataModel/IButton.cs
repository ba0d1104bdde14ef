using Cysaria.Tasman.Api.Controllers;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public interface IButton
{
    /// <summary>
    /// 
    /// </summary>
    ButtonAction Action { get; set; }

    /// <summary>
    /// 
    /// </summary>
    int Id { get; set; }

    /// <summary>
    /// 
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// 
    /// </summary>
    int ViewId { get; set; }

    /// <summary>
    /// 
    /// </summary>
    int HyperlinkPropertyId { get; set; }

    /// <summary>
    /// 
    /// </summary>
    ConstraintCollection UserConstraints { get; set; }

    /// <summary>
    /// 
    /// </summary>
    ConstraintCollection CodeConstraints { get; set; }

    /// <summary>
    /// If checked, the controller will not be executed in a transaction
    /// </summary>
    bool NoTransaction { get; set; }
}
