using System;
using System.Collections;
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.Util;

/// <summary>
/// Thread-safe dictionary
/// </summary>
public class HashMap<TKey, TValue> : IEnumerable<KeyValue<TKey, TValue>> {
    /// <summary>
    /// Every public member takes this lock, so each call is atomic, but a sequence of separate
    /// calls is not.
    /// </summary>
    protected readonly object Lock = new object();
    protected readonly Dictionary<TKey, TValue> map = new Dictionary<TKey, TValue>();
    /// <summary>
    /// Counts mutations so a caller can detect a change between reads.
    /// </summary>
    public int Version { get; private set; }

    public TValue this[TKey key] {
        get {
            lock (this.Lock) {
                return this.map[key];
            }
        }
        set {
            lock (this.Lock) {
                this.map[key] = value;
                this.Version++;
            }
        }
    }

    /// <summary>
    /// Built on a fresh copy, so the returned collection does not change with later edits to the
    /// map.
    /// </summary>
    public Dictionary<TKey, TValue>.KeyCollection Keys { get { lock (this.Lock) { return new Dictionary<TKey, TValue>.KeyCollection(CopyDictionary()); } } }
    public Dictionary<TKey, TValue>.ValueCollection Values { get { lock (this.Lock) { return new Dictionary<TKey, TValue>.ValueCollection(CopyDictionary()); } } }
    public int Count { get { lock (this.Lock) { return this.map.Count; } } }

    /// <summary>
    ///  Adds the specified key and value to the dictionary.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void Add(TKey key, TValue value) {
        lock (this.Lock) {
            // Throws HashMapException instead of the ArgumentException Dictionary.Add would raise.
            if (this.map.ContainsKey(key)) throw new HashMapException($"The key already exists: {key}");
            this.map.Add(key, value);
            this.Version++;
        }
    }

    /// <summary>
    /// Adds the specified key and value to the dictionary.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns>True if a new earlier unknown key was added to the list.</returns>
    public bool TryAdd(TKey key, TValue value) {
        lock (this.Lock) {
            if (this.map.ContainsKey(key)) return false;
            this.map.Add(key, value);
            this.Version++;
            return true;
        }
    }

    /// <summary>
    /// Adds the specified key and value to the dictionary, when it does not exist.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void AddIfNotExisting(TKey key, TValue value) {
        lock (this.Lock) {
            if (this.map.ContainsKey(key)) return;
            this.map.Add(key, value);
            this.Version++;
        }
    }

    /// <summary>
    /// Adds the specified key and value to the dictionary, when it does exists, the value will being replaced.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void AddOrReplace(TKey key, TValue value) {
        lock (this.Lock) {
            if (this.map.ContainsKey(key)) {
                this.map[key] = value;
                this.Version++;
                return;
            }

            this.map.Add(key, value);
            this.Version++;
        }
    }

    /// <summary>
    /// Gets the value of the specified key or, when the key did not exists, create it and return it.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns>The new value in the map</returns>
    public TValue GetOrAdd(TKey key, TValue defaultValue) {
        lock (this.Lock) {
            if (this.map.ContainsKey(key)) return this.map[key];
            this.map.Add(key, defaultValue);
            this.Version++;
            return defaultValue;
        }
    }

    /// <summary>
    /// Gets the value of the specified key or, when the key did not exists, return the defaultValue
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    public TValue GetOrDefault(TKey key, TValue defaultValue = default) {
        lock (this.Lock) {
            if (this.map.ContainsKey(key)) return this.map[key];
            return defaultValue;
        }
    }

    /// <summary>
    /// Tries to get the corresponding value from the given key, true when found, false when not found
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public bool TryGetValue(TKey key, out TValue value) {
        // Set before locking so the out parameter is assigned on every path.
        value = default;
        lock (this.Lock) {
            if (!this.map.ContainsKey(key)) return false;
            value = map[key];
            return true;
        }
    }

    /// <summary>
    /// Checks if there is a value for the given key
    /// </summary>
    /// <param name="key"></param>
    public bool ContainsKey(TKey key) {
        lock (this.Lock) {
            return this.map.ContainsKey(key);
        }
    }

    public void Clear() {
        lock (this.Lock) {
            this.map.Clear();
            this.Version++;
        }
    }

    /// <summary>
    /// Checks if there is any property with the given value
    /// </summary>
    /// <param name="value"></param>
    public bool ContainsValue(TValue value) {
        lock (this.Lock) {
            return this.map.ContainsValue(value);
        }
    }

    public int EnsureCapacity(int capacity) {
        lock (this.Lock) {
            int i = this.map.EnsureCapacity(capacity);
            // Version goes up here even though no entry changes.
            this.Version++;
            return i;
        }
    }

    /// <summary>
    /// Removes the given key.
    /// </summary>
    /// <param name="key"></param>
    public bool Remove(TKey key) {
        lock (this.Lock) {
            bool result = this.map.Remove(key);
            // Version goes up even when the key was absent and nothing was removed.
            this.Version++;
            return result;
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    public IEnumerator<KeyValue<TKey, TValue>> GetEnumerator() {
        lock (this.Lock) {
            // Enumerates a snapshot made under the lock, so callers may change the map while
            // iterating.
            List<KeyValue<TKey, TValue>> list = new List<KeyValue<TKey, TValue>>();
            foreach ((TKey key, TValue value) in this.map) {
                list.Add(new KeyValue<TKey, TValue>(key, value));
            }

            return new KeyValueEnumerator<TKey, TValue>(list);
        }
    }

    /// <summary>
    /// Creates a real copy of the map.
    /// </summary>
    Dictionary<TKey, TValue> CopyDictionary() {
        // Must run with Lock held; the callers that pass this copy take it first.
        var dictionary = new Dictionary<TKey, TValue>();
        foreach ((TKey key, TValue value) in this.map) {
            dictionary.Add(key, value);
        }
        return dictionary;
    }
}

public class KeyValueEnumerator<TKey, TValue> : IEnumerator<KeyValue<TKey, TValue>> {
    private int index = -1;
    private readonly List<KeyValue<TKey, TValue>> items;

    public KeyValueEnumerator(List<KeyValue<TKey, TValue>> items) {
        this.items = items;
    }
    public KeyValue<TKey, TValue> Current {
        get {
            // Returns null for an empty list rather than throwing; with entries, reading before
            // MoveNext throws.
            if (this.items.Count == 0) return null;
            return this.items[this.index];
        }
    }
    object IEnumerator.Current => this.Current;
    public bool MoveNext() {
        // Stops at the last index; Reset sets index back to -1 to start over.
        if (this.index + 1 >= this.items.Count) return false;
        this.index++;
        return true;
    }
    public void Reset() {
        this.index = -1;
    }
    public void Dispose() {

    }
}
/// <summary>
/// Really simple KeyValue class
/// </summary>
public class KeyValue<TKey, TValue> {
    public TKey Key { get; set; }
    public TValue Value { get; set; }

    public KeyValue() { }
    public KeyValue(TKey key, TValue value) {
        this.Key = key;
        this.Value = value;
    }

    public void Deconstruct(out TKey key, out TValue value) {
        key = this.Key;
        value = this.Value;
    }
}

/// <summary>
/// Simple exception to handle some exceptions
/// </summary>
public class HashMapException : Exception {
    public HashMapException(string message) : base(message) {
    }
}
