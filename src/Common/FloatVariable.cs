/*
 * A shared float asset that invokes OnChanged only when Value is set to a different value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    [CreateAssetMenu(menuName = "NORLAFEN/Float Variable")]
    public class FloatVariable : EventVariable
    {
        [System.Serializable]
        public class OnChangedEvent : UnityEvent<float> { }

        protected float _value;
        public OnChangedEvent OnChanged;
        
        public float Value
        {
            get { return _value; }
            set
            {
                float oldValue = _value;
                _value = value;
                // The comparison is exact: setting 0.1f over 0.1f stays silent, but NaN never
                // equals itself, so setting NaN fires every time.
                if (oldValue != value)
                {
                    OnChanged.Invoke(value);
                }
            }
        }
    }
}
