using System;

namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// 
/// </summary>
public class ViewProperties
{
    /// <summary>
    /// 
    /// </summary>
    public Guid ViewSessionId { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public bool IsInsertable { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public bool IsDeletable { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public bool IsUnlockable { get; set; } = true;

    /// <summary>
    /// 
    /// </summary>
    public bool IsSwitchingAllowed { get; set; } = true;

    /// <summary>
    /// Overrideable model- or view title
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Overrideable tab title
    /// </summary>
    public string TabTitle { get; set; }

    /// <summary>
    /// Visibible states for tile elements, this will restore the last changed state
    /// </summary>
    public NamedBoolCache Visible { get; set; } = new NamedBoolCache(true);

    /// <summary>
    /// Enable states for tile elements, this will restore the last changed state
    /// </summary>
    public NamedBoolCache Enabled { get; set; } = new NamedBoolCache(true);

    /// <summary>
    /// Editable states for tile elements, this will restore the last changed state
    /// </summary>
    public NamedBoolCache Editable { get; set; } = new NamedBoolCache(true);

    /// <summary>
    /// Titles for tile elements, this will restore the last changed state
    /// </summary>
    public TitleCache FieldNames { get; set; } = new TitleCache();
}
