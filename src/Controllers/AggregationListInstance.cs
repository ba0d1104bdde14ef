/*
 * Keeps an ordered list of aggregation objects whose element type comes from the subclass's
 * AggregationListAttribute. Add appends a new element, RemoveLast drops the newest one, and
 * Current returns the last element, adding one first if the list is empty.
 */
using System.Collections;
using System.Reflection;
using System;
using Cysaria.Tasman.Api.Attributes;

namespace Cysaria.Tasman.Api.Controllers {
    /// <summary>
    /// Object to represent a list inside an aggregation.
    /// </summary>
    public class AggregationListInstance: IEnumerable<AggregationInstance> {
        private readonly List<AggregationInstance> objects = new List<AggregationInstance>();

        public int Count => objects.Count;

        public void Add() {
            // Requires the subclass to carry AggregationListAttribute, and its Type must derive
            // from AggregationInstance and have a parameterless constructor.
            var attribute = (AggregationListAttribute)GetType().GetCustomAttribute(typeof(AggregationListAttribute));
            objects.Add((AggregationInstance)Activator.CreateInstance(attribute!.Type));
        }

        public void RemoveLast() {
            // On an empty list nothing happens.
            if (objects.Count > 0) {
                objects.Remove(objects[objects.Count - 1]);
            }
        }

        public IEnumerator<AggregationInstance> GetEnumerator() {
            return objects.GetEnumerator();
        }

        protected T Current<T>() where T: AggregationInstance {
            if (objects.Count == 0) {
                Add();
            }
            return (T)objects[objects.Count - 1];
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
    }
