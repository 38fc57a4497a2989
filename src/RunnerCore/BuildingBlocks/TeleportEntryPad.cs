/*
 * Sends an entering character to the linked TeleportExitPad's position through EnterTeleporting,
 * and draws a line to that exit in the editor.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class TeleportEntryPad : MonoBehaviour 
	{
		[SerializeField]
		private CharacterTrigger _characterTrigger;

		[SerializeField]
		private TeleportExitPad _exitPad;

		private void Awake() {
			_characterTrigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
		}

		private void CharacterTrigger_OnCharacterEnter(CharacterMotor motor) {
			// Both checks log a warning tied to this object and skip the teleport instead of
			// throwing.
			if(_exitPad == null) {
				Debug.LogWarning("Player entered teleporter with no exit - won't perform teleport.", gameObject);
				return;
			}

			if(motor == null) {
				Debug.LogWarning("Player entered teleporter but CharacterMoter did not get parsed correctly - won't perform teleport.", gameObject);
				return;
			}

			motor.EnterTeleporting(_exitPad.transform.position);
		}

		private void OnDrawGizmos() {
			if(_exitPad == null) {
				return;
			}

			// The gizmo colour is shared, so it is restored after drawing.
			var origColor = Gizmos.color;
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, _exitPad.transform.position);
			Gizmos.color = origColor;
		}
	}
}
