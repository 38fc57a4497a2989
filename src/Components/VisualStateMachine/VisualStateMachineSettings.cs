using System.IO;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine {
	/// <summary>
	/// Settings for the visual state machine.
	/// </summary>
	public class VisualStateMachineSettings {
		/// <summary>
		/// Relative to Assets, so the default maps to Assets/Resources/VisualStateMachine.
		/// </summary>
		[Tooltip("The data path where to save staet machine files. Path is relative to Assets folder.")]
		public string DataPath = "Resources/VisualStateMachine";
	}
}
