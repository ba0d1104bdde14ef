using System;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Must be part of Transfer package as it is data not present in model's view entity.
    /// </summary>
    public class ViewResult
    {
        /// <summary>
        /// The identifier of the (applicable) session.
        /// </summary>
        public Guid ViewSessionId { get; set; }

        /// <summary>
        /// The View to be opened as product of the action. A viewSessionId, Row, and MainModel property should accompany all the successful View type results of a call.
        /// </summary>
        public View View { get; set; }

        /// <summary>
        /// The model of the View, appendable only for "dynamic" views (but not necessarily dynamically created views, as they can be pre-defined and reused).
        /// </summary>
        public Model Model { get; set; }

        /// <summary>
        /// The DataRow to be displayed in the DetailsMenu.
        /// </summary>
        public DataRow Row { get; set; }
    }
}
