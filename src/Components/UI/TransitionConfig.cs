/*
 * An asset base that pairs show and hide transition factories with an offset in seconds, which it
 * exposes read-only. Subclasses decide which transition each factory returns.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public abstract class TransitionConfig : ScriptableObject
    {
        [Tooltip("Seconds to wait from a navigation is requested to starting slice transition.")]
        [SerializeField]
        private float _offset;

        public float Offset => _offset;

        public abstract Transition GetShowTransition();
        public abstract Transition GetHideTransition();
    }
}
