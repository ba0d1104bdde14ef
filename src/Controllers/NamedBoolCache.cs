/*
 * Maps control names to bool flags, and a name never set reads as the default given at
 * construction.
 */
using System.Collections.Generic;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers
{
    public class NamedBoolCache
    {
        private readonly bool defaultValue;
        /// <summary>
        /// Replacing Cache keeps defaultValue, so names missing from the new map still read as that
        /// default.
        /// </summary>
        public HashMap<string, bool> Cache { get; set; } = new();

        public bool this[string controlName]
        {
            get => Cache.GetOrDefault(controlName, defaultValue);
            // Setting a name adds it or overwrites its earlier value.
            set => Cache.AddOrReplace(controlName, value);
        }

        public NamedBoolCache(bool defaultValue = false)
        {
            this.defaultValue = defaultValue;
        }

        public NamedBoolCache() : this(false)
        {
        }

        public ICollection<string> GetKeys()
        {
            return Cache.Keys;
        }
    }
}
