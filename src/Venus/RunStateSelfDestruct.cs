using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.RunnerCore.BuildingBlocks;

using NORLAFEN.RunnerCore.Powers;
using UnityEngine;
using NORLAFEN.Venus.Analytics;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Tears down the run: removes powers, removes the character and the level, closes the stats
	/// session, then destroys the state machine.
	/// </summary>
	public class RunStateSelfDestruct : StateBehaviour
	{
		[SerializeField]
		private RunStateMachine _runStateMachine;

		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem;

		[SerializeField]
		private PowerSystem _powerSystem;

		[SerializeField]
		private RepeatingLevelGeneratorSystem _levelGen;

		[SerializeField]
		private RunStatsTracker _statsTracker;

		public override void StateEntry()
		{
			base.StateEntry();
			Debug.Log("Run State - SelfDestruct");

			_powerSystem.RemoveAllPowers();

			// Prevent character from affecting the hoop color or score when they die.
			_mainCharacterSystem.MainCharacter.Score.HoopColor = ColorType.None;
			_mainCharacterSystem.MainCharacter.Score.FinishStreak();

			// Unspawn the character
			_mainCharacterSystem.MainCharacter.CleanupCharacter();

			// Cleanup the level
			_levelGen.CleanUpLevel();
			// The level is cleaned up before it is unloaded.
			_levelGen.UnloadLevel();
			
			// Stats close before the state machine is destroyed. Destroying it comes last because
			// this state runs inside it.
			_statsTracker.RunSessionFinished();

			// Shut down the runstatemachine instance
			_runStateMachine.DestroyStateMachine();
		}

	}
}
