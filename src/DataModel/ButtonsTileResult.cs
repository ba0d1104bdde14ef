/*
 * Tile result with no state whose data set always holds exactly one empty row.
 */
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <seealso cref="Cysaria.Tasman.Api.DataModel.ITileResult" />
    public class ButtonsTileResult : ITileResult
    {
        /// <summary>
        /// Gets the data set.
        /// </summary>
        public DataSet GetDataSet()
        {
            // A new set and list are built on each call, so no two callers share rows.
            return new DataSet
            {
                Rows = new List<DataRow> { new DataRow() }
            };
        }
    }
}
