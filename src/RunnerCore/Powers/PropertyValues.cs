/*
 * A layered store of float modifiers, keyed by property asset and tagged by owner. Each entry
 * records who added it, so RemoveAllFromOwner can undo a whole batch. Reads sum every matching
 * entry and add the Parent's sum, so a power's own store combines with the shared pool above it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Powers
{
    public class PropertyValues
    {
        private struct ValueEntry
        {
            /// <summary>
            /// The property asset's instance id, used as the lookup key instead of the asset
            /// reference.
            /// </summary>
            public int PropertyInstanceId;
            public object Owner;
            public float Value;
        };

        private List<ValueEntry> _values = new List<ValueEntry>();

        public PropertyValues Parent
        {
            get; 
            set;
        }

        public void AddValue(object owner, PropertyValue value)
        {
            // verify there is no existing value
            foreach(var v in _values)
            {
                // Owner is compared by reference. The same property can still be added by
                // different owners, and their values add up.
                if (v.Owner == owner && value.Name.GetInstanceID() == v.PropertyInstanceId)
                {
                    Debug.LogErrorFormat("Value {0} already exists", value.Name.name);
                    return;
                }
            }
            _values.Add(new ValueEntry { Owner = owner, PropertyInstanceId = value.Name.GetInstanceID(), Value = value.Value});         
        }

        public void RemoveAllFromOwner(object owner)
        {
            // Going backwards means any entry moved into slot i by the removal comes from a slot
            // already checked.
            for (int i = _values.Count - 1; i >= 0; --i)
            {
                if (_values[i].Owner == owner)
                {
                    _values.RemoveUnorderedAt(i);
                }
            }
        }

        public float GetPropertySum(PropertyType name)
        {
            return GetPropertySumOrDefault(name, 0.0f);
        }

        /// <summary>
        /// Checks only this store's own entries, not the Parent's.
        /// </summary>
        public bool HasProperty(PropertyType name)
        {
            int id = name.GetInstanceID();
            foreach (var v in _values)
            {
                if (v.PropertyInstanceId == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns defaultValue only when neither this store nor its Parent holds the property. A
        /// property that is found returns its total, even when that total is zero. For example, a
        /// parent +2 plus own entries +3 and +1 gives 6.
        /// </summary>
        public float GetPropertySumOrDefault(PropertyType name, float defaultValue)
        {
            if (name == null)
            {
                return defaultValue;
            }

            float sum = 0.0f;
            bool found = false;
            // The parent's sum is included only when the parent holds its own entry for the
            // property, so values further up the chain are reached only through a parent that has
            // one.
            if (Parent != null && Parent.HasProperty(name))
            {
                found = true;
                sum = Parent.GetPropertySumOrDefault(name, 0.0f);
            }

            int id = name.GetInstanceID();
            for (int i = 0; i < _values.Count; ++i)
            {
                var v = _values[i];
                if (v.PropertyInstanceId == id)
                {
                    found = true;
                    sum += v.Value;
                }
            }

            if (!found)
            {
                return defaultValue;
            }

            return sum;
        }
    }
}
