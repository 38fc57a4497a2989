/*
 * An event that always invokes an inspector UnityEvent and, when an EventChannel is assigned, also
 * raises that channel.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    [System.Serializable]
    public struct EventChannelReference
    {
        [SerializeField]
        private UnityEvent _constant;

        [SerializeField]
        private EventChannel _channel;

        public void Raise()
        {
            _constant.Invoke();

            if (_channel != null)
            {
                _channel.Raise();
            }
        }

        /// <summary>
        /// Code listeners go to the channel when one is assigned and to the constant event
        /// otherwise. Raise reaches them either way, and with a channel they also fire whenever
        /// anything else raises it.
        /// </summary>
        public void AddListener(UnityAction listener)
        {
            if (_channel != null)
            {
                _channel.AddListener(listener);
            }
            else
            {
                _constant.AddListener(listener);
            }
        }

        public void RemoveListener(UnityAction listener)
        {
            if (_channel != null)
            {
                _channel.RemoveListener(listener);
            }
            else
            {
                _constant.RemoveListener(listener);
            }
        }
    }
}
