/*
 * Caches one value per key, computed by the creator delegate the first time that key is requested.
 * Reads take no lock. Writers copy the dictionary under the lock and swap in the new reference, so
 * a reader only ever sees a dictionary that is no longer being modified.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private Dictionary<TKey, TValue> _store;
        private readonly object _lock = new object();
        private readonly Func<TKey, TValue> _creator;

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException(nameof(creator));
            }

            _creator = creator;
        }

        public TValue Get(TKey key)
        {
            if (_store == null)
            {
                return AddValue(key);
            }

            if (!_store.TryGetValue(key, out TValue value))
            {
                return AddValue(key);
            }

            return value;
        }

        private TValue AddValue(TKey key)
        {
            // The creator runs outside the lock, so two threads may build a value for the same
            // key; the second one to take the lock finds the first one's entry and returns that
            // instead.
            TValue addedValue = _creator(key);

            lock (_lock)
            {
                if (_store == null)
                {
                    _store = new Dictionary<TKey, TValue>();
                    _store[key] = addedValue;
                }
                else
                {
                    // double check locking
                    if (_store.TryGetValue(key, out TValue value))
                    {
                        return value;
                    }

                    // Copying and then swapping leaves the dictionary that readers may hold
                    // unchanged.
                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
                    newStore[key] = addedValue;
                    _store = newStore;
                }

                return addedValue;
            }
        }
    }
}
