using System;
using NORLAFEN.Components.Base.Interfaces;
using UnityEngine.Events;

namespace NORLAFEN.Components.Base.Events
{
    [Serializable]
    public class VisualEffectEvent : UnityEvent<IVisualEffect>
    {
    }
}
