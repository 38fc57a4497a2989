/*
 * Spins an object about its up axis and eases its uniform scale toward a target. StartEffect
 * enables it and targets full size, EndEffect targets zero, and ResetEffect hides it at once and
 * disables it.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class StumbleStarEffect : MonoBehaviour
	{
		[SerializeField]
		private float _rotationSpeed = 180f;

		[SerializeField]
		private float _scaleSpeed = 2f;

		private float _scale;

		private float _targetScale;

		private float _angle;

		public void StartEffect()
		{
			_targetScale = 1f;
			base.enabled = true;
		}

		public void EndEffect()
		{
			_targetScale = 0f;
		}

		public void ResetEffect()
		{
			_targetScale = 0f;
			_scale = 0f;
			base.transform.localScale = Vector3.zero;
			base.enabled = false;
		}

		private void Update()
		{
			_angle += Time.deltaTime * _rotationSpeed;
			// Wraps the angle back below 360 so it does not grow without bound.
			while (_angle > 360f)
			{
				_angle -= 360f;
			}
			_scale = Mathf.Lerp(_scale, _targetScale, Time.deltaTime * _scaleSpeed);
			base.transform.localScale = Vector3.one * _scale;
			base.transform.localRotation = Quaternion.AngleAxis(_angle, Vector3.up);
			if (_scale <= 0f)
			{
				base.enabled = false;
			}
		}
	}
}
