/*
 * Wraps a List<T> and guards its operations with one private lock, exposing them through both the
 * generic and non-generic IList interfaces. Enumeration runs over a copy taken under the lock, so
 * a foreach is not disturbed by concurrent changes and does not see them either. Each call is
 * atomic on its own. A sequence such as reading Count and then indexing is not atomic as a whole;
 * SyncRoot exposes the lock so callers can group calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Util
{
    public class ThreadSafeList<T> : IList<T>, IList
    {
        /// <summary>
        /// Protected, so subclasses can reach the underlying list directly, outside the lock.
        /// </summary>
        protected readonly List<T> list = new List<T>();

        private readonly object lockObj = new object();

        public ThreadSafeList()
        {
        }

        /// <summary>
        /// Wraps the given list without copying it; FindAll and the ordered finders use this to
        /// hand over their freshly built results.
        /// </summary>
        public ThreadSafeList(List<T> list)
        {
            this.list = list;
        }

        public int Count
        {
            get
            {
                lock (lockObj)
                {
                    return list.Count;
                }
            }
        }

        /// <summary>
        /// Reports true because the members lock internally.
        /// </summary>
        public bool IsSynchronized => true;

        /// <summary>
        /// This is the same object the members lock on, so a caller who locks it can make several
        /// calls in a row without other calls interleaving.
        /// </summary>
        public object SyncRoot => lockObj;

        public bool IsReadOnly => false;

        /// <summary>
        /// The non-generic setter casts with (T), so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        object IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        public bool IsFixedSize => false;

        public T this[int index]
        {
            get
            {
                lock (lockObj)
                {
                    return list[index];
                }
            }
            set
            {
                lock (lockObj)
                {
                    list[index] = value;
                }
            }
        }

        /// <summary>
        /// Enumerates a snapshot from Clone, so changing the list during iteration does not
        /// invalidate the enumerator.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return Clone().GetEnumerator();
        }

        /// <summary>
        /// Copies element references under the lock; for reference types the elements themselves
        /// are shared with this list.
        /// </summary>
        public List<T> Clone()
        {
            List<T> result = new List<T>();

            lock (lockObj)
            {
                list.ForEach(x => result.Add(x));
            }

            return result;
        }

        /// <summary>
        /// Fills the new list through its own locked Add while this list's lock is held; the two
        /// lists use separate lock objects.
        /// </summary>
        public ThreadSafeList<T> CloneThreadSafe()
        {
            ThreadSafeList<T> result = new ThreadSafeList<T>();

            lock (lockObj)
            {
                list.ForEach(x => result.Add(x));
            }

            return result;
        }

        public void Add(T item)
        {
            lock (lockObj)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Passing another ThreadSafeList&lt;T&gt; appends its elements rather than the list
        /// itself; they are read through that list's snapshot enumerator. Both branches return
        /// Count - 1, the index of the last element.
        /// </summary>
        public int Add(object value)
        {
            if (value is ThreadSafeList<T> threadSafeList)
            {
                lock (lockObj)
                {
                    list.AddRange(threadSafeList);
                }

                return Count - 1;
            }

            Add((T)value);
            return Count - 1;
        }

        public void Clear()
        {
            lock (lockObj)
            {
                list.Clear();
            }
        }

        /// <summary>
        /// The object overloads cast with (T) and forward to the generic members, so a value of
        /// another type throws InvalidCastException instead of returning false or -1.
        /// </summary>
        public bool Contains(object value)
        {
            return Contains((T)value);
        }

        public int IndexOf(object value)
        {
            return IndexOf((T)value);
        }

        public void Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        public void Remove(object value)
        {
            Remove((T)value);
        }

        public bool Contains(T item)
        {
            lock (lockObj)
            {
                return list.Contains(item);
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (lockObj)
            {
                list.CopyTo(array, arrayIndex);
            }
        }

        public bool Remove(T item)
        {
            lock (lockObj)
            {
                return list.Remove(item);
            }
        }

        /// <summary>
        /// Copying into an untyped Array always throws NotSupportedException; the typed CopyTo(T[],
        /// int) works.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Clone().GetEnumerator();
        }

        public int IndexOf(T item)
        {
            lock (lockObj)
            {
                return list.IndexOf(item);
            }
        }

        public void Insert(int index, T item)
        {
            lock (lockObj)
            {
                list.Insert(index, item);
            }
        }

        public void RemoveAt(int index)
        {
            lock (lockObj)
            {
                list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes only the first match; nothing when nothing matches.
        /// </summary>
        public void Remove(Predicate<T> match)
        {
            // The search and the removal share one lock, so no other call can shift the found
            // index in between.
            lock (lockObj)
            {
                int index = list.FindIndex(match);
                if (index != -1)
                {
                    list.RemoveAt(index);
                }
            }
        }

        public T Find(Predicate<T> match)
        {
            lock (lockObj)
            {
                return list.Find(match);
            }
        }

        /// <summary>
        /// Returns a new ThreadSafeList around the matching elements; adding to it or removing from
        /// it leaves this list unchanged.
        /// </summary>
        public ThreadSafeList<T> FindAll(Predicate<T> match)
        {
            lock (lockObj)
            {
                return new ThreadSafeList<T>(list.FindAll(match));
            }
        }

        public T FindLast(Predicate<T> match)
        {
            lock (lockObj)
            {
                return list.FindLast(match);
            }
        }

        public bool Exists(Predicate<T> match)
        {
            lock (lockObj)
            {
                return list.Exists(match);
            }
        }

        /// <summary>
        /// Sorts a copy of the whole list under the lock on each call, using OrderBy, which is
        /// stable, then returns the first match in that order or default(T). Example: all items
        /// match and their keys are 3, 1 and 2; this returns the item keyed 1, and FindLastOrded
        /// returns the item keyed 3.
        /// </summary>
        public T FindOrded<TKey>(Func<T, TKey> orderby, Predicate<T> match)
        {
            lock (lockObj)
            {
                return list.OrderBy(orderby).ToList().Find(match);
            }
        }

        public T FindLastOrded<TKey>(Func<T, TKey> orderby, Predicate<T> match)
        {
            lock (lockObj)
            {
                return list.OrderBy(orderby).ToList().FindLast(match);
            }
        }

        /// <summary>
        /// The matches keep the sort order given by orderby.
        /// </summary>
        public ThreadSafeList<T> FindAllOrded<TKey>(Func<T, TKey> orderby, Predicate<T> match)
        {
            lock (lockObj)
            {
                return new ThreadSafeList<T>(list.OrderBy(orderby).ToList().FindAll(match));
            }
        }
    }
}
