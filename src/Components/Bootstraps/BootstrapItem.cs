using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.Bootstraps
{
    /// <summary>
    /// One step of the <see cref="Bootstrap"/>. It is initialised once; on each refresh it does its work and raises
    /// OnSuccess, which runs the next item, or OnError, which stops the bootstrap.
    /// </summary>
    public abstract class BootstrapItem : ScriptableObject
    {
        [Serializable]
        public class BootstrapItemEvent : UnityEvent<BootstrapItem>
        {
        }

        [Serializable]
        public class BootstrapItemErrorEvent : UnityEvent<BootstrapItem, string>
        {
        }

        public BootstrapItemEvent OnSuccess = new BootstrapItemEvent();
        public BootstrapItemErrorEvent OnError = new BootstrapItemErrorEvent();

        public Bootstrap Bootstrap { get; private set; }

        /// <summary>True when the last refresh changed what this item provides; later items read it.</summary>
        public bool HasChanged { get; protected set; }

        public virtual void Initialize(Bootstrap bootstrap)
        {
            Bootstrap = bootstrap;
        }

        public virtual void Refresh(bool isHardRefresh)
        {
            HasChanged = false;
        }
    }
}
