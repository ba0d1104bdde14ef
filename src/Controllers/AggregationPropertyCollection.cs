using System.Runtime.CompilerServices;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers {

    public class AggregationPropertyCollection {
        private readonly HashMap<string, object> properties = new HashMap<string, object>();
        
        public object Get(string name, Type type) {
            // object cannot serve as a useful default value, so an unset object property yields
            // null rather than a bare new object.
            if (type == typeof(object) && !this.properties.ContainsKey(name)) {
                return null;
            }
            // The created default is stored, so later reads return the same instance until Set
            // replaces it. A string, which has no parameterless constructor, defaults to empty.
            if (!this.properties.ContainsKey(name)) {
                this.properties.Add(name, type == typeof(string) ? string.Empty : Activator.CreateInstance(type));
            }
            return this.properties[name];
        }

        public void Set(string name, object value) {
            this.properties.AddOrReplace(name, value);
        }
    }
    }
