/*
 * Describes one field of a model for XML: its id, name, data type, class and length, together with
 * validation limits, decimal places, options, links and aggregations. Most defaults are set both
 * by an initialiser and by a DefaultValue attribute, so a new property holds the same value that
 * an omitted attribute stands for. Links and Aggregations have no initialiser and stay null unless
 * they are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class Property
{
    [XmlAttribute]
    [DefaultValue("")]
    public string Options { get; set; } = "";

    [XmlAttribute]
    [DefaultValue("")]
    public string OptionLocalization { get; set; } = "";

    /// <summary>
    /// Minimum and Maximum are decimals, but they default to the int range, -2147483648 through
    /// 2147483647, not to the decimal range.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(int.MinValue)]
    public decimal Minimum { get; set; } = int.MinValue;

    [XmlAttribute]
    [DefaultValue(int.MaxValue)]
    public decimal Maximum { get; set; } = int.MaxValue;

    [XmlAttribute]
    [DefaultValue(true)]
    public bool CanBeEmpty { get; set; } = true;

    /// <summary>
    /// By default a value is shown with 2 to 5 decimal places.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(2)]
    public int MinimumDecimalPlaces { get; set; } = 2;

    [XmlAttribute]
    [DefaultValue(5)]
    public int MaximumDecimalPlaces { get; set; } = 5;

    [XmlAttribute]
    [DefaultValue("")]
    public string DefaultRedaction { get; set; } = "";

    public Property()
    {
    }

    /// <summary>
    /// Class defaults to PropertyClass.Data, and Length stays 0.
    /// </summary>
    public Property(int id, string name, DataType type, PropertyClass @class = PropertyClass.Data)
    {
        Id = id;
        Name = name;
        Type = type;
        Class = @class;
    }

    /// <summary>
    /// Same as the constructor above but also sets Length. Calling this() only runs the
    /// initialisers that would run anyway.
    /// </summary>
    public Property(int id, string name, DataType type, PropertyClass @class, int length) : this()
    {
        Id = id;
        Name = name;
        Type = type;
        Class = @class;
        Length = length;
    }

    [XmlAttribute] public int Id { get; set; }
    [XmlAttribute] public DataType Type { get; set; }

    [XmlAttribute] public string Name { get; set; }

    [XmlAttribute]
    [DefaultValue(PropertyClass.Data)]
    public PropertyClass Class { get; set; }

    [XmlAttribute]
    [DefaultValue(0)]
    public int Length { get; set; }

    [XmlAttribute] public string Localization { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool IsSearchable { get; set; }

    /// <summary>
    /// Null by default, so the attribute is omitted unless an initial value is set.
    /// </summary>
    [XmlAttribute]
    [DefaultValue(null)]
    public string InitValue { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool DateFormula { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool ClosingDates { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool AutoIncrement { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool ValidateLink { get; set; }

    [XmlAttribute]
    [DefaultValue(false)]
    public bool PersonalInformation { get; set; }

    [XmlElement(ElementName = "Link")] public List<Link> Links { get; set; }

    [XmlElement(ElementName = "Aggregation")]
    public List<Aggregation> Aggregations { get; set; }

    /// <summary>
    /// Example: Id 3 with Name "Price" gives "3 Price".
    /// </summary>
    public override string ToString()
    {
        return $"{Id} {Name}";
    }
}
