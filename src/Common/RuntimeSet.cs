using System;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Common
{
    /// <summary>
    /// A list-backed set held in an asset; duplicate adds and removals of absent elements are
    /// ignored.
    /// </summary>
    public abstract class RuntimeSet<T> : ScriptableObject
    {
        private List<T> _elements = new List<T>();
        
        public int Count => _elements.Count;
        
        /// <summary>
        /// Exposes the live list, so adding or removing elements while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<T> Elements => _elements;

        public void Add(T element)
        {
            if (!_elements.Contains(element))
            {
                _elements.Add(element);
            }
        }

        public void Remove(T element)
        {
            _elements.Remove(element);
        }
    }
}
