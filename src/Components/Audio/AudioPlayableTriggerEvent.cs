using System;
using UnityEngine.Events;

namespace NORLAFEN.Components.Audio
{
    [Serializable]
    public class AudioPlayableTriggerEvent : UnityEvent<AudioPlayableTriggerObject>
    {
    }
}
