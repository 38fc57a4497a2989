/*
 * Base component whose Start runs the subclass's Initialize; subclasses set IsInitialized
 * themselves.
 */
using UnityEngine;

namespace NORLAFEN.Components.Events
{
    public abstract class EventInvoker : MonoBehaviour
    {
        public bool IsInitialized { get; protected set; }

        public virtual void Start()
        {
            Initialize();
        }

        protected abstract void Initialize();
    }
}
