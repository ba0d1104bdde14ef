using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// XmlSerializer omits an attribute whose value equals its DefaultValue, and on reading it
    /// leaves the initializer value in place. The true initializers must therefore match
    /// DefaultValue(true), or omitted values read back wrong. Alignment and FontStyle have no
    /// initializer, so an omitted value reads back as the enum's zero value. AddCommand is
    /// XmlIgnore and exists only at runtime.
    /// </summary>
    [System.Serializable]
    public class Column
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [XmlAttribute]
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets the property identifier.
        /// </summary>
        /// <value>The property identifier.</value>
        [XmlAttribute]
        public int PropertyId { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Column"/> is editable.
        /// </summary>
        /// <value><c>true</c> if editable; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsEditable { get; set; } = true;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Column"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        /// <value>The date format.</value>
        [XmlAttribute]
        public string DateFormat { get; set; }
        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        /// <value>The time format.</value>
        [XmlAttribute]
        public string TimeFormat { get; set; }
        /// <summary>
        /// Gets or sets the alignment.
        /// </summary>
        /// <value>The alignment.</value>
        [XmlAttribute]
        [DefaultValue(Alignment.Left)]
        public Alignment Alignment { get; set; }
        /// <summary>
        /// Gets or sets the style of the font.
        /// </summary>
        /// <value>The style of the font.</value>
        [XmlAttribute]
        [DefaultValue(FontStyle.Normal)]
        public FontStyle FontStyle { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show default value].
        /// </summary>
        /// <value><c>true</c> if [show default value]; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool ShowDefaultValue { get; set; } = true;
        /// <summary>
        /// Gets the displayed columns.
        /// </summary>
        /// <value>The displayed columns.</value>
        [XmlElement(ElementName = "DisplayedColumn")]
        public List<RelationDisplayColumn> DisplayedColumns { get; set; }
        /// <summary>
        /// Gets or sets the add command.
        /// </summary>
        /// <value>The add command.</value>
        [XmlIgnore]
        public System.Windows.Input.ICommand AddCommand { get; set; }
    }
}
