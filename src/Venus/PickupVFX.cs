/*
 * Swaps the back-glow mesh material to the one configured for the entity's new color whenever the
 * color changes.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PickupVFX : MonoBehaviour
	{
		[Serializable]
		private class ColorConfig
		{
			public ColorType EntityColor;
			public Material glowColorMaterial;
		}

		[Header("Component References")]
		[SerializeField] private ColoredEntity _coloredEntity = null;

		[Header("Mesh")]
		[SerializeField] private MeshRenderer _backGlow = null;

		[Header("Configurations")]
		[SerializeField] private ColorConfig[] _configs;

		void Awake()
		{
			_coloredEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);

		}

		private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
		{
			var backGlow = _backGlow;
			for (int i = 0; i < _configs.Length; i++)
			{
				var config = _configs[i];

				// The first matching entry wins. A color with no entry keeps the current material.
				if (config.EntityColor == args.NewColor)
				{
					backGlow.material = config.glowColorMaterial;
					break;
				}
			}
		}
	}
}
