/*
 * Holds the character on the pad until the player taps, then launches it in a forced jump. On
 * entry it stores the motor, swallows swipe input, zeroes forward velocity and pulls the character
 * toward a placement point. A tap restores control and calls ForceJumpTo with the pad's height and
 * target speed.
 */
using UnityEngine;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class TapLaunchPad : MonoBehaviour, IJumpCurve
	{
		[SerializeField]
		CharacterTrigger _trigger;

		[SerializeField]
		float _targetSpeed = 40;

		[SerializeField]
		float _height = 10;

		[SerializeField]
		float _minDuration = 0.5f;

		[SerializeField]
		Vector3 _characterPlacement = new Vector3(0, 0, 1.5f);

		[SerializeField]
		float _endOffsetY = 0;

		float _timer = 0;

		CharacterMotor _motor = null;

		void Awake()
		{
			_trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
		}

		void OnEnable()
		{
			NorlafenInput.Instance.OnSingleTap += NorlafenInput_OnSingleTap;
		}

		void OnDisable()
		{
			NorlafenInput.Instance.OnSingleTap -= NorlafenInput_OnSingleTap;
		}

		void NorlafenInput_OnSingleTap()
		{
			// finish up motion
			if (_motor != null)
			{
				_motor.InputHandlerOverride = null;
				_motor.CanAccelerateForward = true;

				_motor.ForceJumpTo(transform.position.z, transform.position.y, _height, _targetSpeed);
				// Clearing the motor ends the pull in Update and makes later taps do nothing until
				// the next entry.
				_motor = null;
			}
		}

		void Trigger_OnCharacterEnter(CharacterMotor motor)
		{
			// set up
			_motor = motor;
			_motor.InputHandlerOverride = ProcessInputOverride;
			_motor.Velocity.z = 0;
			_motor.CanAccelerateForward = false;
			
			// platform movement
			_timer = 0;
			// Re-enables the component so Update runs the pull even if the component had been
			// disabled.
			enabled = true;
		}

		bool ProcessInputOverride(CharacterMotor motor, SwipeDir dir)
		{
			// eat all inputs
			return false;
		}

		void Update()
		{
			if(_motor != null && _timer < _minDuration)
			{
				_timer += Time.deltaTime;
				var pos = transform.position + _characterPlacement;
				// Lerp starts from the character's current position each frame with t = _timer /
				// _minDuration, so the motion eases in and lands on the target once t reaches 1.
				_motor.Teleport(Vector3.Lerp(_motor.WorldPlacerPosition, pos, _timer / _minDuration));
			}
		}

		public float Speed
		{
			get { return _targetSpeed; }
		}

		public float Height
		{
			get { return _height; }
		}

		public float EndOffsetY
		{
			get { return _endOffsetY; }
		}
	}
}
