/*
 * On character entry, passes EnterTreadmill the pad position plus the _treadmillCenter offset,
 * together with the exit speed.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class TreadmillPad : MonoBehaviour 
	{
		[SerializeField]
		CharacterTrigger _trigger;

		[SerializeField]
		private float _exitSpeed = 40;

		[SerializeField]
		private Vector3 _treadmillCenter = new Vector3(0, 0, 1.5f);

		void Awake()
		{
			_trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
		}

		void Trigger_OnCharacterEnter(CharacterMotor motor)
		{
			motor.EnterTreadmill(transform.position + _treadmillCenter, _exitSpeed);
		}
	}
}
