/*
 * Lists audio actions with explicit values, so Stop is 1 and Pause is 2 despite their order.
 */
namespace NORLAFEN.Components.Audio
{
    public enum ActionType
    {
        Play = 0,
        Pause = 2,
        Unpause = 3,
        Stop = 1,
    }
}
