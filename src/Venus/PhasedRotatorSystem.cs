/*
 * Asset-based system that spins every registered target about one axis. Each target's angle is
 * offset by its z position, so rotators along the track turn out of step like a wave.
 * UpdateRotations advances a shared clock by the frame time on every call, so it is meant to be
 * called once per frame.
 */
using NORLAFEN.Common;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus
{
	[CreateAssetMenu(menuName = "Venus/Systems/Phased Rotator System")]
	public class PhasedRotatorSystem : ScriptableObjectSystem
	{
		private struct PhasedRotatorData
		{
			public Transform Transform;
			public float PositionZ;
		}

		[SerializeField] private Vector3 _rotationAxis = Vector3.up;
		[SerializeField] private float _speed = 120f;
		[SerializeField] private float _distancePhaseFactor = 7f;

		private double _time;
		private List<PhasedRotatorData> _rotators = new List<PhasedRotatorData>();

		private void OnEnable()
		{
			_time = 0;
		}

		public void Register(PhasedRotator rotator)
		{
			if (rotator.Target == null)
			{
				Debug.LogWarning($"Missing target on {rotator.name}", rotator);
				return;
			}
			// z is captured once at registration, so moving the target later does not change its
			// phase.
			_rotators.Add(new PhasedRotatorData { Transform = rotator.Target, PositionZ = rotator.Target.position.z });
		}

		public void Unregister(PhasedRotator rotator)
		{
			// Entries are located by target transform, not by rotator instance.
			_rotators.RemoveUnorderedAt(_rotators.FindIndex((data) => data.Transform == rotator.Target));
		}

		public void UpdateRotations()
		{
			_time += Time.deltaTime;

			for (int n = 0; n < _rotators.Count; n++)
			{
				PhasedRotatorData rotatorData = _rotators[n];
				// For example, z 10, factor 7, time 1 s and speed 120 give 70 + 120 = 190 degrees.
				rotatorData.Transform.rotation = Quaternion.AngleAxis(rotatorData.PositionZ * _distancePhaseFactor + (float)(_time * _speed), _rotationAxis);
			}
		}
	}
}
