using System;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;
using Venus.Start;

namespace Venus.Tests.RunnerCore
{
	/// <summary>What a run's scene and prefabs hold: chunks of blocks and the character with its motor and states.</summary>
	internal static class Runner
	{
		/// <summary>A chunk with blocks (cell position, cell size); a prefab asset or a live chunk at the origin.</summary>
		public static Chunk MakeChunk(bool prefab, int depth, (Vector3i cell, Vector3i size)[] blocks, Action<Transform> build = null)
		{
			var go = new GameObject("Chunk");
			if (prefab) EngineHost.MakePrefab(go); else go.SetActive(false);
			foreach (var (cell, size) in blocks)
			{
				var blockObject = new GameObject("Block");
				blockObject.transform.SetParent(go.transform, false);
				blockObject.transform.localPosition = WorldConstants.WorldFromCellPosition(cell);
				MainScene.Set(blockObject.AddComponent<Block>(), "_size", size);
			}
			build?.Invoke(go.transform);
			var chunk = go.AddComponent<Chunk>();
			MainScene.Set(chunk, "_chunkBlockRenderer", go.GetComponent<ChunkBlockRenderer>());
			chunk.Info = new Chunk.ChunkInfo { ExitAnchorOffset = new Vector3i(0, 0, depth), BoundarySlots = new ChunkBoundarySlot[0] };
			go.SetActive(true);
			return chunk;
		}

		/// <summary>Three lanes of flat ground, its top at y = 0, from z = -6 to the given length.</summary>
		public static Chunk MakeGround(int cells = 100, params (Vector3i cell, Vector3i size)[] obstacles)
		{
			var blocks = new (Vector3i, Vector3i)[obstacles.Length + 1];
			blocks[0] = (new Vector3i(-1, -1, -2), new Vector3i(3, 1, cells + 2));
			obstacles.CopyTo(blocks, 1);
			return MakeChunk(false, cells, blocks);
		}

		public static CharacterMotor MakeCharacter(Vector3 feet)
		{
			var go = new GameObject("Character");
			go.SetActive(false);
			go.layer = Layers.Character.Value;
			var motor = go.AddComponent<CharacterMotor>();
			go.AddComponent<Rigidbody>();
			foreach (var state in new[] { typeof(RunningState), typeof(JumpingState), typeof(DeterministicJumpingState), typeof(FallingState),
				typeof(DivingState), typeof(RollingState), typeof(TeleportingState), typeof(TreadmillingState), typeof(WallClimpingState) })
				go.AddComponent(state);
			MainScene.Set(go.GetComponent<RollingState>(), "_events", go.GetComponent<CharacterMotorEvents>());
			MainScene.Set(go.GetComponent<TeleportingState>(), "_events", go.GetComponent<CharacterMotorEvents>());
			motor.Config = ScriptableObject.CreateInstance<CharacterMotorConfig>();
			go.SetActive(true);
			motor.Teleport(feet + Vector3.up * 0.05f);
			motor.ResetMotor();
			return motor;
		}

		/// <summary>Runs frames with the motor's tick after each (as the run's play state does), until done or the count.</summary>
		public static int Run(CharacterMotor motor, int frames, Func<bool> done = null)
		{
			for (int i = 0; i < frames; i++)
			{
				if (done != null && done()) return i;
				EngineHost.Frame();
				motor.UpdateMovement();
			}
			return frames;
		}
	}
}
