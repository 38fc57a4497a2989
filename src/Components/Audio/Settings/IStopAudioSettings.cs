/*
 * Exposes a toggled release value for stopping audio, and cloning into StopAudioSettings.
 */
using NORLAFEN.Components.Utilities.Data;

namespace NORLAFEN.Components.Audio.Settings
{
    public interface IStopAudioSettings
    {
        NumericFloatToggle Release { get; }

        StopAudioSettings Clone();
    }
}
