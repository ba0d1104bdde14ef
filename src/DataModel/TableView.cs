using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// A TableView class.
/// </summary>
[Serializable]
public class TableView : View
{
    /// <summary>
    /// Gets or sets the ID of the detail view where a detail view of a table row can be displayed.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(0)]
    public int DetailViewId { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether new records are inserted at the top of the table.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool InsertAtTop { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether a new record is added as a separate record
    /// in the table instead of displaying the new data only in the detail view.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(false)]
    public bool AddInTable { get; set; }
    /// <summary>
    /// Gets or sets a flag indicating whether the table allows multiple selections.
    /// </summary>
    [XmlAttribute]
    [System.ComponentModel.DefaultValue(true)]
    public bool AllowMultiSelection { get; set; } = true;
    /// <summary>
    /// Gets or sets the vector of table columns.
    /// </summary>
    [XmlElement(ElementName = "Column")]
    public List<Column>? Columns { get; set; }
    /// <summary>
    /// Gets or sets the vector of table filters.
    /// </summary>
    [XmlElement(ElementName = "TableFilter")]
    public List<TableFilter>? TableFilters { get; set; }
}
