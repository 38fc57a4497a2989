using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    /// <summary>
    /// Relays an EventChannel's Raise to an inspector UnityEvent while this component is enabled.
    /// </summary>
    public class EventChannelHandler : MonoBehaviour
    {
        public EventChannel Channel;
        
        public UnityEvent OnEventFired;

        private void OnEnable()
        {
            if (Channel != null)
            {
                // Each method group makes a new delegate, here and in OnDisable; RemoveListener
                // matches them by target and method.
                Channel.AddListener(OnEventFired.Invoke);
            }
        }
        
        private void OnDisable()
        {
            if (Channel != null)
            {
                Channel.RemoveListener(OnEventFired.Invoke);
            }
        }
    }
}
