/*
 * Describes a plugin: its Guid, display name, assembly, version and permission list, plus a
 * reserved id range that defaults to 50000 through 60000.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

public class Plugin
{
    /// <summary>
    /// Neither range bound has a DefaultValue, so both bounds are always written to XML.
    /// </summary>
    [XmlAttribute]
    public int IdRangeStart { get; set; } = 50000;

    [XmlAttribute]
    public int IdRangeEnd { get; set; } = 60000;

    [XmlAttribute] public Guid Id { get; set; } 

    [XmlAttribute] public string DisplayName { get; set; }

    [XmlAttribute] public string Assembly { get; set; }

    public AppVersion Version { get; set; }

    [XmlElement(ElementName = "Permission")]
    public List<Permission> Permissions { get; set; } = new();
}
