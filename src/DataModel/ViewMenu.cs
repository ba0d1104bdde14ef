using System.ComponentModel;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Object that represents a menu, e.g. a ribbon tab.
    /// </summary>
    [Serializable]
    public class ViewMenu
    {
        /// <summary>
        /// Gets or sets the name of this ribbon tab.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The prefix that is used to render the name of this menu.
        /// </summary>
        [XmlAttribute]
        public string Localization { get; set; }

        /// <summary>
        /// Gets or sets whether this ribbon tab shall be visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Gets or sets the <see cref="List{T}"/> for <see cref="RibbonButton"/>s in this <see cref="ViewMenu"/>.
        /// </summary>
        /// <value>The buttons to be displayed in this <see cref="ViewMenu"/>.</value>
        [XmlElement(ElementName = "Button")]
        public List<RibbonButton> Buttons { get; set; }
    }
}
