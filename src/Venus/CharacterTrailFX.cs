/*
 * Shows a colored trail behind the character while a hoop color is active. Initialize subscribes
 * to the score's hoop color changes and to stumble and kill events. A color change first stops and
 * clears the particles, then hides the trail for None, replays the current setup for Rainbow, or
 * applies the matching effect entry and replays. Stumbles and kills clear the particles, and
 * Update blinks the trail during the final part of the hoop timer.
 */
using System;
using NORLAFEN.RunnerCore;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class CharacterTrailFX : MonoBehaviour
	{
		/// <summary>
		/// Per-color settings: start colors for the six trail particle systems, with both sparks
		/// systems sharing one color, meshes for the two shape renderers, and a material for the
		/// small-shapes renderer.
		/// </summary>
		[Serializable]
		private struct EntityEffect
		{
			public ColorType Color;

			public Color colorTrailInitializeShape;

			public Color colorTrailSparks;

			public Color colorTrailInitializeGlow;

			public Color colorTrailShape;

			public Color colorTrailSmallShapes;

			public Mesh meshTrailInitializeShape;

			public Mesh meshTrailShape;

			public Material matTrailSmallShapes;
		}

		[SerializeField]
		private GameDataSystem _gameDataSystem;

		[SerializeField]
		private TrailRenderer _trail;

		[SerializeField]
		private ParticleSystem _particlesController;

		[SerializeField]
		private ParticleSystem _TrailInitializeShape;

		[SerializeField]
		private ParticleSystemRenderer _TrailInitializeShapeShapeRenderer;

		[SerializeField]
		private ParticleSystem _TrailInitializeSparks;

		[SerializeField]
		private ParticleSystem _TrailInitializeGlow;

		[SerializeField]
		private ParticleSystem _TrailShape;

		[SerializeField]
		private ParticleSystemRenderer _TrailShapeShapeRenderer;

		[SerializeField]
		private ParticleSystem _TrailSmallShapes;

		[SerializeField]
		private ParticleSystemRenderer _TrailSmallShapesShapeRenderer;

		[SerializeField]
		private ParticleSystem _TrailSparks;

		[SerializeField]
		private EntityEffect[] _effects;

		private CharacterInfo _character;

		/// <summary>
		/// Holds the glow color of the last applied entry, which Update uses as the base trail
		/// color. It keeps its previous value for Rainbow or an unmatched color.
		/// </summary>
		private Color _color;

		protected void OnDestroy()
		{
			if (!(_character == null))
			{
				_character.Score.OnHoopColorChanged.RemoveListener(Score_OnHoopColorChanged);
				_character.Stumble.OnStumble.RemoveListener(Character_OnStumble);
				_character.Stumble.OnKilled.RemoveListener(Character_OnKilled);
			}
		}

		public void Initialize(CharacterInfo info)
		{
			_character = info;
			info.Score.OnHoopColorChanged.AddListener(Score_OnHoopColorChanged);
			info.Stumble.OnStumble.AddListener(Character_OnStumble);
			info.Stumble.OnKilled.AddListener(Character_OnKilled);
		}

		private void Score_OnHoopColorChanged(ColorType color)
		{
			_particlesController.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			if (color == ColorType.None)
			{
				_trail.enabled = false;
				_particlesController.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
				return;
			}
			// Rainbow keeps the systems' current colors, meshes and _color, and only re-enables
			// the trail and restarts the particles.
			if (color == ColorType.Rainbow)
			{
				_trail.enabled = true;
				_particlesController.Play(withChildren: true);
				return;
			}
			_trail.enabled = true;
			ParticleSystem.MainModule main = _TrailInitializeShape.main;
			ParticleSystem.MainModule main2 = _TrailInitializeSparks.main;
			ParticleSystem.MainModule main3 = _TrailInitializeGlow.main;
			ParticleSystem.MainModule main4 = _TrailShape.main;
			ParticleSystem.MainModule main5 = _TrailSmallShapes.main;
			ParticleSystem.MainModule main6 = _TrailSparks.main;
			EntityEffect[] effects = _effects;
			for (int i = 0; i < effects.Length; i++)
			{
				EntityEffect entityEffect = effects[i];
				if (entityEffect.Color == color)
				{
					_color = entityEffect.colorTrailInitializeGlow;
					main.startColor = entityEffect.colorTrailInitializeShape;
					main2.startColor = entityEffect.colorTrailSparks;
					main3.startColor = entityEffect.colorTrailInitializeGlow;
					main4.startColor = entityEffect.colorTrailShape;
					main5.startColor = entityEffect.colorTrailSmallShapes;
					main6.startColor = entityEffect.colorTrailSparks;
					_TrailSmallShapesShapeRenderer.sharedMaterial = entityEffect.matTrailSmallShapes;
					_TrailInitializeShapeShapeRenderer.mesh = entityEffect.meshTrailInitializeShape;
					_TrailShapeShapeRenderer.mesh = entityEffect.meshTrailShape;
					if (_particlesController != null)
					{
						_particlesController.Play(withChildren: true);
					}
					// The first matching entry wins. If none matches, the trail stays enabled but
					// the particles remain stopped.
					break;
				}
			}
		}

		private void Character_OnStumble(DeathCause cause)
		{
			_particlesController.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}

		private void Character_OnKilled(DeathCause cause)
		{
			_particlesController.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}

		private void Update()
		{
			GameConfig config = _gameDataSystem.Config;
			if (_character.Score.HoopColor != ColorType.None)
			{
				// The blink window is the last HoopTimeoutBlinkDuration seconds before
				// HoopTimeout. num2 is how far the hoop timer has gone into that window, and it is
				// negative before the window starts.
				float num = config.HoopTimeout - config.HoopTimeoutBlinkDuration;
				float num2 = _character.Score.HoopTimer - num;
				ParticleSystem.MainModule main = _TrailShape.main;
				ParticleSystem.MainModule main2 = _TrailSmallShapes.main;
				if (num2 > 0f)
				{
					Color color = _color;
					// Maps a cosine of four cycles per second from -1..1 to 0..1. Multiplying a
					// Color scales all four channels, alpha included, so at 0 s the trail shows
					// full _color, at 0.125 s it is transparent black, and at 0.25 s it is full
					// again.
					float num3 = Mathf.Cos(num2 * (float)Math.PI * 2f * 4f) * 0.5f + 0.5f;
					color *= num3;
					SetTrailColor(color);
				}
				else
				{
					SetTrailColor(_color);
				}
			}
		}

		private void SetTrailColor(Color color)
		{
			_trail.startColor = color;
			_trail.endColor = color;
		}
	}
}
