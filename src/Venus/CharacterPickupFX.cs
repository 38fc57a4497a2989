/*
 * Flashes a model on entity pickup. Awake subscribes to the assigned CharacterInfo and hides the
 * model by zeroing its scale. Each pickup turns the model to a random angle about the forward
 * axis, then runs a DOTween sequence: grow to _flashScale, hold for _flashDuration, shrink back to
 * zero.
 */
using DG.Tweening;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class CharacterPickupFX : MonoBehaviour
	{
		[SerializeField]
		private CharacterInfo _info;

		[SerializeField]
		private Transform _modelRoot;

		[SerializeField]
		private float _flashScale = 1.2f;

		[SerializeField]
		private float _flashDuration = 0.05f;

		[SerializeField]
		private float _flashScaleDuration = 0.05f;

		private void Awake()
		{
			_info.OnEntityPickedUp.AddListener(Character_OnEntityPickedUp);
			_modelRoot.localScale = Vector3.zero;
		}

		private void Character_OnEntityPickedUp(UnityEventEntityPickedUp.EventArgs args)
		{
			// Random.Range with int arguments excludes the upper bound, so the angle is a whole
			// degree from 0 to 359.
			_modelRoot.localRotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(_modelRoot.DOScale(Vector3.one * _flashScale, _flashScaleDuration));
			sequence.AppendInterval(_flashDuration);
			sequence.Append(_modelRoot.DOScale(Vector3.zero, _flashScaleDuration));
			sequence.Play();
		}
	}
}
