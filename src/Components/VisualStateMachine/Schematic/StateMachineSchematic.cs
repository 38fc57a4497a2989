/*
 * Describes a state machine as plain data (parameters, states with fields and behaviours, and
 * transitions with conditions) and builds live StateMachine objects from it by reflection.
 * Construct creates parameters first, then states whose fields may point at those parameters, then
 * sets the initial state. Transitions are wired last, because they look up their start and end
 * states among the states already built. Each field value comes from a SerializedField entry that
 * is a literal value, a parameter reference, an injected runtime reference or a nested object
 * filled recursively. The same data is exposed to the graph editor as nodes and edges and can be
 * written to JSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.VisualStateMachine.Instance;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
	public class StateMachineSchematic : IGraphReader, IRestrictedGraphWriter {
		public string SchematicGuid = null;

		/// <summary>
		/// The constructor also makes this object the first entry of _states.
		/// </summary>
		[SerializeField, JsonSerializeKeyOnly]
		StateSchematic _initialState;
		public StateSchematic[] _states;
		public ParameterSchematic[] _parameters;
		/// <summary>
		/// Runtime references read by SetField for injected fields. It is only set while
		/// Construct(injected) runs and is cleared before that method returns.
		/// </summary>
		RuntimeReferenceCollection _injected;

		#region CONSTRUCTION
		/// <summary>
		/// A new schematic starts with exactly one state, the initial state, and no parameters.
		/// </summary>
		public StateMachineSchematic() {
			_initialState = StateSchematic.CreateInitialState();
			_states = new StateSchematic[] { _initialState };
			_parameters = new ParameterSchematic[0];
		}

		public StateSchematic InitialState { get { return _initialState; } }

		public StateMachine Construct() {
			return this.Construct(RuntimeReferenceCollection.Empty);
		}

		/// <summary>
		/// The references are stored in a field so that the recursive SetField can reach them
		/// without passing them through every call.
		/// </summary>
		public StateMachine Construct(RuntimeReferenceCollection injected) {
			this._injected = injected;
			//generate guid if not yet done (this should only ever happen once)
			if (SchematicGuid == null) {
				SchematicGuid = Guid.NewGuid().ToString();
			}

			Type stateMachineType = typeof(StateMachine);
			// The true argument allows a non-public parameterless constructor of StateMachine to
			// be used.
			StateMachine stateMachine = Activator.CreateInstance(stateMachineType, true) as StateMachine;
			var stateInternal = (IStateMachineInternal) stateMachine;

			// The GUID is generated once and kept on this instance, so every machine built from
			// the same schematic object gets the same ID.
			stateMachine.SetID(SchematicGuid);

			Parameter[] parameters = new Parameter[_parameters.Length];
			for (int i = 0; i < parameters.Length; i++) {
				ParameterSchematic pScheme = _parameters[i];
				// pScheme.type must be a Parameter type with a public parameterless constructor.
				Parameter parameter = Activator.CreateInstance(pScheme.type) as Parameter;
				var paramInternal = (IParameterInternal) parameter;

				paramInternal.SetID(pScheme.UniqueID);
				paramInternal.SetName(pScheme.name);
				paramInternal.SetParentStateMachine(stateMachine);
				foreach (var field in pScheme.fields) {
					// An empty parameter array is passed here, so a parameter field marked as a
					// parameter reference resolves to null. Parameters cannot point at one
					// another.
					SetField(pScheme.type, parameter, field, new Parameter[0]);
				}
				parameters[i] = parameter;
			}
			stateInternal.SetParameters(parameters);

			// States are built in _states order, so states[i] belongs to _states[i]. The
			// transition loop below relies on this index pairing.
			State[] states = new State[_states.Length];
			for (int i = 0; i < states.Length; i++) {
				StateSchematic sScheme = _states[i];
				State state = this.ConstructStateWithoutTransitions(sScheme, parameters);
				states[i] = state;
			}
			stateInternal.SetStates(states);

			// Array.Find returns null if no built state has the initial schematic's UniqueID as
			// its ID. Built states take their ID from the schematic name, so this lookup succeeds
			// for the default initial state, whose name and UniqueID are both "InitialState".
			stateInternal.InitializeState(Array.Find(states, s => s.ID == this._initialState.UniqueID));

			// This runs only after all states exist, so a transition can point at any state,
			// including one later in the array.
			for (int i = 0; i < states.Length; i++) {
				this.ConstructTransitions(_states[i], states[i], parameters, states);
			}

			this._injected = null;
			return stateMachine;
		}

		public static StateMachineSchematic Deserialize(string json, RuntimeReferenceCollection runtimeReferences) {
			StateMachineSchematic schematic = null;
			schematic = JsonApi.Deserialize<StateMachineSchematic>(json, GetFreshJsonContext(runtimeReferences));
			return schematic;
		}

		/// <summary>
		/// Each call creates a new context with custom handling for Type values and for single
		/// SerializedField entries or arrays of them. The field serializers are bound to the given
		/// references.
		/// </summary>
		public static JsonContext GetFreshJsonContext(RuntimeReferenceCollection injected) {
			JsonContext context = new JsonContext();

			context.CustomSerializers.AddSerializer(typeof(Type), new TypeSerializer());
			context.CustomSerializers.AddSerializer(typeof(SerializedField), new SerializedFieldSerializer(injected));
			context.CustomSerializers.AddSerializer(typeof(SerializedField[]), new SerializedFieldSerializer(injected));

			return context;
		}

		State ConstructStateWithoutTransitions(StateSchematic scheme, Parameter[] parameters) {
			Type stateType = scheme.stateType;
			// stateType must have a public parameterless constructor.
			State state = Activator.CreateInstance(stateType) as State;

			IStateInternal stateInternal = state as IStateInternal;
			// The built state's ID is the schematic's name, not its UniqueID. Transitions below
			// find states by this same name, and Array.Find takes the first match, so duplicate
			// names resolve to the earliest state.
			stateInternal.SetID(scheme.name);

			foreach (SerializedField field in scheme.fields) {
				//set values on state using reflection
				this.SetField(stateType, state, field, parameters);
			}

			// Behaviours keep schematic order. Each behaviour gets its owner state and its ID
			// before its fields are set.
			StateBehaviour[] behaviours = new StateBehaviour[scheme.behaviours.Length];
			for (int i = 0; i < scheme.behaviours.Length; i++) {
				SerializedStateBehaviour bScheme = scheme.behaviours[i];

				var behaviour = (StateBehaviour) Activator.CreateInstance(bScheme.behaviourType);
				var behaviourInternal = (IStateBehaviourInternal) behaviour;
				behaviourInternal.SetOwner(state);
				behaviourInternal.SetUniqueID(bScheme.UniqueID);

				foreach (SerializedField field in bScheme.fields) {
					this.SetField(bScheme.behaviourType, behaviour, field, parameters);
				}

				behaviours[i] = behaviour;
			}
			stateInternal.SetBehaviours(behaviours);

			return state;
		}

		/// <summary>
		/// Builds one Transition per TransitionSchematic, in order, and hands the whole array to
		/// the state at once.
		/// </summary>
		void ConstructTransitions(StateSchematic stateScheme, IStateInternal state, Parameter[] parameters, State[] states) {
			Transition[] transitions = new Transition[stateScheme.transitions.Length];

			for (int i = 0; i < stateScheme.transitions.Length; i++) {
				TransitionSchematic tScheme = stateScheme.transitions[i];

				Transition transition = this.ConstructTransition(tScheme, parameters, states);
				transitions[i] = transition;
			}

			state.SetTransitions(transitions);
		}

		Transition ConstructTransition(TransitionSchematic scheme, Parameter[] parameters, State[] states) {
			var transition = Activator.CreateInstance(typeof(Transition)) as Transition;
			var tInternal = (ITransitionInternal) transition;
			tInternal.SetPriority(scheme.Priority);

			Condition[] conditions = new Condition[scheme.conditions.Length];
			for (int i = 0; i < conditions.Length; i++) {
				ConditionSchematic cScheme = scheme.conditions[i];
				var cond = (Condition) Activator.CreateInstance(cScheme.type);
				((IConditionInternal) cond).SetID(cScheme.UniqueID);

				foreach (var field in cScheme.fields) {
					SetField(cScheme.type, cond, field, parameters);
				}

				conditions[i] = cond;
			}
			tInternal.SetConditions(conditions);

			// Start and end states are resolved by name against the built states. A name with no
			// match leaves that end as null.
			State startState = Array.Find(states, s => s.ID == scheme.startState.name);
			State endState = Array.Find(states, s => s.ID == scheme.endState.name);
			tInternal.SetStartState(startState);
			tInternal.SetEndState(endState);

			return transition;
		}

		/// <summary>
		/// Looks up a public or non-public instance field named field.id on objType and assigns a
		/// value chosen by the entry's flags. The checks run in this order: parameter reference,
		/// then plain or injected value, then nested object. A missing field is logged and skipped
		/// rather than thrown. For example, an entry with isParameterReference set and value
		/// "speed" receives the parameter whose ID is "speed", or null if there is none.
		/// </summary>
		void SetField(Type objType, object obj, SerializedField field, Parameter[] parameters) {
			FieldInfo fieldInfo = objType.GetField(field.id, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			if (fieldInfo == null) {
				Log.VisualStateMachine.LogErrorFormat("Could not find field \"{0}\". Ignoring.", field.id);
				return;
			}

			object value;
			if (field.isParameterReference) {
				value = Array.Find(parameters, p => p.ID == (field.value as string));
			} else if (!field.hasSubFields) {
				value = field.value;

				// For an injected field, the stored value is a unique ID that is looked up in
				// _injected instead of being used directly.
				if (field.useInjection) {
					var uniqueId = field.value as string;
					object injectedValue = _injected.Get(uniqueId);
					// The cast to UnityEngine.Object uses Unity's overloaded ==, which also
					// reports destroyed objects as null. Such values are replaced with a real
					// null.
					if ((UnityEngine.Object) injectedValue == null) {
						injectedValue = null;
					}
					value = injectedValue;
				}

			} else {
				//field is not a prefab but a class, create an instance of it and call set field recursively
				value = Activator.CreateInstance(field.type);
				// Each nested entry is applied to the new instance using field.type. The instance
				// is assigned to the outer field only after all entries are set. A null sub-field
				// array is logged and leaves the outer field untouched.
				SerializedField[] subFields = field.value as SerializedField[];
				if (subFields == null) {
					Log.VisualStateMachine.LogErrorFormat("Subfields are null in field {0}", field.id);
					return;
				}
				foreach (SerializedField subField in subFields) {
					SetField(field.type, value, subField, parameters);
				}
			}

			fieldInfo.SetValue(obj, value);
		}
		#endregion

		#region GRAPH EDITOR I/O
		/// <summary>
		/// Every editing call is refused: creation returns null, deletion returns false, and the
		/// matching Can* checks below all return false.
		/// </summary>
		public INode CreateNode() {
			return null;
		}

		public bool DeleteNode(INode n) {
			return false;
		}

		public IEdge CreateEdge(INode from, INode to) {
			return null;
		}

		public bool DeleteEdge(IEdge e) {
			return false;
		}

		/// <summary>
		/// The state schematics themselves serve as the graph nodes.
		/// </summary>
		public IEnumerable<INode> GetNodes() {
			return _states;
		}

		/// <summary>
		/// The edges are every transition of every state, gathered state by state in _states order.
		/// </summary>
		public IEnumerable<IEdge> GetEdges() {
			List<IEdge> edges = new List<IEdge>();
			foreach (StateSchematic state in _states) {
				foreach (TransitionSchematic transition in state.transitions) {
					edges.Add(transition);
				}
			}
			return edges;
		}

		/// <summary>
		/// Adds serializers for IGraphReader and INode on top of a fresh context, then
		/// reflection-serializes this object into a JSON dictionary. _injected is only non-null
		/// during Construct, so a call made at any other time passes null references to the field
		/// serializers.
		/// </summary>
		public JsonDict ToJson() {
			JsonContext context = GetFreshJsonContext(_injected);
			context.CustomSerializers.AddSerializer(typeof(IGraphReader), new MetaGraph.MetaGraphSerializer<StateMachineSchematic>());
			context.CustomSerializers.AddSerializer(typeof(INode), new MetaNode.MetaNodeSerializer());

			return JsonApi.ReflectionSerializeDom<StateMachineSchematic>(this, context) as JsonDict;
		}

		public bool CanCreateNode() {
			return false;
		}

		public bool CanCreateEdge(INode from, INode to) {
			return false;
		}

		public bool CanDeleteNode(INode node) {
			return false;
		}

		public bool CanDeleteEdge(IEdge edge) {
			return false;
		}
		#endregion
	}
}
