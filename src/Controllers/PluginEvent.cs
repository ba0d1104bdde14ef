/*
 * Event raised on behalf of a controller that handlers may mark as consumed or cancelled. Each
 * mark is allowed only if the matching flag was set at construction, and once set a mark stays
 * set.
 */
namespace Cysaria.Tasman.Api.Controllers
{
    public class PluginEvent
    {
        public BaseController Owner { get; }

        public bool IsConsumable { get; }

        public bool IsConsumed { get; private set; }

        public bool IsCancellable { get; }

        public bool IsCancelled { get; private set; }

        /// <summary>
        /// By default an event can be consumed but not cancelled.
        /// </summary>
        public PluginEvent(BaseController owner, bool isConsumable = true, bool isCancelable = false)
        {
            Owner = owner;
            IsConsumable = isConsumable;
            IsCancellable = isCancelable;
        }

        public void Consume()
        {
            // Consuming a non-consumable event throws instead of being ignored; consuming twice
            // just sets the flag again.
            if (!IsConsumable)
            {
                throw new System.NotSupportedException("Cannot consume an inconsumable event");
            }

            IsConsumed = true;
        }

        public void Cancel()
        {
            // Cancelling works the same way: it throws unless cancelling was allowed.
            if (!IsCancellable)
            {
                throw new System.NotSupportedException("Cannot cancel a noncancellable event");
            }

            IsCancelled = true;
        }
    }
}
