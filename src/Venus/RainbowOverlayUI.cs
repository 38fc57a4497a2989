using System;
using System.Collections;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// This is the canvas overlay screen that plays particles and does animation
    /// </summary>
    public class RainbowOverlayUI : MonoBehaviour
    {
        #region Private Constants

        /// <summary>
        /// The 3:4 width-to-height ratio the 3D elements are laid out for.
        /// </summary>
        private const float kDefaultRainbowAspect = 0.75f;

        #endregion Private Constants

        #region Private Fields

        [SerializeField]
        private Transform _slideRainbow;

        [SerializeField]
        private ParticleSystem _particles;

        [SerializeField]
        private AnimationCurve _slideCurve;

        [SerializeField]
        private GameObject _camera;

        [SerializeField]
        private GameObject _canvas;

        [SerializeField]
        private GameObject _3DElements;

        [SerializeField]
        private float _particlesStartOffset = 0.2f;

        /// <summary>
        /// Awake replaces this with the rainbow's starting local y, which is both the start height
        /// for sliding in and, negated, the end height for sliding out.
        /// </summary>
        private float _slideOffscreenYDistance = 2300;

        #endregion Private Fields

        #region Unity Lifecycle Methods

        private void Awake()
        {
            _slideOffscreenYDistance = _slideRainbow.localPosition.y;
        }

        #endregion Unity Lifecycle Methods

        #region Public Methods

        public void SlideInFromTop(Action OnScreenCovered)
        {
            // Stops any running slide, particle delay or camera shutdown, so a slide-in that
            // interrupts a slide-out does not have the camera turned off afterwards.
            StopAllCoroutines();

            _camera.SetActive(true);

            // This is to stretch the rainbow gums to what we need (if the device isn't 3:4 aspect ratio
            float ratio = (Camera.main.aspect / kDefaultRainbowAspect);
            _3DElements.transform.localScale = new Vector3(ratio, 1, 1);

            // Snaps back to the top so every slide-in starts off screen, wherever the previous
            // slide stopped.
            _slideRainbow.localPosition = new Vector3//
            (
                _slideRainbow.localPosition.x,
                _slideOffscreenYDistance,
                _slideRainbow.localPosition.z
            );

            _canvas.SetActive(true);
            _3DElements.SetActive(true);

            StartCoroutine//
            (
                SlideRoutine(OnScreenCovered, new Vector3(_slideRainbow.localPosition.x, 0, _slideRainbow.localPosition.z))
            );

            // Runs alongside the slide and starts particles _particlesStartOffset seconds after it
            // begins.
            StartCoroutine(StartParticles());
        }

        /// <summary>
        /// Slides rainbow out, deactivate CANVAS, deactivate 3DELEMENTS, stop particles, start DeactivateCameraWhenParticlesAreDone
        /// </summary>
        public void SlideOutToBottom()
        {
            // An interrupted slide-in never calls its OnScreenCovered, and the slide-out starts
            // from wherever the rainbow currently is.
            StopAllCoroutines();

            StartCoroutine(SlideRoutine(() =>
            {
                _canvas.SetActive(false);
                _3DElements.SetActive(false);
                _particles.Stop();

                StartCoroutine(DeactivateCameraWhenParticlesAreDone());

            }, new Vector3(_slideRainbow.localPosition.x, -_slideOffscreenYDistance, _slideRainbow.localPosition.z)));
        }

        #endregion Public Methods

        #region Private Methods

        private IEnumerator StartParticles()
        {
            yield return new WaitForSeconds(_particlesStartOffset);

            _particles.Play();
        }

        /// <summary>
        /// While the duration of the curve doesn't pass, lerp the gums.
        /// </summary>
        /// <returns>The routine.</returns>
        /// <param name="OnSlideCompleted">On slide completed.</param>
        /// <param name="targetPosition">Target position.</param>
        private IEnumerator SlideRoutine(Action OnSlideCompleted, Vector3 targetPosition)
        {
            Vector3 pos = _slideRainbow.localPosition;

            float timeElapsed = 0;

            // Duration is the time of the curve's last key; a curve with no keys would index -1
            // and throw.
            float duration = _slideCurve.keys[_slideCurve.keys.Length - 1].time;

            // The loop runs one frame past duration, and Vector3.Lerp clamps t to 0..1, so curve
            // values outside that range do not overshoot.
            while (timeElapsed <= duration)
            {
                timeElapsed += Time.deltaTime;

                float t = _slideCurve.Evaluate(timeElapsed);

                _slideRainbow.localPosition = Vector3.Lerp(pos, targetPosition, t);

                yield return null;
            }

            // Snapping guarantees the exact target even if the curve does not end at 1.
            _slideRainbow.localPosition = targetPosition;

            if (null != OnSlideCompleted)
                OnSlideCompleted();
        }

        /// <summary>
        /// While there are particles left, hold on. Then turn off the camera.
        /// </summary>
        /// <returns>The when gums are done.</returns>
        private IEnumerator DeactivateCameraWhenParticlesAreDone()
        {
            // Stop lets live particles finish, so the camera stays on until the last one has died.
            while (_particles.particleCount > 0)
                yield return null;

            _camera.SetActive(false);
        }

        #endregion Private Methods
    }
}
