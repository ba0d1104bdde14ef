/*
 * Describes a resource by name, file name, type and integer version, all stored as XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class ResourceFile
{
    [XmlAttribute] public string Name { get; set; }
    [XmlAttribute] public string FileName { get; set; }

    [XmlAttribute] public ResourceType Type { get; set; }

    [XmlAttribute] public int Version { get; set; }
}
