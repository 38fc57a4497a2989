/*
 * Raises the assigned event channel each time this object is enabled, and does nothing while no
 * channel is assigned.
 */
using NORLAFEN.Common;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EventChannelRaiser : MonoBehaviour
    {
        [SerializeField]
        private EventChannel _event;

        void OnEnable()
        {
            if (_event)
            {
                _event.Raise();
            }
        }
    }
}
