/*
 * On entering the succeeded-run state, logs it and closes the main character's current scoring
 * streak. Unlike the failed-run state, it leaves the hoop color unchanged.
 */
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class RunStateSucceededRun : StateBehaviour
	{
        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem;

        [SerializeField]
        private MapSystem _mapSystem;
        
        [SerializeField]
        private StarTrackerSystem _starTrackerSystem;
        
        [SerializeField]
        private IntVariable _currentScore;

		public override void StateEntry ( )
		{
		    base.StateEntry();
			Debug.Log("Run State - Succeeded Run");

			CharacterInfo mainCharacter = _mainCharacterSystem.MainCharacter;

            mainCharacter.Score.FinishStreak();
		}

	}
}
