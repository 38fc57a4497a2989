using NORLAFEN.Common;
using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Entered when the run fails. For the first half second it keeps simulating the character's
	/// movement and the camera, then does nothing more.
	/// </summary>
	public class RunStateFailedRun : StateBehaviour
	{
		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem;

		[SerializeField]
		private MapSystem _mapSystem;

		[SerializeField]
		private IntVariable _currentScore;

		private float _timer = 0.0f;

		public override void StateEntry ( )
		{
			base.StateEntry();
			Debug.Log("Run State - Failed Run");

			// Reset on every entry so each failed run gets the full half-second delay.
			_timer = 0.0f;

			CharacterInfo mainCharacter = _mainCharacterSystem.MainCharacter;

			// Prevent character from affecting the hoop color or score when they die.
			mainCharacter.Score.HoopColor = ColorType.None;
			mainCharacter.Score.FinishStreak();
		}

		// RunStateMachine does the update
		public override void StateUpdate()
		{
			base.StateUpdate();

			// Wait a bit 
			if(_timer < 0.5f)
			{
				// We want to simulate the character's movement
				_mainCharacterSystem.MainCharacter.Motor.UpdateMovement();

				// We want to simulate the camera's movement
				_mainCharacterSystem.RunnerCameraController.UpdateCamera();

				_timer += Time.deltaTime;
				return;
			}
		}
	}
}
