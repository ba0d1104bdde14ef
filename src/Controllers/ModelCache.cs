using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;
using System;

namespace Cysaria.Tasman.Api.Controllers
{
    /// <summary>
    /// Caches model controllers
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ModelCache<T> : IModelCacheController where T : ModelController, new()
    {
        readonly BaseController baseController;
        readonly String callerName;

        /// <summary>
        /// Cache key is the name, a colon and the index, so name "a" with 12 gives "a:12" and name
        /// "a1" with 2 gives "a1:2".
        /// </summary>
        public T this[int index] { get => baseController.GetTemporary<T>(callerName + ":" + index.ToString()); }
        /// <summary>
        /// The "string" marker separates text keys from numeric ones, so index "5" does not share
        /// an entry with 5.
        /// </summary>
        public T this[String index] { get => baseController.GetTemporary<T>(callerName + ":string" + index); }

        public ModelCache(BaseController baseController, string name)
        {
            this.baseController = baseController;
            this.callerName = name;
        }
    }
}
