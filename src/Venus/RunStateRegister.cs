/*
 * Reports a finished run to the backend and applies what comes back, then signals that
 * registration is done. Entry starts a coroutine on the WorkerQueue host and returns immediately.
 * The coroutine registers the run with the character ID, success flag, score and star count,
 * offering retries through popups on timeout. If rewards came back, it refreshes context data the
 * same way and refills energy on a level-up, and it finally raises the run-registered event.
 */
using System.Collections;
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus.Backend;
using NORLAFEN.RunnerCore.BuildingBlocks;

using NORLAFEN.Venus.Performances;

using UnityEngine;

using NORLAFEN.Venus.EventsTrackerSystem;

namespace NORLAFEN.Venus
{
	
	public class RunStateRegister : StateBehaviour
	{
		[SerializeField]
		private EventChannel _runRegisteredEvent;

		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem;
		
		[SerializeField]
		private RunRewardSystem _runRewardsSystem;
		
		[SerializeField]
		private PlayerRewardSystem _playerRewardSystem;
		
		[SerializeField]
		private RunContextSystem _runContextSystem;
		
		[SerializeField]
		private ThinkingOverlaySystem _thinkingOverlaySystem;
		
		[SerializeField]
		private ConfirmationPopupSystem _confirmationPopupSystem;
		
		[SerializeField]
		private StarTrackerSystem _starTrackerSystem;
		
		[SerializeField]
		private MapSystem _mapSystem;

		[SerializeField]
		private IntVariable _currentScore;

		[SerializeField]
		private EventChannelRunRewardsReceived _rewardsReceived;
		
		[SerializeField]
		private EnergySystem _energySystem;
		
		/// <summary>
		/// Sent to RegisterRun as the run's success flag; it defaults to true and is set per
		/// component in the inspector.
		/// </summary>
		[SerializeField]
		private bool _isSuccessfulRun = true;

		public override void StateEntry ()
		{
			base.StateEntry();
			// The flow runs on the WorkerQueue coroutine host rather than on this behaviour, so
			// StateEntry returns before registration finishes; completion is signalled by
			// _runRegisteredEvent at the end.
			WorkerQueue.Instance.StartCoroutine(DoRegistrationFlow());
		}

		private IEnumerator DoRegistrationFlow()
		{

		    // Stays null unless registration succeeds; the refresh and energy steps below key off
		    // it.
		    RunContextSystem.RewardsCollection rewardsCollection = null; 

			while (true)
			{
				Promise<RunContextSystem.RewardsCollection, RunContextSystem.RegisterRunError> registerPromise = _runContextSystem.RegisterRun(
			            _mainCharacterSystem.MainCharacter.Config.ID,
						_isSuccessfulRun, 
						_currentScore.Value,
						_starTrackerSystem.GetTotalStars());
				// The spinner wraps the request while it is pending, but the result and error are
				// read from registerPromise itself, not from the decorated promise.
				Promise<RunContextSystem.RewardsCollection, RunContextSystem.RegisterRunError> decoratePromise = _thinkingOverlaySystem.DecorateWithSpinner(registerPromise);
				yield return new WaitForPromise(decoratePromise);

				if (registerPromise.Rejected)
				{
					// Only a timeout offers a retry. OK retries at once; dismissing asks for
					// confirmation, and answering no also loops back to register again. Confirming
					// the abort falls through to the break with no rewards.
					if (registerPromise.Error == RunContextSystem.RegisterRunError.Timeout)
					{
						Promise<FullConfirmationContext.PopupResult, ConfirmationPopupSystem.None> popupRetry = _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.OkDismiss, 
                            string.Format("FAILED TO REGISTER RUN"), 
                            "Please try check your connection and click OK to try again.");
						yield return new WaitForPromise(popupRetry);
						
						bool shouldRetry = popupRetry.Value == FullConfirmationContext.PopupResult.Confirmed;
						if (shouldRetry)
						{
							// just try again to register the run
							continue;
						}
						else
						{
							Promise<FullConfirmationContext.PopupResult, ConfirmationPopupSystem.None> popupConfirm = _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.YesNo, 
								string.Format("FAILED TO REGISTER RUN"), 
								"You are about to lose your current run. Do you really want to abort?");
							yield return new WaitForPromise(popupConfirm);

							bool shouldAbort = popupConfirm.Value == FullConfirmationContext.PopupResult.Confirmed;
							if (!shouldAbort)
							{
								continue;
							}
						}
					}
					else
					{
						// Any other error is shown once and the flow then breaks out with
						// rewardsCollection still null, so no refresh or energy refill happens.
						Promise<FullConfirmationContext.PopupResult, ConfirmationPopupSystem.None> popup = _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.OkDismiss, 
							string.Format("FAILED TO REGISTER RUN"), 
							string.Format("Error was: {0}", registerPromise.Error));
						yield return new WaitForPromise(popup);
					}
				}
				else
				{
					// On success the rewards are broadcast on the event channel and handed to both
					// reward systems.
					rewardsCollection = registerPromise.Value;

					_rewardsReceived.Raise(new EventChannelRunRewardsReceived.EventArgs()
					{
						Rewards = rewardsCollection
					});
					
					_runRewardsSystem.AddRewardsToShow(rewardsCollection.RunRewards);
					_playerRewardSystem.AddRewardsToShow(rewardsCollection.PlayerRewards);
				}

