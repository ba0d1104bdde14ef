/*
 * Extends View with a table view id and a detail view id, both XML attributes that are omitted
 * when they are 0.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

[Serializable]
public class MultiView : View
{
    [XmlAttribute]
    [DefaultValue(0)]
    public int TableViewId { get; set; }

    [XmlAttribute]
    [DefaultValue(0)]
    public int DetailViewId { get; set; }
}
