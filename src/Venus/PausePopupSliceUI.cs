/*
 * Runs the pause popup: showing it pauses game time and hiding it unpauses. Quit asks for
 * confirmation and raises the quit event only on a confirmed answer. Resume hides the popup
 * graphics and starts a three-second countdown in Update. The countdown fades the background
 * toward transparent, then raises the resumed event.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus
{
	[RequireComponent(typeof(Slice))]
	public class PausePopupSliceUI : MonoBehaviour 
	{
		private const int kResumeCountdownTime = 3; 
		private const float kDeltaTimeThreshold = 0.5f;

		[SerializeField]
		private Slice _slice;

		[Header("Events")]
		[SerializeField]
		private EventChannel _playerQuitRunEvent;

		[SerializeField]
		private EventChannel _playerResumedRunEvent;

		[Header("Views")]
		[SerializeField]
		private ConfirmationPopupSystem _confirmationPopupSystem;

		[Header("Controls")]
		[SerializeField]
		private NORLAFENButton _quitButton;

		[SerializeField]
		private NORLAFENButton _resumeButton;

		[SerializeField]
		private NORLAFENButton _debugMenuButton;

		[SerializeField]
		private GameObject _popupGraphics;

		[SerializeField]
		private GameObject _countdownElements;

		[SerializeField]
		private TextMeshProUGUI _countdownLabel;

		[SerializeField]
		private Image _sliceBackground;

		private bool _doResumeCountdown;

		private float _countDown = kResumeCountdownTime;

		/// <summary>
		/// Overwritten in Awake with the background's starting alpha, which the fade interpolates
		/// from.
		/// </summary>
		private float _originalBackgroundAlpha = -1f;

		private void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
			_slice.OnHide += Slice_OnHide;

			_quitButton.OnClick.AddListener( QuitButton_OnClick );
			_resumeButton.OnClick.AddListener( ResumeButton_OnClick );

			_countdownElements.SetActive (false);

			_originalBackgroundAlpha = _sliceBackground.color.a;

			_debugMenuButton.gameObject.SetActive( false );
		}

		private void Update()
		{
			// If framerate drops below 2fps, reset countdown
			if( Time.unscaledDeltaTime > kDeltaTimeThreshold )
			{
				// A long frame restarts the countdown from 3 even mid-countdown. This check runs
				// even when no countdown is active.
				_countDown = kResumeCountdownTime;

				return;
			}

			if( _doResumeCountdown ) // Start countdown when Resume button is clicked
			{
				// Unscaled delta is used, so Time.timeScale does not affect the countdown.
				_countDown -= Time.unscaledDeltaTime;

				if( _countDown > 0 )
				{
					// Ceiling shows 3, 2, 1: with 2.3 seconds left the label reads 3.
					_countdownLabel.text = Mathf.CeilToInt(_countDown).ToString();

					// Fraction elapsed: with 2.3 left, (3 - 2.3) / 3 is about 0.23, so alpha has
					// moved about a quarter of the way from the original toward 0.
					float percent = (kResumeCountdownTime - _countDown) / (float)kResumeCountdownTime;

					Color color = _sliceBackground.color;
					color.a = Mathf.Lerp( _originalBackgroundAlpha, 0, percent );
					_sliceBackground.color = color;
				}
				else // Exit popup and resume run
				{
					_doResumeCountdown = false;
					// Reset so that the next resume starts from the full time.
					_countDown = kResumeCountdownTime;

					_playerResumedRunEvent.Raise();
				}
			}
		}

		private void Slice_OnPrepareShow()
		{
			// Pause is set before the popup shows and cleared only once it has hidden.
			NorlafenTime.Instance.IsPaused = true;
		}

		private void Slice_OnHide()
		{
			NorlafenTime.Instance.IsPaused = false;
		}

		private void QuitButton_OnClick()
		{
			// Any result other than Confirmed leaves the popup open and the run paused.
			_confirmationPopupSystem.ShowPopup (FullConfirmationContext.PopupType.YesNo, "QUIT", "Are you sure that you want to quit?")
				.Then( promise => 
				{
					if( promise.Value == FullConfirmationContext.PopupResult.Confirmed ) // Yes button was clicked
					{
						_playerQuitRunEvent.Raise();
					}
				});
		}

		private void ResumeButton_OnClick()
		{
			// The countdown replaces the popup content, and Update picks up the flag on the next
			// frame.
			_popupGraphics.SetActive( false );
			_countdownElements.SetActive (true);

			_countDown = kResumeCountdownTime;
			_doResumeCountdown = true;
		}
	}
}
