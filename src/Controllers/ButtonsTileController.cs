using Cysaria.Tasman.Api.DataModel;
using System;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Base for a tile made of buttons; the tile calls OnAction with the pressed button's name and
    /// OnUpdate to redraw.
    /// </summary>
    public abstract class ButtonsTileController : TileController
    {
        /// <summary>
        /// Called when the user pressed a button
        /// </summary>
        public abstract void OnAction(String buttonName);
        /// <summary>
        /// Called when the tile updates its content
        /// </summary>
        /// <returns></returns>
        public abstract ButtonsTileResult OnUpdate();
    }
}
