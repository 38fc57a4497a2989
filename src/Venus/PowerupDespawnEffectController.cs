/*
 * Instantiates one PowerupDespawnEffect from the prefab at Awake under the chosen parent and
 * registers it with the entity and the optional coloring.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PowerupDespawnEffectController : MonoBehaviour
	{
		[Tooltip("If not set, it will use self as parent")]
		[SerializeField] private Transform _effectParent = null;
		[SerializeField] private EntityController _entity;

		[Tooltip("Can be null")]
		[SerializeField] private ColoredEntity _coloring = null;

		[SerializeField] private PowerupDespawnEffect _prefab;

		void Awake()
		{
			if (_prefab != null && _entity != null)
			{
				// With worldPositionStays false and zero local position and rotation, the effect
				// sits at the parent's origin.
				var instance = GameObject.Instantiate(_prefab, (_effectParent != null) ? _effectParent : this.transform, false);
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				instance.RegisterEntity(_entity, _coloring);
			}

		}

		private void Reset()
		{
			// Reset runs in the editor when the component is added or reset, filling the entity
			// from the same object.
			if (_entity == null)
			{
				_entity = GetComponent<EntityController>();
			}
		}
	}
}
