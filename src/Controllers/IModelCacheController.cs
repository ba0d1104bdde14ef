/*
 * An empty interface that declares no members of its own.
 */
namespace Cysaria.Tasman.Api.Controllers;

public interface IModelCacheController
{
}
