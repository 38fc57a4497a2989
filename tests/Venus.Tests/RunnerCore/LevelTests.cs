using System;
using System.Collections.Generic;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.RunnerCore
{
	/// <summary>How levels are laid out: chunks placed and recycled, sections dealt, chunks randomized, the start's entities spawned and recycled.</summary>
	public class LevelTests : MetaTest
	{
		/// <summary>A chunk prefab of bare ground, so many cells deep, with what build puts on it (no entities).</summary>
		private static Chunk Bare(int cells, Action<Transform> build = null)
		{
			var root = EngineHost.MakePrefab(new GameObject("Chunk"));
			var ground = new GameObject("Ground");
			ground.transform.SetParent(root.transform, false);
			ground.transform.localPosition = WorldConstants.WorldFromCellPosition(new Vector3i(-1, -1, 0));
			MainScene.Set(ground.AddComponent<Block>(), "_size", new Vector3i(3, 1, cells));
			build?.Invoke(root.transform);
			var chunk = root.AddComponent<Chunk>();
			MainScene.Set(chunk, "_chunkBlockRenderer", root.GetComponent<ChunkBlockRenderer>());
			chunk.Info = new Chunk.ChunkInfo { ExitAnchorOffset = new Vector3i(0, 0, cells), BoundarySlots = new ChunkBoundarySlot[0] };
			return chunk;
		}

		private static NorlafenRandom Seeded() => new NorlafenRandom(new MTRandomGen(7, 0));

		private static SpawnPool MakePool(string name) => PoolManager.Pools.Create(name);

		private static List<Chunk> Deal(Section section, NorlafenRandom random)
		{
			var dealt = new List<Chunk>();
			section.PrepareSection(random);
			while (section.HasNextChunk()) dealt.Add(section.GetNextChunkPrefab(random));
			return dealt;
		}

		[Fact]
		public void ChunkBuilderPlacesChunksEndToEndAndRecyclesThoseBehind()
		{
			var prefab = Bare(10);
			var builder = new ChunkBuilder(MakePool("Chunks"));
			builder.Prepare(new Vector3(0, 0, 6));
			var placed = new List<Chunk>();
			for (int i = 0; i < 3; i++)
			{
				var chunk = builder.BeginChunkPlacement(prefab);
				chunk.Spawn(Seeded());
				builder.FinishChunkPlacement(chunk);
				placed.Add(chunk);
			}
			Assert.Equal(new Vector3(0, 0, 36), placed[1].transform.position);
			Assert.Equal(new Vector3(0, 0, 96), builder.NextAnchorPosition);
			Assert.Same(placed[2], builder.FindNextChunk(new Vector3(0, 0, 40)));

			builder.CleanupPassedChunks(new Vector3(0, 0, 50));
			Assert.False(placed[0].gameObject.activeSelf);
			Assert.True(placed[1].gameObject.activeSelf);
			Assert.Same(placed[0], builder.BeginChunkPlacement(prefab));
			Assert.Equal(new Vector3(0, 0, 96), placed[0].transform.position);
		}

		[Fact]
		public void EachKindOfSectionHandsOutItsChunkPrefabs()
		{
			Chunk a = Bare(4), b = Bare(4), c = Bare(4);
			var sections = new GameObject("Sections");
			var sequential = sections.AddComponent<SectionSequential>();
			MainScene.Set(sequential, "_chunks", new[] { a, b });
			var randomOne = sections.AddComponent<SectionRandomOne>();
			MainScene.Set(randomOne, "_chunks", new[] { a, b, c });
			var deck = sections.AddComponent<SectionDeck>();
			deck.PreludePrefabOrNull = c;
			deck.PlateauGroupPrefabs = new List<Chunk> { a, b, a };
			var composite = sections.AddComponent<SectionComposite>();
			MainScene.Set(composite, "_levelSections", new Section[] { sequential, randomOne });

			var random = Seeded();
			Assert.Equal(new[] { a, b }, Deal(sequential, random));
			Assert.Contains(Assert.Single(Deal(randomOne, random)), new[] { a, b, c });
			var hand = Deal(deck, random);
			Assert.Equal(new[] { c, a, a, b }, new[] { hand[0] }.Concat(hand.GetRange(1, 3).OrderBy(x => x == b)));
			var dealt = Deal(composite, random);
			Assert.Equal(new[] { a, b }, dealt.GetRange(0, 2));
			Assert.Equal(3, dealt.Count);
			Assert.Equal(5, composite.GetChunkPrefabs().Count);
		}

		[Fact]
		public void RandomizerAppliesToAChunkWhenItSpawns()
		{
			var chunk = UnityEngine.Object.Instantiate(Bare(10, root =>
			{
				var holder = new GameObject("Props");
				holder.transform.SetParent(root, false);
				for (int i = 0; i < 3; i++) new GameObject("Prop" + i).transform.SetParent(holder.transform, false);
				MainScene.Set(holder.AddComponent<RandomChildRandomizer>(), "_activationProbability", 1f);
			}));
			var randomizer = chunk.GetComponentInChildren<RandomChildRandomizer>();
			int spawned = 0;
			chunk.OnSpawned.AddListener(c => spawned++);
			chunk.Spawn(Seeded());

			var expected = Seeded();
			expected.Value();
			int chosen = expected.Range(0, 3);
			for (int i = 0; i < 3; i++) Assert.Equal(i == chosen, randomizer.transform.GetChild(i).gameObject.activeSelf);
			Assert.Equal(1, spawned);
		}

		[Fact]
		public void EntitiesSpawnAreCleanedUpBehindThePlayerAndReturnToThePool()
		{
			Start();
			var type = GameScene.Get<EntityType>("Coin");
			var manager = new EntityManager(MakePool("Spawned"));
			var entities = new List<EntityController>();
			foreach (float z in new[] { 10f, 100f })
				manager.AddEntity(type.Prefab, new Vector3(0, 1, z), Quaternion.identity, e =>
				{
					e.Spawn(type, new Vector3(0, 1, z));
					entities.Add(e);
				});
			EngineHost.Run(2);
			Assert.Equal(2, entities.Count);
			Assert.All(entities, e => Assert.Equal(EntityController.SpawnStateType.Spawned, e.SpawnState));

			manager.CleanupEntities(70f);
			Assert.Equal(EntityController.SpawnStateType.Despawned, entities[0].SpawnState);
			Assert.False(entities[0].gameObject.activeSelf);
			Assert.Equal(EntityController.SpawnStateType.Spawned, entities[1].SpawnState);
			EntityController again = null;
			manager.AddEntity(type.Prefab, Vector3.zero, Quaternion.identity, e => again = e);
			EngineHost.Run(2);
			Assert.Same(entities[0], again);
		}
	}
}
