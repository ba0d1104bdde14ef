using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Controller that reacts on app events
    /// </summary>
    public abstract class Controller : BaseController
    {
        /// <summary>
        /// Called when the app code is called from external sources
        /// </summary>
        protected abstract void OnRun();
        /// <summary>
        /// Set only by Run(ModelController); Run() alone keeps whatever model an earlier call left.
        /// </summary>
        protected ModelController Rec { get; set; }
        /// <summary>
        /// Called when the app code is internally run from within a model controller
        /// </summary>
        /// <param name="model"></param>
        public void Run(ModelController model)
        {
            // Assigned before OnRun so the override can read the model that triggered it.
            Rec = model;
            Run();
        }

        public void Run()
        {
            OnRun();
        }
    }
}
