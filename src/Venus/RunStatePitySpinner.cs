/*
 * Logs entry into the pity spinner state and stops the main character's motor.
 */
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class RunStatePitySpinner : StateBehaviour
	{
		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem;

		public override void StateEntry()
		{
			base.StateEntry();
			Debug.Log("Run State - PitySpinner");
			_mainCharacterSystem.StopMotor();
		}
	}
}
