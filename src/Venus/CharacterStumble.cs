/*
 * Tracks whether the character is running normally, stumbling, killed or invincible, and raises
 * events as it moves between these states. A stumble while Normal starts a timer that
 * UpdateStumbleState advances until StumbleDuration passes, and a second stumble inside that
 * window becomes a kill. Invincibility is held by a list of owner objects and lasts until every
 * owner is removed. Kill and ResetStumbleState also write the shared IsAlive flag.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
	public class CharacterStumble : MonoBehaviour
	{
		[Serializable]
		public class DeathCauseEvent : UnityEvent<DeathCause>
		{
		}

		private enum State
		{
			Normal,
			Stumbling,
			Killed,
			Invincible
		}

		public BoolReference IsAlive;

		[SerializeField]
		private EventChannel _playerReviveEvent;

		private float _stumbleTimer;

		private State _state;

		public float StumbleDuration;

		public DeathCauseEvent OnStumble = new DeathCauseEvent();

		public UnityEvent OnStumbleRecovered = new UnityEvent();

		public UnityEvent OnStumbleReset = new UnityEvent();

		public DeathCauseEvent OnKilled = new DeathCauseEvent();

		private List<object> _invincibleOwners = new List<object>();

		public DeathCause LastDeathCause { get; private set; }

		public bool Invincible => _state == State.Invincible;

        /// <summary>
        /// Adding an owner ends any stumble in progress, raising OnStumbleRecovered, and switches
        /// the state to Invincible from any state, Killed included.
        /// </summary>
        public void AddInvincibilityOwner(object owner)
        {
            if (_invincibleOwners.Contains(owner))
            {
                Debug.LogWarning("Attempting to add invicibility owner twice");
                return;
            }
            _invincibleOwners.Add(owner);
            if (_state == State.Stumbling)
            {
                OnStumbleRecovered.Invoke();
            }
            _state = State.Invincible;
        }

        /// <summary>
        /// Only removing the last owner returns the state to Normal. With two owners, removing one
        /// keeps the character invincible.
        /// </summary>
        public void RemoveInvincibilityOwner(object owner)
        {
            bool flag = _invincibleOwners.Remove(owner);
            if (!flag)
            {
                Debug.LogWarning("Attempting to remove unregistered invicibility owner");
            }
            else if (_invincibleOwners.Count == 0)
            {
                _state = State.Normal;
            }
        }

        /// <summary>
        /// Stumbles are ignored while the character is Invincible or Killed.
        /// </summary>
        public void Stumble(DeathCause cause)
        {
            if (_state == State.Normal)
            {
                _state = State.Stumbling;
                _stumbleTimer = 0f;
                Debug.Log("Stumbled by " + cause.ToString());
                OnStumble.Invoke(cause);
            }
            else if (_state == State.Stumbling)
            {
                Kill(cause);
            }
        }

        public void Kill(DeathCause cause)
        {
            LastDeathCause = cause;
            // An invincible character is not killed; the revive event channel is raised instead,
            // although LastDeathCause has already been updated.
            if (_state == State.Invincible)
            {
                _playerReviveEvent.Raise();
            }
            else if (_state != State.Killed)
            {
                IsAlive.Value = false;
                _state = State.Killed;
                Debug.Log("Killed by " + cause.ToString());
                OnKilled.Invoke(cause);
            }
        }

        /// <summary>
        /// Advances the timer by Time.deltaTime, so it expects one call per frame and counts only
        /// while Stumbling. For example, with StumbleDuration 1 at a steady 60 fps, recovery comes
        /// on about the 61st call, once the summed deltas first exceed 1.
        /// </summary>
        public void UpdateStumbleState()
        {
            if (_state == State.Stumbling)
            {
                _stumbleTimer += Time.deltaTime;
                if (_stumbleTimer > StumbleDuration)
                {
                    _state = State.Normal;
                    OnStumbleRecovered.Invoke();
                }
            }
        }

        /// <summary>
        /// Forces Normal from any state, Killed and Invincible included, and sets IsAlive true, but
        /// leaves the invincibility owner list untouched. OnStumbleReset fires only if a stumble
        /// was in progress.
        /// </summary>
        public void ResetStumbleState()
        {
            if (_state == State.Stumbling)
            {
                OnStumbleReset.Invoke();
            }
            _state = State.Normal;
            IsAlive.Value = true;
        }
	}
}
