using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Base for a list tile; OnAction receives the pressed row, OnUpdate supplies the rows to show.
    /// </summary>
    public abstract class ListTileController : TileController
    {
        /// <summary>
        /// Called when the user pressed a list row
        /// </summary>
        public abstract void OnAction(DataRow row);
        /// <summary>
        /// Called when the tile updates its content
        /// </summary>
        /// <returns></returns>
        public abstract ListTileResult OnUpdate();
    }
}
