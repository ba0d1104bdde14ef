using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Item container for attribute-based grouping
    /// </summary>
    public class ConstraintCollection
    {
        /// <summary>
        /// Gets or sets the order bys.
        /// </summary>
        /// <value>The order bys.</value>
        [XmlElement(ElementName = "OrderBy")]
        public List<OrderBy> OrderBys { get; set; }
        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        /// <value>The filters.</value>
        [XmlElement(ElementName = "Filter")]
        public List<Filter> Filters { get; set; }
    }
}
