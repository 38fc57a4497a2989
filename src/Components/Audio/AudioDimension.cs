/*
 * Lists audio dimension modes: 1D, 2D, 3D and a custom mode.
 */
namespace NORLAFEN.Components.Audio
{
    public enum AudioDimension
    {
        _1D = 0,
        _2D = 1,
        _3D = 2,
        _Custom = 3,
    }
}
