using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Base for a counter tile; OnAction gets no detail of what was pressed, OnUpdate supplies the
    /// count.
    /// </summary>
    public abstract class CountTileController : TileController
    {
        /// <summary>
        /// Called when the user pressed something
        /// </summary>
        public abstract void OnAction();
        /// <summary>
        /// Called when the tile updates its content
        /// </summary>
        /// <returns></returns>
        public abstract CountTileResult OnUpdate();
    }
}
