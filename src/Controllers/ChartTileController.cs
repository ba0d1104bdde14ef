using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Base for a chart tile; OnAction takes no argument, so it cannot tell which part was pressed.
    /// </summary>
    public abstract class ChartTileController : TileController
    {
        /// <summary>
        /// Called when the user pressed something
        /// </summary>
        public abstract void OnAction();
        /// <summary>
        /// Called when the tile updates its content
        /// </summary>
        /// <returns></returns>
        public abstract ChartTileResult OnUpdate();
    }
}
