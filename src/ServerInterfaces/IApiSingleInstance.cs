/*
 * An empty interface; it declares no members at all.
 */
namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface IApiSingleInstance
{
}
