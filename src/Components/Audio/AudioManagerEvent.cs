/*
 * Serializable UnityEvent carrying an AudioManager, so listeners can be assigned in the inspector.
 */
using System;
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
