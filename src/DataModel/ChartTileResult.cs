using Cysaria.Tasman.Api.Controllers;
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <seealso cref="Cysaria.Tasman.Api.DataModel.ITileResult" />
    public class ChartTileResult : ITileResult
    {
        /// <summary>
        /// Stays 0 until SetModel is called, so GetDataSet called earlier reports model Id 0.
        /// </summary>
        private int modelId;

        /// <summary>
        /// Gets the data rows.
        /// </summary>
        /// <value>
        /// The data rows.
        /// </value>
        public List<DataRow> DataRows { get; } = new List<DataRow>();
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ChartType? Type { get; set; }

        /// <summary>
        /// Gets the data set.
        /// </summary>
        public DataSet GetDataSet()
        {
            // Rows is the same list instance as DataRows, not a copy. Rows added later with Add
            // also appear in a data set returned earlier.
            return new TileDataSet
            {
                Rows = this.DataRows,
                ModelId = this.modelId,
                Type = this.Type
            };
        }

        /// <summary>
        /// Adds the current row of the specified controller.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public void Add(ModelController controller)
        {
            // Reads the controller's current row at call time. Callers move the controller and
            // call Add once per row.
            this.DataRows.Add(controller.Row.ToDataRow());
        }

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="model">The model.</param>
        public void SetModel(Model model)
        {
            this.modelId = model.Id;
        }
    }
}
