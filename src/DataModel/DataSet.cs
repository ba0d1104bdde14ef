/*
 * A serializable set of data rows tagged with model and company ids. Rows starts as an empty list
 * and is written as Row elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
///     Represents a pack of data.
/// </summary>
[Serializable]
[PublicAPI]
public class DataSet
{
    [XmlAttribute]
    public int ModelId { get; set; }

    [XmlAttribute]
    public int CompanyId { get; set; }

    [XmlElement(ElementName = "Row")]
    public List<DataRow> Rows { get; set; } = new();
}
}
