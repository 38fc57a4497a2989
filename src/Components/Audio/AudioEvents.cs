/*
 * Declares options for interrupting playback and auto-pausing, and for picking the next variation:
 * in order, with wrapping, or at random with or without repeats.
 */
namespace NORLAFEN.Components.Audio
{
    public enum InterruptType
    {
        Always = 0,
        Never = 1,
    }

    public enum PauseBehavior
    {
        AutoPause = 0,
        NoAutoPause = 1,
    }

    public enum VariationType
    {
        ChooseNext = 0,
        ChooseNextWrap = 1,
        ChooseAny = 2,
        ChooseAnyWithoutRepeatAny = 3,
        ChooseAnyWithoutRepeatPrevious = 4
    }
}
