/*
 * Fades images and text labels by setting their alpha from an animation curve over time. It also
 * switches other objects on while that alpha is above zero. On enable it can apply the curve's
 * value at time zero and start a fade, and disabling stops every running fade. Only alpha changes;
 * RGB is left as it is.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NORLAFEN.Venus
{
    public class FadeUI : MonoBehaviour
    {
        [Tooltip("Defines the alpha (between 0 and 1) over time.")]
        [SerializeField] private AnimationCurve _fadeCurve = null;

        [Tooltip("The list of Images we want to fade in/out")]
        [SerializeField] private Image[] _fadeTargets = null;

        [Tooltip("The list of labels we want to fade in/out")]
        [SerializeField] private TextMeshProUGUI[] _fadeLabels = null;

        [Tooltip("Targets in this list will be enabled when their alpha is larger than 0")]
        [SerializeField] private GameObject[] _activeStateTargets = null;

        [SerializeField] private bool _useUnscaledTime = false;     // defines if we use scaled or unscaled time
        [SerializeField] private bool _doFadeOnEnable = true;
        [SerializeField] private bool _doResetOnEnable = true;

        private void OnEnable()
        {
            if(_doResetOnEnable)
            {
                float alpha = _fadeCurve.Evaluate(0f);
                SetAlphaAndActiveState(alpha);
            }

            if (_doFadeOnEnable)
            {
                DoFade();
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void DoFade()
        {
            StartCoroutine(Fade());
        }

        private IEnumerator Fade()
        {
            // Find out how long we want to animate this
            float duration = _fadeCurve[_fadeCurve.keys.Length - 1].time;
            
			// Time advances before each sample, so the first frame samples at one frame's delta
			// rather than 0. The reset on enable covers time zero.
			float t = 0f;

			// The loop ends only once t passes the duration, so the last sample lands at or just
			// past the curve's final key.
			while (t <= duration)
            {
				if(!_useUnscaledTime)
				{	
					t += Time.deltaTime; 
				}
				else
				{
                	// Unscaled time keeps the fade running while Time.timeScale is 0.
                	t += Time.unscaledDeltaTime;
				}
                float alpha = _fadeCurve.Evaluate(t);
                SetAlphaAndActiveState(alpha);

                yield return null;
            }
        }

        private void SetAlphaAndActiveState(float alpha)
        {
            // Curve values outside 0..1 are clamped: an overshoot of 1.3 becomes 1, and -0.2
            // becomes 0, which also switches the active-state targets off.
            float safeAlpha = Mathf.Clamp01(alpha);

            foreach (var image in _fadeTargets)
            {
                Color c = image.color;
                c.a = safeAlpha;
                image.color = c;
            }

            foreach (var label in _fadeLabels)
            {
                Color c = label.color;
                c.a = safeAlpha;
                label.color = c;
            }

            foreach (var go in _activeStateTargets)
            {
                go.SetActive(safeAlpha > 0f);
            }
        }
    }
}
