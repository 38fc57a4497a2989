using NORLAFEN.Components.Audio.AudioAssetData;

namespace NORLAFEN.Components.Audio.Validators
{
    /// <summary>
    ///     A pitch envelope's attack should take at most half of the envelope's duration.
    /// </summary>
    public class PitchAttackValidator
    {
        public bool IsValid(Envelope envelope)
        {
            return envelope.Attack <= envelope.Duration * AudioConstants.PitchAttackMaxAdvisable;
        }
    }
}
