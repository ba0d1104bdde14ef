using System.Collections.Generic;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Links source rows to target rows.
    /// </summary>
    public class LinkSet
    {
        #region Constructors
        /// <summary>
        /// Parameterless constructor keeps Rows as an empty list, never null.
        /// </summary>
        public LinkSet()
        {

        }

        /// <summary>
        /// Rows shares the list object of the given DataSet rather than copying it, so later
        /// changes to either are seen by both. A null set throws here.
        /// </summary>
        public LinkSet(DataSet set, int targetPropertyId, Model model)
        {
            Rows = set.Rows;
            Model = model;
            TargetPropertyId = targetPropertyId;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The model of the rows.
        /// </summary>
        public Model Model { get; set; }

        /// <summary>
        /// The target property id the rows are linked to (this will often be the null parent property).
        /// </summary>
        public int TargetPropertyId { get; set; }

        /// <summary>
        /// An array of source row data.
        /// </summary>
        public List<DataRow> Rows { get; set; } = new List<DataRow>();
        #endregion
    }
}
