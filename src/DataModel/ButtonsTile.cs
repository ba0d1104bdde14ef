using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Subclass of <see cref="Tile"/>. Shows a vertically ordered list of <see cref="RibbonButton"/>. When a button is pressed its <see cref="RibbonButton.ActionId"/> is checked whether the <see cref="Action.IsExecutable"/> and if not, then it executes the corresponding <see cref="ViewButton"/> of the <see cref="RibbonButton">buttons</see>
    /// <see cref="IButtonContainer.Buttons"/> list.
    /// </summary>
    public class ButtonsTile : Tile, IButtonContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonsTile"/> class.
        /// </summary>
        public ButtonsTile()
        {
            // Each tile subclass sets its own type string in the constructor. The value equals the
            // class name, as in ChartTile.
            this.TileType = "ButtonsTile";
        }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        /// <value>The buttons.</value>
        [XmlElement(ElementName = "Button")]
        public List<RibbonButton> Buttons { get; set; }
    }
}
