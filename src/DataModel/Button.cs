using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Defines a button for a running command. Buttons can be defined
    /// as part of a <see cref="ViewController"/>, SubDivision of a view,
    /// or ViewPart.
    /// </summary>
    [Serializable]
    public class Button
    {
        /// <summary>
        /// The action to perform when the button is clicked.
        /// </summary>
        [XmlAttribute]
        public ButtonAction Action { get; set; }

        /// <summary>
        /// When set to True, the click action does not require a transaction.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool NoTransaction { get; set; }

        /// <summary>
        /// The ViewPart of another view part.
        /// </summary>
        [XmlAttribute]
        public int Id { get; set; }

        /// <summary>
        /// The name of the button. Used for keeping track of localization, and the
        /// name of the command run when the button is clicked.
        /// </summary>
        [XmlAttribute] public string Name { get; set; }

        /// <summary>
        /// Localization tag for the button. The Localization tag identifies the command used to
        /// localize the text. Some Localization tags are dynamic and are a direct reference to
        /// model property names, for example when a menu is dynamically built from a similar
        /// object types.
        /// </summary>
        [XmlAttribute] public string Localization { get; set; }

        /// <summary>
        /// Localization text when the mouse hovers over the button.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string LocalizedToolTip { get; set; } = string.Empty;

        /// <summary>
        /// The dialog to display when the button is pressed. 
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string Dialog { get; set; } = string.Empty;

        /// <summary>
        /// The ViewId to use when the button is pressed.
        /// </summary>
        [XmlAttribute] public int ViewId { get; set; }

        /// <summary>
        /// The key over override a shortcut key for the button. 
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string Key { get; set; } = string.Empty;

        /// <summary>
        /// The image associated with the button.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// Set to True to display the button, false to hide it.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;
        
        /// <summary>
        /// Restrict what rights the user must have to click the button. 
        /// </summary>
        public ConstraintCollection UserConstraints { get; set; }

        /// <summary>
        /// Restrict what rights the code must have to click the button. 
        /// </summary>
        public ConstraintCollection CodeConstraints { get; set; }
    }
}
