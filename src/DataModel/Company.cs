/*
 * A company with a numeric id and a name, both serialized as XML attributes.
 */
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[System.Serializable]
public class Company
{
    [XmlAttribute]
    public int Id { get; set; }

    [XmlAttribute]
    public string Name { get; set; }
}
