/*
 * Abstract base for playback settings; SoftReset, Reset and OnChanged are left to each subclass.
 */
using NORLAFEN.Components.Base.Interfaces;

namespace NORLAFEN.Components.Audio.Settings
{
    [System.Serializable]
    public abstract class AudioSettings : IChangeable
    {
        public abstract void SoftReset();

        public abstract void Reset();

        public abstract void OnChanged();
    }
}
