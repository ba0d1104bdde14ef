/*
 * Base for REST controllers; each instance holds one Success object.
 */
using Cysaria.Tasman.Api.Controllers.Rest;

namespace Cysaria.Tasman.Api.Controllers
{
    public class RestController : BaseController
    {
        protected object Success { get; } = new Success();
    }
}
