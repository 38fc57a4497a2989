/*
 * A collectible that awards points to the character touching it and then despawns. On spawn it
 * reactivates and resets its tier to 0. Tier changes from GrowableEntity start a coroutine that
 * scales the model along a curve and then toggles that tier's effect objects. The score is the
 * base value unless an override matches the assigned color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
	[RequireComponent(typeof(EntityController))]
	public class PointPickup : MonoBehaviour
	{
		[Serializable]
		public class ScoreOverride
		{
			public ColorType Color;
			public int Score;
		}

		[Serializable]
		public class TierConfig
		{
			public GameObject[] EffectsToEnable;
			public GameObject[] EffectsToDisable;
			public float Size = 1f;
		}

		[SerializeField] private RunnerCore.Character.CharacterTrigger _characterTrigger = null;

		[SerializeField] private GrowableEntity _growable = null;
		[SerializeField] private AnimationCurve _tierIncreaseCurve = null;
		[SerializeField] private TierConfig[] _tierConfigs;
		[SerializeField] private Transform _modelRoot = null;

		[SerializeField] private int _pickupScore;
		[SerializeField] private ScoreOverride[] _pickupScoreOverrides;

		private EntityController _controller;
		/// <summary>
		/// Null when no ColoredEntity is on this object. The pickup then reports ColorType.None and
		/// ignores score overrides.
		/// </summary>
		private ColoredEntity _coloringOrNull;

		private void Awake()
		{
			_characterTrigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
			_controller = GetComponent<EntityController>();
			_controller.OnSpawned.AddListener(Entity_OnSpawned);
			_controller.OnDespawning.AddListener(Entity_OnDespawning);
			_growable.OnTierChanged.AddListener(GrowableEntity_OnTierChanged);
			_coloringOrNull = GetComponent<ColoredEntity>();
		}

		private void Entity_OnSpawned(EntityController entity)
		{
			gameObject.SetActive(true);
			// This raises OnTierChanged only if the previous tier was nonzero, which animates the
			// model back to tier 0's size.
			_growable.Tier = 0;
		}

		private void Entity_OnDespawning(EntityController entity)
		{
			gameObject.SetActive(false);
		}
			
		private void Trigger_OnCharacterEnter(RunnerCore.Character.CharacterMotor motor)
		{
			var color = (_coloringOrNull != null) ? _coloringOrNull.AssignedColor : ColorType.None;
			var characterInfo = motor.GetComponent<CharacterInfo>();
			int score = _pickupScore;
			if(_coloringOrNull != null)
			{
				// There is no break, so with duplicate colors the last matching override wins.
				for(int i = 0; i < _pickupScoreOverrides.Length; ++i)
				{
					if(_pickupScoreOverrides[i].Color == _coloringOrNull.AssignedColor)
					{
						score = _pickupScoreOverrides[i].Score;
					}
				}
			}
			characterInfo.PickupEntity(_controller, color, _growable.Tier, score);
			_controller.Despawn();
		}

		private void GrowableEntity_OnTierChanged(GrowableEntity.TierChangedEventArgs e)
		{
			StartCoroutine(DoTierAnimation());
		}

		private IEnumerator DoTierAnimation()
		{
			if(_tierConfigs.Length == 0)
			{
				yield break;
			}

			// The tier is clamped into the config range. With 3 configs, tier 5 uses index 2.
			TierConfig nextTier = _tierConfigs[Mathf.Clamp(_growable.Tier, 0, _tierConfigs.Length - 1)];
			Vector3 nextScale = Vector3.one * nextTier.Size;
			Vector3 currentScale = _modelRoot.localScale; 
			// Only the y difference is used, applied equally to all axes.
			float delta = nextScale.y - currentScale.y;

			float t = 0f;
			// The duration is the time of the curve's last key, and the curve value scales delta.
			// For example, scale 1 growing to size 1.5 gives a delta of 0.5, and a curve value of
			// 0.4 gives a scale of 1.2.
			float duration = _tierIncreaseCurve.keys[_tierIncreaseCurve.length - 1].time;
			while (t < duration)
			{
				t += Time.deltaTime;
				var scale = currentScale + Vector3.one * _tierIncreaseCurve.Evaluate(t) * delta;
				_modelRoot.localScale = scale;
				yield return null;
			}

			foreach (var effect in nextTier.EffectsToEnable)
			{
				effect.SetActive(true);
			}

			foreach (var effect in nextTier.EffectsToDisable)
			{
				effect.SetActive(false);
			}

			// Snaps to the exact size, since the last step can evaluate past the final key.
			_modelRoot.localScale = nextScale;
		}
	}
}
