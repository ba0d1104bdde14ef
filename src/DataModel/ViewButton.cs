using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Represents a button that can either show a view or do a full postback.
    /// </summary>
    [Serializable]
    public class ViewButton : Control, IButton
    {
        /// <summary>
        /// Gets or sets which action to trigger on button press.
        /// </summary>
        /// <value>The action.</value>
        [XmlAttribute]
        [DefaultValue(ButtonAction.OpenView)]
        public ButtonAction Action { get; set; }

        /// <summary>
        /// Gets or sets whether a transaction is to be opened when this view is opened.<br/>
        /// A typical use for this would be if the programmer wants to undo all changes in case the user closes the view without explicitly saving.
        /// </summary>
        /// <value><c>true</c> if there shall be no transaction; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool NoTransaction { get; set; }

        /// <summary>
        /// Gets or sets the ID of the view to be opened.
        /// </summary>
        /// <value>The ID of the view.</value>
        [XmlAttribute]
        [DefaultValue(0)]
        public int ViewId { get; set; }

        /// <summary>
        /// The ID of the model property that contains a Hyperlink to this view
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public int HyperlinkPropertyId { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>Any text as string. May not be <c>null</c>.</value>
        [XmlAttribute]
        [DefaultValue("")]
        public string Text { get; set; } = String.Empty;

        /// <summary>
        /// Gets or sets the text that will be displayed as tool tip when the mouse hovers over this button.
        /// </summary>
        [XmlElement(ElementName = "LocalizedToolTip")]
        public HelpText ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the constraints defined by the user.
        /// </summary>
        public ConstraintCollection UserConstraints { get; set; }

        /// <summary>
        /// Gets or sets the constraints defined in code.
        /// </summary>
        public ConstraintCollection CodeConstraints { get; set; }

        /// <summary>
        /// Gets or sets the dialog link.
        /// </summary>
        /// <value>The name of the file with '.dialog' suffix. May not be <c>null</c>.</value>
        [XmlAttribute]
        [DefaultValue("")]
        public string Dialog { get; set; } = String.Empty;

        /// <summary>
        /// Gets or sets the key to the dialog or view to be shown in the templates Views.xml file.
        /// </summary>
        /// <value>Any key. May not be <c>null</c>.</value>
        [XmlAttribute]
        [DefaultValue("")]
        public string Key { get; set; } = String.Empty;
    }

}
