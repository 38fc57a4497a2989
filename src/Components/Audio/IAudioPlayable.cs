/*
 * Lets callers play or stop audio with or without settings, query whether either is allowed or
 * whether it is playing, and follow state changes.
 */
namespace NORLAFEN.Components.Audio
{
    public interface IAudioPlayable
    {
        AudioPlayableEvent OnStateChanged { get; }
        void Play();
        void Play(PlayAudioSettings playAudioSettings);
        void Stop();
        void Stop(StopAudioSettings stopAudioSettings);
        void Stop(bool willHonorSettings);
        bool CanPlay { get; }
        bool CanStop { get; }
        bool IsPlaying { get; }
    }
}
