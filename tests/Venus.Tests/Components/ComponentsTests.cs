using System;
using System.Collections.Generic;
using System.Linq;
using NORLAFEN.Components.Events;
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.Pooling;
using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.Components.VisualStateMachine.Schematic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Fsm = NORLAFEN.Components.StateMachines;

namespace Venus.Tests.Components
{
	public class JsonTests
	{
		private class Level
		{
			[SerializedAs("title")] public string Title = "untitled";
			public int Lives = 3;
			public Stage[] Stages;
			public Cell[] Cells;
			[SerializeField] private float _speed = 1f;
			public float Speed { get => _speed; set => _speed = value; }

			public class Stage { public string Name; public Stage Next; }
			public struct Cell { public int X, Y; }
		}

		[Fact]
		public void RoundTripKeepsNestedArraysAndPrivateFieldsAndReadsOnlyKnownKeys()
		{
			var level = new Level { Title = "Tower", Lives = 5, Speed = 2.5f, Cells = new[] { new Level.Cell { X = 1, Y = 2 } } };
			level.Stages = new[] { new Level.Stage { Name = "a", Next = new Level.Stage { Name = "b" } } };

			string json = JsonApi.Serialize(level);
			Assert.Contains("\"title\":\"Tower\"", json);
			var read = JsonApi.Deserialize<Level>(json);
			Assert.Equal(("Tower", 5, 2.5f), (read.Title, read.Lives, read.Speed));
			Assert.Equal(("a", "b"), (read.Stages[0].Name, read.Stages[0].Next.Name));
			Assert.Equal(2, read.Cells[0].Y);

			var partial = JsonApi.Deserialize<Level>("{\"title\":\"Hut\",\"Unknown\":{\"x\":[1]}}");
			Assert.Equal(("Hut", 3, 1f), (partial.Title, partial.Lives, partial.Speed));
		}
	}

	public class VisualStateMachineTests : EngineTest
	{
		public class CountingBehaviour : StateBehaviour
		{
			public int Speed, Entries, Updates;
			public override void StateEntry() { Entries++; }
			public override void StateUpdate() { Updates++; }
		}

		[Fact]
		public void SchematicReadBackFromJsonBuildsAMachineThatMovesOnItsTrigger()
		{
			var schematic = new StateMachineSchematic();
			var go = new ParameterSchematic { name = "Go", type = typeof(TriggerParameter) };
			var running = StateSchematic.CreateNewState();
			running.name = "Running";
			running.behaviours = new[] { new SerializedStateBehaviour { behaviourType = typeof(CountingBehaviour), fields = new[] { new SerializedField { id = "Speed", type = typeof(int), value = 3 } } } };
			var condition = new ConditionSchematic { type = typeof(TriggerCondition), fields = new[] { new SerializedField { id = "_inputParameter", type = typeof(TriggerParameter), value = go.UniqueID, isParameterReference = true } } };
			schematic.InitialState.transitions = new[] { new TransitionSchematic { startState = schematic.InitialState, endState = running, conditions = new[] { condition } } };
			schematic._states = new[] { schematic.InitialState, running };
			schematic._parameters = new[] { go };

			var container = ScriptableObject.CreateInstance<StateMachineSchematicContainer>();
			// Stored by Unity, the types name its assemblies.
			((IStateMachineSchematicContainerInternal)container).Json = JsonApi.Serialize(schematic.ToJson()).Replace("\"Venus\"", "\"Assembly-CSharp\"");
			StateMachine machine = container.Construct();
			machine.Evaluate();
			Assert.Equal("InitialState", machine.CurrentState.ID);

			machine.GetParameter<TriggerParameter>("Go").Set();
			machine.Update();
			Assert.Equal("Running", machine.CurrentState.ID);
			var behaviour = machine.GetBehaviours<CountingBehaviour>().Single();
			Assert.Equal((3, 1, 1), (behaviour.Speed, behaviour.Entries, behaviour.Updates));
		}
	}

