/*
 * Declares raising a named event from a calling BaseController with any number of arguments.
 */
using Cysaria.Tasman.Api.Controllers;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    public interface IPluginInterface
    {
        void CallEvent (BaseController caller, string name, params object[] arguments);
    }
}
