/*
 * A shared int asset that invokes OnChanged only when Value is set to a different value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    [CreateAssetMenu(menuName = "NORLAFEN/Int Variable")]
    public class IntVariable : EventVariable
    {
        [System.Serializable]
        public class OnChangedEvent : UnityEvent<int> { }

        protected int _value;
        public OnChangedEvent OnChanged;
        
        public int Value
        {
            get { return _value; }
            set
            {
                int oldValue = _value;
                _value = value;
                if (oldValue != value)
                {
                    OnChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Reads Value directly, so converting a null IntVariable throws NullReferenceException;
        /// IntReference instead falls back to its constant.
        /// </summary>
        public static implicit operator int(IntVariable i)
        {
            return i.Value;
        }
    }
}
