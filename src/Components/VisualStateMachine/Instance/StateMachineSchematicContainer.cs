/*
 * Keeps a state machine schematic as a serialized JSON string plus a reference collection, turns
 * them into a StateMachineSchematic when needed, and builds StateMachine instances from it. The
 * parsed schematic is cached on the asset, and the same reference collection feeds both parsing
 * and construction.
 */
using NORLAFEN.Components.VisualStateMachine.Schematic;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
	public class StateMachineSchematicContainer : ScriptableObject, IStateMachineSchematicContainerInternal {
		[SerializeField, HideInInspector] string _json = string.Empty;
		string IStateMachineSchematicContainerInternal.Json { get { return _json; } set { _json = value; } }
		[SerializeField, HideInInspector] RuntimeReferenceCollection _references;
		RuntimeReferenceCollection IStateMachineSchematicContainerInternal.References { get { return _references; } }

		private StateMachineSchematic _cachedSchematic;
		/// <summary>
		/// Passing true re-parses _json and replaces the cache. Otherwise the first parsed result
		/// is reused for every later call.
		/// </summary>
		public StateMachineSchematic DeserializeSchematic(bool forceToNotUseCachedSchematic = false) {
			if (!forceToNotUseCachedSchematic && _cachedSchematic != null) {
				return _cachedSchematic;
			}
			return _cachedSchematic = StateMachineSchematic.Deserialize(_json, _references);
		}

		/// <summary>
		/// Builds through ConstructInactive and then enables the machine. A null result, meaning no
		/// schematic could be obtained, is returned unchanged.
		/// </summary>
		public StateMachine Construct(bool forceToNotUseCachedSchematic = false) {
			var state = ConstructInactive(forceToNotUseCachedSchematic);
			if (state != null) {
				state.SetEnabled(true);
			}
			return state;
		}

		public StateMachine ConstructInactive(bool forceToNotUseCachedSchematic = false) {
			var schematic = DeserializeSchematic(forceToNotUseCachedSchematic);
			if (schematic == null) {
				return null;
			}
			return schematic.Construct(_references);
		}
	}
}
