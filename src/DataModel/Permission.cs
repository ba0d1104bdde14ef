/*
 * A permission entry for XML. The Value attribute maps to Raw, both admin flags default to off,
 * and Rollout defaults to on.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class Permission
{
    [XmlAttribute("Value")] public string Raw { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsAdmin { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsCustomerAdmin { get; set; }

    /// <summary>
    /// Because the default is true, XmlSerializer writes this attribute only when it is false.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(true)]
    public bool Rollout { get; set; } = true;
}
