/*
 * Names the three envelope stages in order: attack, hold and decay.
 */
namespace NORLAFEN.Components.Audio.AudioAssetData
{
    public enum EnvelopState
    {
        Attack = 0,
        Hold = 1,
        Decay = 2,
    }
}
