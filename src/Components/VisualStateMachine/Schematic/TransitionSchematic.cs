/*
 * Holds one edge of the state graph as plain data: start and end state, a priority and a list of
 * condition schematics. Both states are serialized by key only.
 */
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Json;
using System;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
	public class TransitionSchematic : IEdge {
		[JsonSerializeKeyOnly]
		public StateSchematic startState;

		[JsonSerializeKeyOnly]
		public StateSchematic endState;

		[SerializeField]
		private int priority;

		[SerializeField]
		private string _uniqueId;

		public ConditionSchematic[] conditions = new ConditionSchematic[0];

		#region IEdge

		public int Priority { get { return this.priority; } }

		public INode From { get { return this.startState; } }

		public INode To { get { return this.endState; } }

		/// <summary>
		/// If no ID was deserialized, a GUID is generated on first read and kept, so later reads
		/// return the same value.
		/// </summary>
		public string UniqueID { get { return _uniqueId ?? (_uniqueId = Guid.NewGuid().ToString()); } }

		#endregion

		#region OVERRIDE
		/// <summary>
		/// Produces text such as "Idle -&gt; Run" from the two state names.
		/// </summary>
		public override string ToString() {
			return string.Format("{0} -> {1}", startState.name, endState.name);
		}
		#endregion
	}
}
