/*
 * Points at a property of a model and carries filters and conditions, read from repeated Filter
 * and Condition elements in the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    [Serializable]
    public class Link
    {
        [XmlAttribute]
        public int ModelId { get; set; }

        [XmlAttribute]
        public int PropertyId { get; set; }

        [XmlElement(ElementName = "Filter")]
        public List<Filter> Filters { get; set; }
        
        [XmlElement(ElementName = "Condition")]
        public List<Condition> Conditions { get; set; }
    }
}