				// Reached after success, after a confirmed abort, or after a non-timeout error;
				// each continue above skips it and repeats the request.
				break;
			}

			if (rewardsCollection != null)
			{
				while (true)
				{
					// Mirrors the registration loop: a timeout offers a retry or a confirmed
					// abort, other errors are shown once, and every non-retry path breaks. A
					// refresh failure leaves rewardsCollection as it is.
					Promise<None, RefreshError> refreshPromise = _runContextSystem.RefreshFromRewards(rewardsCollection);
					Promise<None, RefreshError> decoratePromise = _thinkingOverlaySystem.DecorateWithSpinner(refreshPromise);
					yield return new WaitForPromise(decoratePromise);

					if (refreshPromise.Rejected)
					{
						if (refreshPromise.Error == RefreshError.Timeout)
						{
							Promise<FullConfirmationContext.PopupResult, ConfirmationPopupSystem.None> popupRetry = _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.OkDismiss,
								string.Format("Failed to refresh"), 
								"Please try check your connection and click OK to try again.");
							yield return new WaitForPromise(popupRetry);

							bool shouldRetry = popupRetry.Value == FullConfirmationContext.PopupResult.Confirmed;
							if (shouldRetry)
							{
								// just try again to refresh
								continue;
							}
							else
							{
								Promise<FullConfirmationContext.PopupResult, ConfirmationPopupSystem.None> popupConfirm = _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.YesNo,
									string.Format("FAILED TO REFRESH REWARDS"),
									"Data might not look correct until you restart the app. Do you really want to abort?");
							    yield return new WaitForPromise(popupConfirm);

							    bool shouldAbort = popupConfirm.Value == FullConfirmationContext.PopupResult.Confirmed;
							    if (!shouldAbort)
							    {
								    continue;
							    }
							}
						}
						else
						{
							Promise<FullConfirmationContext.PopupResult, ConfirmationPopupSystem.None> popup = _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.OkDismiss,
								string.Format("FAILED TO REFRESH REWARDS"),
								string.Format("Error was: {0}", refreshPromise.Error));
							yield return new WaitForPromise(popup);
						}
					}
					break;
				}
			}

			// Refill the energy if leveling up
			if (rewardsCollection != null && rewardsCollection.PlayerRewards.DidLevelUp)
			{
				// Happens on a level-up even if the refresh was aborted or failed, because it
				// depends only on the registration result.
				_energySystem.RefillToMax();
			}

			// Raised on every exit path of the flow, including an aborted or failed registration.
			_runRegisteredEvent.Raise();
		}
	}
}
