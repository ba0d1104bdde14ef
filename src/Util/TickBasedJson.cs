/*
 * Wraps a single long tick count in a settable object.
 */
namespace Cysaria.Tasman.Api.Util
{
    public class TickBasedJson
    {
        public long Ticks { get; set; }
    }
}
