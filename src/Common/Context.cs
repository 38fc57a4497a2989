/*
 * Holds at most one object per type, keyed by the exact type argument passed to Set. A value
 * stored under a derived type is therefore not found through its base type.
 */
using System;
using System.Collections.Generic;

namespace NORLAFEN.Common
{
    public class Context<TBase> where TBase : class
    {
        private Dictionary<Type, TBase> _storage = new Dictionary<Type, TBase>();

        public T Get<T>() where T : class, TBase
        {
            TryGet(out T data);
            return data;
        }

        public void Set<T>(T value) where T : TBase
        {
            _storage[typeof(T)] = value;
        }

        public bool TryGet<T>(out T data) where T : class, TBase
        {
            if (_storage.TryGetValue(typeof(T), out var value))
            {
                // A found entry returns true even when the stored value is null.
                data = value as T;
                return true;
            }

            data = default;
            return false;
        }

        public T GetOrCreate<T>(Func<T> createFunc) where T : class, TBase
        {
            if (_storage.TryGetValue(typeof(T), out var value))
            {
                return value as T;
            }

            // createFunc runs only when the type is missing, and its result is stored even if it
            // is null.
            var instance = createFunc();
            Set(instance);

            return instance;
        }

        public T GetOrDefault<T>() where T : class, TBase
        {
            if (_storage.TryGetValue(typeof(T), out var data))
            {
                return data as T;
            }

            return default(T);
        }


        public void Clear()
        {
            _storage.Clear();
        }
    }
}
