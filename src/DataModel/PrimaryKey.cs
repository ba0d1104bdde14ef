/*
 * Refers to a key by a single Id attribute. The parameterless constructor serves XmlSerializer,
 * and the other one sets Id.
 */
using System;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class PrimaryKey
{
    public PrimaryKey()
    {
    }

    public PrimaryKey(int id)
    {
        Id = id;
    }

    [XmlAttribute] public int Id { get; set; }
}
