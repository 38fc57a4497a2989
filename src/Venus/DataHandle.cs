/*
 * Holds a reference and raises OnHandleChanged with the new value each time Set is called.
 */
using System;

namespace NORLAFEN.Venus
{
	public class DataHandle<T> where T : class
    {
        public event Action<T> OnHandleChanged;

        private T _value;

        public DataHandle(T value)
        {
            _value = value;
        }

        public DataHandle() {}

        public T Get
        {
            get
            {
                return _value;
            }
        }

        public void Set(T value)
        {
            // The value is stored before listeners run, so Get inside a handler returns the new
            // value. Setting the same reference again still raises the event.
            _value = value;

            if (OnHandleChanged != null)
            {
                OnHandleChanged(value);
            }
        }
    }
}
