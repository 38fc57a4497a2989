/*
 * Base for one audio filter's settings. Each subclass here uses IsEnabled to choose between
 * attaching its filter in Apply and removing it in Unapply.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    public abstract class AudioFilterSetting
    {
        [SerializeField]
        public bool IsEnabled;

        public abstract void Apply(AudioSource audioSource);

        public abstract void Unapply(AudioSource audioSource);

        public abstract void Reset();

        public abstract void OnValidate();
    }
}
