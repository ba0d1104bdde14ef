using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Cysaria.Tasman.Api.Controllers.Rest;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A view class.
/// </summary>
[Serializable]
[XmlInclude(typeof(DetailView))]
[XmlInclude(typeof(TableView))]
[XmlInclude(typeof(MultiView))]
[XmlRoot("View")]
public class View : IVersionable, ILocalizable, INamable, IIdentifiable
{
    /// <summary>
    /// Gets or sets a flag indicating if the record key should be generated automatically by the backend server.
    /// A generated key is always an integer number.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool AutoGenerateKey { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether the view uses temporary data.
    /// When the view is opened new data is created and stored in temporary storage in the backend.
    /// When the view is saved temporary data is copied into the final (payroll) data.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool UsesTemporaryData { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating if the modification of the view is blocked for another (conflicting) user.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool IsLockable { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether the view is editable.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(true)]
    public bool IsEditable { get; set; } = true;
    /// <summary>
    /// Gets or sets the value indicating whether the view is insertable.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(true)]
    public bool IsInsertable { get; set; } = true;
    /// <summary>
    /// Gets or sets the value indicating whether the view is deletable.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(true)]
    public bool IsDeletable { get; set; } = true;
    /// <summary>
    /// Gets or sets a flag indicating whether the view allows switching to another view.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(true)]
    public bool IsSwitchingAllowed { get; set; } = true;
    /// <summary>
    /// Gets or sets the title that is displayed in the view.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("")]
    public string Title { get; set; } = string.Empty;
    /// <summary>
    /// Gets or sets the tab title that is displayed in the tab.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("")]
    public string TabTitle { get; set; } = string.Empty;
    /// <summary>
    /// Gets or sets the version of the view.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("1.0.0")]
    public string Version { get; set; } = "1.0.0";
    /// <summary>
    /// Gets or sets the last time when a change was made to the view.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("Never")]
    public string LastEdited { get; set; } = "Never";
    /// <summary>
    /// Gets or sets the vector of menus.
    /// </summary>
    [XmlElement(ElementName = "Menu")]
    public List<ViewMenu>? Menus { get; set; }
    /// <summary>
    /// Gets or sets the model ID for REST API calls.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(0)]
    public int ModelId { get; set; }
    /// <summary>
    /// Gets or sets the access privileges for REST API calls.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue("")]
    public string RestAccess { get; set; } = string.Empty;
    /// <summary>
    /// Gets or sets the version of the view for REST API calls.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(1)]
    public int RestVersion { get; set; } = 1;
    /// <summary>
    /// Gets or sets the security level for REST API calls.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(SecurityLevel.Token)]
    public SecurityLevel RestSecurityLevel { get; set; }
    /// <summary>
    /// The ID of the view.
    /// </summary>
    [XmlAttribute]
    public int Id { get; set; }
    /// <summary>
    /// The name of the view.
    /// </summary>
    [XmlAttribute]
    public string? Name { get; set; }
    /// <summary>
    /// The name key to find the localized text in the client language.
    /// </summary>
    [XmlAttribute]
    public string? Localization { get; set; }
}
