/*
 * Fades an AudioSource's volume toward a serialized maximum or minimum over a given time, using
 * one coroutine per call. Fade-ins start playback, and any fade that ends at zero or below stops
 * the source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Common
{
    public class AudioFader : MonoBehaviour
    {
        [SerializeField] private AudioSource _source;
        [SerializeField] private float _minValue = 0.0f;
        [SerializeField] private float _maxValue = 1.0f;
        
        public void FadeIn(float duration)
        {
            StartCoroutine(DoFade(duration, _maxValue));
        }

        public void FadeOut(float duration)
        {
            StartCoroutine(DoFade(duration, _minValue));
        }

        IEnumerator DoFade(float duration, float targetVolume)
        {
            // A source that is not playing starts at zero volume so the fade-in is heard from
            // silence.
            if (targetVolume > 0.0f && !_source.isPlaying)
            {
                _source.volume = 0.0f;
                _source.Play();
            }
             
            float initialVolume = _source.volume;
            var time = 0f;
             
            while (time < duration)
            {
                // Lerps from the volume at the start: fading 0.5 to 0 over 2 s gives 0.25 at 1 s.
                // A duration of zero or less skips the loop and sets the target at once.
                _source.volume = Mathf.Lerp(initialVolume, targetVolume, time / duration);
                time += Time.deltaTime;
                yield return null;
            }
             
            _source.volume = targetVolume;
             
            if (_source.volume <= 0f)
            {
                _source.Stop();
            }
        }
    }
}
