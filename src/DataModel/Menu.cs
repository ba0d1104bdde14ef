/*
 * Holds top-level menu items, each serialized as a repeated Menu element in XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    [Serializable]
    public class Menu
    {
        [XmlElement(ElementName = "Menu")]
        public List<MenuItem> Menus { get; set; } = new List<MenuItem>();
    }
}
