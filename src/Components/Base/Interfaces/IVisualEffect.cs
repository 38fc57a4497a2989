/*
 * Plays and stops a visual effect, reports its autoplay and playing state, and exposes events for
 * play, loop and stop.
 */
using NORLAFEN.Components.Base.Events;

namespace NORLAFEN.Components.Base.Interfaces
{
    public interface IVisualEffect
    {
        VisualEffectEvent OnPlay { get; }
        VisualEffectEvent OnLoop { get; }
        VisualEffectEvent OnStop { get; }

        bool IsAutoPlay { get; }
        bool IsPlaying { get; }

        void Play();
        void Stop();
    }
}
