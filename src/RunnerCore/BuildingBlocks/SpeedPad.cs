/*
 * Gives any character entering its CharacterTrigger a fixed speed boost of _speed.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class SpeedPad : MonoBehaviour
	{
		[SerializeField]
		float _speed = 50;

		void Awake()
		{
			var trigger = GetComponent<CharacterTrigger>();
			trigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
		}

		/// <summary>
		/// In the editor, Reset adds the CharacterTrigger that Awake looks up, if the object has
		/// none.
		/// </summary>
		void Reset()
		{
			var trigger = GetComponent<CharacterTrigger>();
			if(trigger == null)
			{
				gameObject.AddComponent<CharacterTrigger>();
			}
		}

		void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
		{
			if (motor != null)
			{
				motor.SetFixedSpeedBoost(_speed);
			}
		}

		public float Additive
		{
			get { return _speed; }
		}
	}
}
