/*
 * Holds one node of an aggregation: named child objects, named child lists and typed property
 * values, each created on first read. All three are keyed by name, which defaults to the calling
 * member's name, so a property getter that calls these methods with no argument keys its value by
 * that property's name. The constructor copies Id and Name from the class's AggregationAttribute
 * when the class carries one.
 */
using System.Runtime.CompilerServices;
using System.Numerics;
using System.Reflection;
using Cysaria.Tasman.Api.ServerInterfaces;
using System;
using System.Transactions;
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Util;
using File = Cysaria.Tasman.Api.DataModel.File;

namespace Cysaria.Tasman.Api.Controllers {
    /// <summary>
    /// Object to represent an object inside an aggregation.
    /// </summary>
    public class AggregationInstance: BaseController {
        /// <summary>
        /// Child objects and child lists are kept in separate collections, so one name can key both
        /// an object and a list without clashing.
        /// </summary>
        private readonly AggregationCollection<AggregationInstance> instances = new AggregationCollection<AggregationInstance>();
        private readonly AggregationCollection<AggregationListInstance> lists = new AggregationCollection<AggregationListInstance>();
        private readonly AggregationPropertyCollection properties = new AggregationPropertyCollection();

        public int Id { get; set; }
        public string Name { get; set; }
        public string ListLabelDataMember { get; set; }

        public AggregationInstance() {
            // Without the attribute, Id stays 0 and Name stays null.
            var attribute = (AggregationAttribute)GetType().GetCustomAttribute(typeof(AggregationAttribute));
            if (attribute != null) {
                Id = attribute.Id;
                Name = attribute.Name;
            }
        }

        /// <summary>
        /// A list is created from T on the first call for a name; later calls with that name return
        /// the stored list.
        /// </summary>
        public T GetList<T>([CallerMemberName] string name = null) where T: AggregationListInstance {
            return lists.Get<T>(name, typeof(T));
        }

        public T GetObject<T>([CallerMemberName] string name = null) where T: AggregationInstance {
            return instances.Get<T>(name, typeof(T));
        }
        
        /// <summary>
        /// Unset names yield a new instance of T, which needs a parameterless constructor; for
        /// string they yield string.Empty, for object null.
        /// </summary>
        public T GetProperty<T>([CallerMemberName] string name = null) {
            return (T)properties.Get(name, typeof(T));
        }

        /// <summary>
        /// Only subclasses can write values; a later GetProperty with the same name returns the
        /// stored value cast to the requested T.
        /// </summary>
        protected void SetProperty<T>(T value, [CallerMemberName] string name = null) {
            properties.Set(name, value);
        }
    }
    }
