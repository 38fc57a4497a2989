/*
 * A shared bool held in a ScriptableObject asset, which notifies OnChanged listeners when it
 * changes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    [CreateAssetMenu(menuName = "NORLAFEN/Bool Variable")]
    public class BoolVariable : EventVariable
    {
        [System.Serializable]
        public class OnChangedEvent : UnityEvent<bool> { }

        /// <summary>
        /// Not serialized, so each time the asset loads it starts at false.
        /// </summary>
        protected bool _value;
        public OnChangedEvent OnChanged;

        public bool Value
        {
            get { return _value; }
            set
            {
                bool oldValue = _value;
                _value = value;
                if (oldValue != value)
                {
                    OnChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Unlike the Value setter, this always invokes OnChanged, even when the value is the same.
        /// </summary>
        public void Raise(bool value)
        {
            _value = value;
            OnChanged.Invoke(value);
        }
    }
}
