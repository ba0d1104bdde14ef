/*
 * Subclass of BaseController that adds no members of its own.
 */
namespace Cysaria.Tasman.Api.Controllers
{
    public class PluginController : BaseController
    {
    }
}
