using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Subclass of <see cref="Tile"/>, presents a <see cref="Tile.Model"/> as <see cref="ChartType">diagram</see>. It displays <see cref="Property">properties</see> on
    /// the <see cref="XAxisId">x-axis</see>, <see cref="YAxisId">y-axis</see> and <see cref="ZAxisId">z-axis</see>. The contained <see cref="Tile.Model">model's</see> data can be found in the <see cref="Model.Rows">entries of the corresponding model</see>. It shows an error if
    /// <see cref="Model.AggregationProperties">columns</see> are not found.
    /// The given <see cref="Model.Filters">filters</see> and <see cref="Model.OrderBys">orderBys</see> are taken into account before presenting.
    /// </summary>
    public class ChartTile : Tile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartTile"/> class.
        /// </summary>
        public ChartTile()
        {
            // Type string matching the class name. The axis Ids refer to Property.Id values of the
            // tile's model. They are virtual, so a subclass can override them and XmlSerializer
            // still writes them as attributes.
            this.TileType = "ChartTile";
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [XmlAttribute]
        public virtual ChartType Type { get; set; }
        /// <summary>
        /// Gets or sets the x axis's <see cref="Property.Id">property identifier</see>
        /// </summary>
        /// <value>The x axis identifier.</value>
        [XmlAttribute]
        public virtual int XAxisId { get; set; }
        /// <summary>
        /// Gets or sets the y axis's <see cref="Property.Id">property identifier</see>
        /// </summary>
        /// <value>The y axis identifier.</value>
        [XmlAttribute]
        public virtual int YAxisId { get; set; }
        /// <summary>
        /// Gets or sets the z axis's <see cref="Property.Id">property identifier</see>
        /// </summary>
        /// <value>The z axis identifier.</value>
        [XmlAttribute]
        public virtual int ZAxisId { get; set; }
    }
}
