/*
 * An event asset that carries one payload; Raise does nothing when there are no subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    public abstract class EventChannel<T> : EventChannelBase
    {
        public event Action<T> OnTriggered;

        public void Raise(T args) => OnTriggered?.Invoke(args);
    }
}
