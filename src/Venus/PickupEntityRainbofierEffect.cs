/*
 * Plays its particle system and its children whenever the linked colored entity turns Rainbow.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PickupEntityRainbofierEffect : MonoBehaviour
	{
		[Header("Components References")]
		[SerializeField] private ColoredEntity _colorEntity = null;

		[Header("Particle Systems")]
		[SerializeField] private ParticleSystem _particleController;

		void Awake()
		{
			_colorEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);
		}

		private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
		{
			// Other colors do nothing, so changing away from Rainbow leaves a running effect
			// playing.
			if(args.NewColor == ColorType.Rainbow)
			{
				_particleController.Play(true);
			}
		}
	}
}
