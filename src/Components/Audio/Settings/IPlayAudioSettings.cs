/*
 * Exposes volume, pitch, interrupt behaviour, toggled loop and delay values, and cloning into a
 * concrete PlayAudioSettings.
 */
using NORLAFEN.Components.Utilities.Data;

namespace NORLAFEN.Components.Audio.Settings
{
    public interface IPlayAudioSettings
    {
        float Volume { get; }
        float Pitch { get; }
        InterruptType InterruptType { get; }
        NumericIntToggle Loop { get; }
        NumericFloatToggle DelayBeforePlay { get; }
        NumericFloatToggle DelayBeforeLoop { get; }

        PlayAudioSettings Clone();
    }
}
