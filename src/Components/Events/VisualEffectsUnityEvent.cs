/*
 * Invoker event type carrying an IVisualEffect.
 */
using NORLAFEN.Components.Logging;
using System;
using UnityEngine;

namespace NORLAFEN.Components.Events {
    [Serializable]
    public class VisualEffectsUnityEvent : BaseInvokerEvent { }
}
