/*
 * Declares the action and update hooks every text tile controller implements.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Controllers;

public abstract class TextTileController : TileController
{
    public abstract void OnAction();
    public abstract TextTileResult OnUpdate();
}
