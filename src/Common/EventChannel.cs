/*
 * An event asset with no parameters: Raise logs the asset name and invokes every listener that was
 * added at runtime through AddListener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    [CreateAssetMenu]
    public class EventChannel : EventChannelBase
    {
        /// <summary>
        /// Not serialized, so it holds only listeners added in code.
        /// </summary>
        private UnityEvent _onTriggered = new UnityEvent();

        public void Raise()
        {
            Debug.Log("Event raised: " + name);
            _onTriggered.Invoke();
        }
        
        [Obsolete]
        public void Invoke()
        {
            Raise();
        }

        public void AddListener(UnityAction listener)
        {
            _onTriggered.AddListener(listener);
        }

        public void RemoveListener(UnityAction listener)
        {
            _onTriggered.RemoveListener(listener);
        }
    }
}
