/*
 * Recolors and replays a particle trail whenever the sibling ColoredEntity changes color, choosing
 * the gradient from a color-to-gradient table.
 */
using UnityEngine;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus
{
	public class PowerupTrailFX : MonoBehaviour
	{
		[SerializeField] ParticleSystem _particles;
		[SerializeField] EffectColorConfig[] _configs;

		[System.Serializable]
		class EffectColorConfig
		{
			public ColorType EntityColor;
			public Gradient EffectColor;
		}


		ColoredEntity _colorEntity;

		private void Awake()
		{
			_colorEntity = GetComponent<ColoredEntity>();

			_colorEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);
		}

		private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
		{
			// The module is a struct handle, and assigning its color property changes the particle
			// system itself.
			var colorModule = _particles.colorOverLifetime;
			for (int i = 0; i < _configs.Length; i++)
			{
				EffectColorConfig config = _configs[i];
				// The first entry whose color matches wins. If no entry matches, the gradient
				// stays the same and Play is not called.
				if (config.EntityColor == args.NewColor)
				{
					colorModule.color = config.EffectColor;
					_particles.Play();
					break;
				}
			}
		}
	}
}
