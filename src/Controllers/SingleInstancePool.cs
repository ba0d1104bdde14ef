/*
 * Process-wide registry holding objects keyed by type, reached through the single Instance.
 * Objects are keyed by the generic type argument, not by their runtime type, so an object
 * registered as Register<Base>(derived) is found only with Get<Base>.
 */
using System;
using Cysaria.Tasman.Api.Util;

namespace Cysaria.Tasman.Api.Controllers
{
    public class SingleInstancePool
    {
        public static SingleInstancePool Instance { get; } = new();

        public int Count => pool.Count;

        private SingleInstancePool()
        {
        }

        private readonly HashMap<Type, object> pool = new();

        public void Register<T>(T obj)
        {
            pool.TryAdd(typeof(T), obj!);
        }

        public bool Exists<T>()
        {
            return pool.ContainsKey(typeof(T));
        }

        public T Get<T>()
        {
            // The cast uses T, so asking with a type other than the one used for registration
            // finds no entry.
            return (T) pool[typeof(T)];
        }

        public void Clear()
        {
            pool.Clear();
        }
    }
}
