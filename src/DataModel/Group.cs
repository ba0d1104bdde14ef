using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
/// Represents a group of users.
/// </summary>
[XmlRoot("Group")]
public class Group : IIdentifiable
{
    /// <summary>
    /// Represents the group identifier
    /// </summary>
    [XmlAttribute]
    public int Id { get; set; }

    /// <summary>
    ///  Represents the group name
    /// </summary>
    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    ///  Represents the group name of active directory
    /// </summary>
    [XmlAttribute]
    public string ActiveDirectoryName { get; set; }

    /// <summary>
    /// Represents all actions this group is permitted to
    /// execute.
    /// </summary>
    [XmlElement("Permission")]
    public HashSet<string> Permissions { get; set; }
}
}
