/*
 * Holds per-view display state: three named flag caches for visibility, enablement and
 * editability, each constructed with true, plus an editable flag and a caption.
 */
namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// A ViewController represent a concrete view being displayed.
    /// </summary>
    public class ViewController
    {
        /// <summary>
        /// These properties have no setter, so each cache instance lasts as long as its controller.
        /// </summary>
        public NamedBoolCache Visible { get; } = new NamedBoolCache(true);
        public NamedBoolCache Enabled { get; } = new NamedBoolCache(true);
        public NamedBoolCache Editable { get; } = new NamedBoolCache(true);

        public bool IsEditable { get; set; }
        public string Caption { get; set; }

        public void Update(bool b = false)
        {
        }

        public string GetView(bool b = false)
        {
            return string.Empty;
        }

        public void SetSelectionFilter(ModelController controller)
        {

        }
    }
}
