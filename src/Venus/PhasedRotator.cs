/*
 * Resets its target's rotation and registers with the shared PhasedRotatorSystem while enabled,
 * unregistering when disabled.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PhasedRotator : MonoBehaviour
	{
		[SerializeField] private Transform _target = null;
		[SerializeField] private PhasedRotatorSystem _system = null;

		public Transform Target
		{
			get
			{
				return _target;
			}
		}

		private void OnEnable()
		{
			Target.rotation = Quaternion.identity;
			_system.Register(this);
		}

		private void OnDisable()
		{
			_system.Unregister(this);
		}
	}
}
