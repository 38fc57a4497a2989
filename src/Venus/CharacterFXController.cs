/*
 * Builds the character's effect components at startup. Awake clones each of the five assigned
 * prefabs under this transform, resets its local pose, and hands it the shared CharacterInfo so it
 * can subscribe to the character's events.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class CharacterFXController : MonoBehaviour
	{
		[SerializeField]
		private CharacterInfo _info;

		[SerializeField]
		private CharacterEntityPickupFX _entityPickupFXPrefab;

		[SerializeField]
		private CharacterStumbleVFX _stumbleFXPrefab;

		[SerializeField]
		private CharacterImpactVFX _impactFXPrefab;

		[SerializeField]
		private CharacterPowerupPickupFX _powerupFXPrefab;

		[SerializeField]
		private CharacterTrailFX _characterTrailFXPrefab;

		private void Awake()
		{
			InstantiatePrefab(_entityPickupFXPrefab).Initialize(_info);
			InstantiatePrefab(_stumbleFXPrefab).Initialize(_info);
			InstantiatePrefab(_impactFXPrefab).Initialize(_info);
			InstantiatePrefab(_powerupFXPrefab).Initialize(_info);
			InstantiatePrefab(_characterTrailFXPrefab).Initialize(_info);
		}

		/// <summary>
		/// The copy is parented with worldPositionStays false, then its local position and rotation
		/// are zeroed, so it sits at this object's origin whatever pose the prefab was saved with.
		/// </summary>
		private T InstantiatePrefab<T>(T prefab) where T : Component
		{
			T val = Object.Instantiate(prefab, base.transform, worldPositionStays: false) as T;
			val.transform.localPosition = Vector3.zero;
			val.transform.localRotation = Quaternion.identity;
			return val;
		}
	}
}
