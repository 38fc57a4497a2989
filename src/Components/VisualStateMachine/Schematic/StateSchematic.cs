/*
 * Holds one state as plain data: a display name, the State type to create, field values,
 * behaviours and outgoing transitions, plus a unique ID that identifies the node. The private
 * constructor leaves the two factory methods below as the way to create one in code.
 */
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.VisualStateMachine.Instance;
using System;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
	public class StateSchematic : INode {
		public string name;
		public TransitionSchematic[] transitions = new TransitionSchematic[0];
		/// <summary>
		/// This field is marked as the object's JSON key.
		/// </summary>
		[SerializeField, JsonKey]
		string _uniqueId;
		public Type stateType;
		public SerializedField[] fields = new SerializedField[0];
		public SerializedStateBehaviour[] behaviours = new SerializedStateBehaviour[0];

		private StateSchematic() {
		}

		#region INODE

		public string UniqueID { get { return this._uniqueId; } }

		#endregion

		#region CONSTRUCTION
		/// <summary>
		/// Each new state gets a random GUID as its ID, so two states both named "New State" remain
		/// distinct.
		/// </summary>
		public static StateSchematic CreateNewState() {
			StateSchematic state = new StateSchematic();
			state._uniqueId = System.Guid.NewGuid().ToString();
			state.name = "New State";
			state.stateType = typeof(State);
			return state;
		}

		/// <summary>
		/// The fixed string "InitialState" serves as both ID and name. This lets
		/// StateMachineSchematic.Construct find the initial state by comparing built state IDs,
		/// which are taken from names, with this ID.
		/// </summary>
		public static StateSchematic CreateInitialState() {
			StateSchematic state = new StateSchematic();
			state._uniqueId = "InitialState";
			state.name = "InitialState";
			state.stateType = typeof(State);
			return state;
		}
		#endregion
	}
}
