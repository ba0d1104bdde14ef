/*
 * Describes a data model for XML: its id, name and flags are attributes, and Property and
 * PrimaryKey entries are child elements. The constructors let callers build a model in code, and
 * the parameterless one is the form XmlSerializer needs. Properties and PrimaryKeys have no
 * initialiser, so they stay null unless a constructor or deserialization sets them. ToString
 * returns the id and the name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class Model : IVersionable, ILocalizable, INamable, IIdentifiable
{
    [XmlAttribute]
    [DefaultValue("1.0.0")]
    public string Version { get; set; } = "1.0.0";

    /// <summary>
    /// LastEdited is a plain string, "Never" until it is set, and is not parsed as a date.
    /// </summary>
    [XmlAttribute]
    [DefaultValue("Never")]
    public string LastEdited { get; set; } = "Never";

    public const string TagModelId = "model.id";

    public const string TagModelName = "model.name";

    public Model()
    {
    }

    /// <summary>
    /// Leaves IsCompanyInstance false. The lists are stored by reference, so later changes the
    /// caller makes to them show up in the model.
    /// </summary>
    public Model(int id, string name, List<Property> properties, List<PrimaryKey> primaryKeys)
    {
        Id = id;
        Name = name;
        Properties = properties;
        PrimaryKeys = primaryKeys;
    }

    /// <summary>
    /// Chains to the empty constructor, which adds nothing beyond the property initialisers that
    /// run anyway.
    /// </summary>
    public Model(int id, string name, bool isCompanyInstance, List<Property> properties,
        List<PrimaryKey> primaryKeys) : this()
    {
        Id = id;
        Name = name;
        IsCompanyInstance = isCompanyInstance;
        Properties = properties;
        PrimaryKeys = primaryKeys;
    }

    [XmlAttribute] public int Id { get; set; }

    [XmlAttribute] public string Name { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsCompanyInstance { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsOnlyTemporary { get; set; }

    [XmlAttribute] public string Localization { get; set; }

    [XmlElement(ElementName = "Property")] public List<Property> Properties { get; set; }

    [XmlElement(ElementName = "PrimaryKey")]
    public List<PrimaryKey> PrimaryKeys { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsAlwaysWritable { get; set; }

    /// <summary>
    /// Example: Id 7 with Name "Order" gives "7 Order", and a null Name gives "7 ".
    /// </summary>
    public override string ToString()
    {
        return $"{Id} {Name}";
    }
}
