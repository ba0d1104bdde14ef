using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
///     Represents a single value of a property in a data row.
/// </summary>
[Serializable]
public class DataItem
{
    public DataItem()
    {
    }

    public DataItem(int id, object value)
    {
        Id = id;
        Value = value;
    }

    [XmlAttribute]
    public int Id { get; set; }

    [XmlElement]
    public object Value { get; set; }

    public override string ToString()
    {
        // A null value is shown as the text "null", so logging never throws.
        return $"{Id}: {Value ?? "null"}";
    }
}
}