	public class StateMachineTests
	{
		[Fact]
		public void TriggeredTransitionWithTheLowestPriorityValueIsTaken()
		{
			var machine = new Fsm.StateMachine("Door");
			var closed = new Fsm.SimpleState(machine, "Closed");
			var open = new Fsm.SimpleState(machine, "Open");
			var locked = new Fsm.SimpleState(machine, "Locked");
			var push = new Fsm.Trigger(machine, "Push");
			machine.InitialState.AddTransition(closed);
			closed.AddTransition(open, 1).RequireTrigger(push);
			closed.AddTransition(new Fsm.SimpleState(machine, "Jammed"), 3).RequireTrigger(push);
			closed.AddTransition(locked, 0).RequireTrigger(push);
			Fsm.Transition entered = null;
			locked.OnEntry += t => entered = t;

			machine.Evaluate();
			Assert.Same(closed, machine.CurrentState);
			push.Set();
			Assert.Same(locked, machine.CurrentState);
			Assert.Same(closed, entered.StartState);
			Assert.False(push.IsSet);
		}

		[Fact]
		public void EndlessTransitionsThrowTheLoopException()
		{
			var machine = new Fsm.StateMachine("Loop");
			var a = new Fsm.State(machine, "A");
			var b = new Fsm.State(machine, "B");
			machine.InitialState.AddTransition(a);
			a.AddTransition(b);
			b.AddTransition(a);
			Assert.Throws<Fsm.StateMachineTransitionLoopException>(() => machine.Evaluate());
		}
	}

	public class EventTypeTests : EngineTest
	{
		[Fact]
		public void AnimationPlayEventCallsItsListenerThroughTheInvoker()
		{
			var door = new GameObject("Door");
			var animation = door.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = "Open", length = 0.5f };
			var heard = new List<object>();
			var played = ScriptableObject.CreateInstance<BaseAnimationEventType>();
			UnityAction<object> listener = heard.Add;
			played.AddListener(door, listener);

			EngineHost.Run(2);
			Assert.Empty(heard);
			animation.Play();
			EngineHost.Run(2);
			Assert.Equal(new object[] { animation }, heard);
			Assert.NotNull(door.GetComponent<AnimationEventInvoker>());

			played.RemoveListener(door, listener);
			EngineHost.Run(40);
			animation.Play();
			EngineHost.Run(2);
			Assert.Single(heard);
		}
		[Fact]
		public void EventTriggerCallsBackWhenItsTargetFiresTheEvent()
		{
			var door = new GameObject("Door");
			var animation = door.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = "Open", length = 0.5f };
			var switchObject = new GameObject("Switch");
			switchObject.SetActive(false);
			var trigger = switchObject.AddComponent<NORLAFEN.Components.Events.EventTrigger>();
			Venus.Start.MainScene.Set(trigger, "_target", door);
			Venus.Start.MainScene.Set(trigger, "_eventType", ScriptableObject.CreateInstance<BaseAnimationEventType>());
			int calls = 0;
			Venus.Start.MainScene.Get<UnityEvent>(trigger, "_onCallback").AddListener(() => calls++);
			switchObject.SetActive(true);

			animation.Play();
			EngineHost.Run(2);
			Assert.Equal(1, calls);
		}
	}

	public class SpawnPoolTests : EngineTest
	{
		private class Crate : MonoBehaviour
		{
			public int Awakes;
			private void Awake() { Awakes++; }
		}

		[Fact]
		public void PoolReusesDespawnedInstancesPreloadsOverFramesAndWipes()
		{
			var prefab = EngineHost.MakePrefab(new GameObject("Crate")).AddComponent<Crate>();
			SpawnPool pool = PoolManager.Pools.Create("Crates");
			Crate first = pool.Spawn(prefab, new Vector3(1, 0, 0), Quaternion.identity);
			Assert.True(first.gameObject.activeSelf);
			Assert.Equal((1, 1f), (first.Awakes, first.transform.position.x));
			pool.Despawn(first.transform);
			Assert.False(first.gameObject.activeSelf);
			Assert.Same(pool.transform, first.transform.parent);
			Assert.Same(first, pool.Spawn(prefab));

			pool.GetPrefabPool(prefab.transform).preloadAmount = 3;
			PoolManager.BalancingBudgetMS = 0;
			PoolManager.BeginBalancing();
			EngineHost.Run(1);
			Assert.Equal(2, pool.transform.childCount);
			Assert.True(PoolManager.Working);
			Assert.True(EngineHost.RunUntil(() => !PoolManager.Working, 5));
			Assert.Equal(3, pool.transform.childCount);
			Assert.Equal(1, pool.GetComponentsInChildren<Crate>(true).Sum(c => c.Awakes));

			pool.WipeSpawnPool();
			EngineHost.Run(1);
			Assert.True(first == null);
			Assert.Equal(0, pool.transform.childCount);
		}
	}
}
