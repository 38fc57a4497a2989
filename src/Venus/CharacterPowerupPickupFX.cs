/*
 * Recolors and replays a layered powerup particle effect when the character picks up a powerup.
 * Initialize subscribes to OnPowerupPickedUp. The handler finds the first effect entry whose Color
 * equals the pickup color, writes its gradients, start color and materials into the child systems
 * and renderers, and then plays the controller system with its children. If no entry matches,
 * nothing changes and nothing plays. OnDestroy unsubscribes through the stored CharacterInfo, so
 * Initialize must run first.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class CharacterPowerupPickupFX : MonoBehaviour
	{
		/// <summary>
		/// Holds one look per pickup color: five gradients and one start color for the particle
		/// systems, plus materials for their renderers. The rushing-lines system receives both a
		/// gradient and a start color.
		/// </summary>
		[Serializable]
		public class EntityEffect
		{
			public ColorType Color;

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

		[SerializeField]
		private ParticleSystem _particleController;

		[SerializeField]
		private ParticleSystem _FillGlow;

		[SerializeField]
		private ParticleSystemRenderer _FillGlowShapeRenderer;

		[SerializeField]
		private ParticleSystem _GrowCircle;

		[SerializeField]
		private ParticleSystem _SpreadBubbles;

		[SerializeField]
		private ParticleSystemRenderer _SpreadBubblesShapeRenderer;

		[SerializeField]
		private ParticleSystem _RushingLines;

		[SerializeField]
		private ParticleSystemRenderer _RushingLinesShapeRenderer;

		[SerializeField]
		private ParticleSystem _RisingSparks;

		[SerializeField]
		private ParticleSystemRenderer _RisingSparksShapeRenderer;

		[SerializeField]
		private ParticleSystem _GrowSparks;

		[SerializeField]
		private EntityEffect[] _effects;

		private CharacterInfo _character;

		protected void OnDestroy()
		{
			_character.OnPowerupPickedUp.RemoveListener(Character_OnPowerupPickedUp);
		}

		public void Initialize(CharacterInfo info)
		{
			_character = info;
			info.OnPowerupPickedUp.AddListener(Character_OnPowerupPickedUp);
		}

		private void Character_OnPowerupPickedUp(UnityEventPowerupPickedUp.EventArgs args)
		{
			// The module structs are fetched once before the loop and write through to their
			// particle systems, so assigning through these locals inside the loop changes the
			// systems.
			var colorOverLifetime = this._FillGlow.colorOverLifetime;
			var colorOverLifetime2 = this._GrowCircle.colorOverLifetime;
			var colorOverLifetime3 = this._SpreadBubbles.colorOverLifetime;
			var colorOverLifetime4 = this._RushingLines.colorOverLifetime;
			ParticleSystem.MainModule main = this._RushingLines.main;
			var colorOverLifetime5 = this._GrowSparks.colorOverLifetime;
			EntityEffect[] effects = this._effects;
			for (int i = 0; i < effects.Length; i++)
			{
				CharacterPowerupPickupFX.EntityEffect entityEffect = effects[i];
				if (entityEffect.Color == args.Color)
				{
					colorOverLifetime.color = entityEffect.gradientFillGlow;
					colorOverLifetime2.color = entityEffect.gradientGrowCircle;
					colorOverLifetime3.color = entityEffect.gradientSpreadBubbles;
					colorOverLifetime4.color = entityEffect.gradientRushingLines;
					main.startColor = entityEffect.colorRushingLines;
					colorOverLifetime5.color = entityEffect.gradientGrowSparks;
					// Assigning sharedMaterial swaps in the material asset itself rather than
					// creating a per-renderer copy.
					this._FillGlowShapeRenderer.sharedMaterial = entityEffect.matFillGlow;
					this._SpreadBubblesShapeRenderer.sharedMaterial = entityEffect.matSpreadBubbles;
					this._SpreadBubblesShapeRenderer.trailMaterial = entityEffect.matSpreadBubblesTrail;
					this._RushingLinesShapeRenderer.sharedMaterial = entityEffect.matRushingLines;
					this._RisingSparksShapeRenderer.sharedMaterial = entityEffect.matRisingSpark;
					if (this._particleController != null)
					{
						this._particleController.Play(true);
					}
					// Only the first entry with the pickup color is applied, and any later entry
					// with the same color is ignored.
					break;
				}
			}
		}
	}
}
