using System;
using NORLAFEN.Components.Logging.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace NORLAFEN.Components.Audio
{
    [Serializable]
    public class AudioManagerEvent : UnityEvent<AudioManager>
    {
    }
}
