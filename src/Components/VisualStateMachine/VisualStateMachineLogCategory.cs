/*
 * Log category labelled "VisualStateMachine". Constructing one registers it as
 * Log.VisualStateMachine, replacing any earlier instance, and it reports this namespace as its
 * callstack prefix.
 */
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.VisualStateMachine {
	public class VisualStateMachineLogCategory : LogCategory {

		public VisualStateMachineLogCategory(int categoryId) : base(categoryId) {
			this.CategoryText = "VisualStateMachine";
			Log.VisualStateMachine = this;
		}

		public override string[] GetCallstackPrefixes() {
			return new string[] {
				"NORLAFEN.Components.VisualStateMachine."
			};
		}
	}
}
