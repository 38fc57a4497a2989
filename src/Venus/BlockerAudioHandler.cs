/*
 * Exposes the audio location that the blocker audio system reads after instantiating this prefab.
 */
using NORLAFEN.Components.Audio;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class BlockerAudioHandler : MonoBehaviour
    {
        [SerializeField] private AudioLocation _audioLocation = null;

        public AudioLocation AudioLocation => _audioLocation;
    }
}
