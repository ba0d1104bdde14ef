/*
 * A serializable bundle of companies and data sets, with an id and a flag for company base data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
///     Represents a set of default data for companies.
/// </summary>
[Serializable]
public class DefaultDataSet : IIdentifiable
{
    [XmlAttribute]
    public int Id { get; set; }

    [XmlAttribute]
    public bool IsCompanyBaseData { get; set; }

    /// <summary>
    /// Companies and DataSets have no initial value, so both are null on a newly constructed object
    /// until they are assigned.
    /// </summary>
    [XmlElement(ElementName = "Company")]
    public List<Company> Companies { get; set; }

    [XmlElement(ElementName = "DataSet")]
    public List<DataSet> DataSets { get; set; }
}
}
