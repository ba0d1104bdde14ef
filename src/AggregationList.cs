using System;
using System.Xml;
using System.Xml.Serialization;
using Cysaria.ReportEngine;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Core.Authentication;

/// <summary>
/// Serialized as XML: Name and Id become attributes on the element, and Type is written as a child
/// element named "Object".
/// </summary>
public class AggregationList {
    
    [XmlElement( ElementName="Object")]
    public AggregationObject Type { get; set; }
    
    [XmlAttribute]
    public string Name { get; set; }
    
    /// <summary>
    ///     Id indicates the idnr of the model or property (depends on type of object)
    ///     This will bind the object type with the menu part where this aggregation should be applied on
    /// </summary>
    [XmlAttribute]
    public int Id { get; set; }
}
