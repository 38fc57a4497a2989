/*
 * Recolors and replays a growth particle effect for a pickup. If the device rating lacks the
 * growth particle feature, Awake stops, clears and hides the effect and subscribes to nothing.
 * Otherwise, a color change copies the matching config's gradients and materials into the particle
 * modules and renderers. Each tier change then replays the whole effect.
 */
using System;
using NORLAFEN.Venus.Performances;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PickupEntityGrowEffect : MonoBehaviour
	{
		/// <summary>
		/// One entry per entity color. The first entry whose EntityColor matches is used.
		/// </summary>
		[Serializable]
		private struct GrowthColorConfig
		{
			public ColorType EntityColor;

			public Gradient gradientFillGlow;
			public Gradient gradientGrowCircle;

			public Gradient gradientSpreadBubbles;

			public Gradient gradientRushingLines;
			public Color colorRushingLines;

			public Gradient gradientGrowSparks;

			public Material matFillGlow;
			public Material matSpreadBubbles;
			public Material matSpreadBubblesTrail;
			public Material matRushingLines;
			public Material matRisingSpark;
		}

		[Header("Components References")]
		[SerializeField] private ColoredEntity _colorEntity = null;
		[SerializeField] private GrowableEntity _growable = null;

		[Header("Particle Systems")]
		[SerializeField] private ParticleSystem _particleController;
		[SerializeField] private ParticleSystem _FillGlow;
		[SerializeField] private ParticleSystemRenderer _FillGlowShapeRenderer;
		[SerializeField] private ParticleSystem _GrowCircle;
		[SerializeField] private ParticleSystem _SpreadBubbles;
		[SerializeField] private ParticleSystemRenderer _SpreadBubblesShapeRenderer;
		[SerializeField] private ParticleSystem _RushingLines;
		[SerializeField] private ParticleSystemRenderer _RushingLinesShapeRenderer;
		[SerializeField] private ParticleSystem _RisingSparks;
		[SerializeField] private ParticleSystemRenderer _RisingSparksShapeRenderer;
		[SerializeField] private ParticleSystem _GrowSparks;

		[Header("Configurations")]
		[SerializeField] private GrowthColorConfig[] _configs;

		void Awake()
		{
			// The early return means the color and tier listeners are never added, so a hidden
			// effect is never touched again.
			if(!Venus.Performances.DeviceRatingSystem.Instance.HasFeature(Features.Particles_PickupGrowth))
			{
				_particleController.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
				_particleController.gameObject.SetActive(false);
				return;
			}

			_colorEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);
			_growable.OnTierChanged.AddListener(GrowableEntity_OnTierChanged);
		}

		private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
		{
			// Particle module structs are handles onto their system, so setting their properties
			// writes through without reassigning the module.
			var FillGlow = _FillGlow.colorOverLifetime;
			var GrowCircle = _GrowCircle.colorOverLifetime;
			var SpreadBubbles = _SpreadBubbles.colorOverLifetime;
			var RushingLines = _RushingLines.colorOverLifetime;
			var RushingLinesMainMod = _RushingLines.main;
			var GrowSparks = _GrowSparks.colorOverLifetime;

			for (int i = 0; i < _configs.Length; i++)
			{
				var config = _configs[i];

				// If no config matches the new color, the modules and materials keep the previous
				// color's settings.
				if(config.EntityColor == args.NewColor)
				{
					FillGlow.color = config.gradientFillGlow;
					GrowCircle.color = config.gradientGrowCircle;
					SpreadBubbles.color = config.gradientSpreadBubbles;
					RushingLines.color = config.gradientRushingLines;
					RushingLinesMainMod.startColor = config.colorRushingLines;
					GrowSparks.color = config.gradientGrowSparks;

					// sharedMaterial swaps the asset reference without creating a per-renderer
					// material instance.
					_FillGlowShapeRenderer.sharedMaterial = config.matFillGlow;
					_SpreadBubblesShapeRenderer.sharedMaterial = config.matSpreadBubbles;
					_SpreadBubblesShapeRenderer.trailMaterial = config.matSpreadBubblesTrail;
					_RushingLinesShapeRenderer.sharedMaterial = config.matRushingLines;
					_RisingSparksShapeRenderer.sharedMaterial = config.matRisingSpark;

					break;
				}
			}
		}

		private void GrowableEntity_OnTierChanged(GrowableEntity.TierChangedEventArgs e)
		{
			// Play(true) also plays child systems, so every effect under the controller fires
			// together.
			if (_particleController != null)
			{
				_particleController.Play(true);
			}
		}
	}
}
