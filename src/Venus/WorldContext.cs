/*
 * Groups the shared objects of one level's world, such as its chunk builder, random source,
 * config, entity manager and block and chunk pools, so they can be passed together.
 */
using UnityEngine;

using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus
{
    public class WorldContext
    {
        public ColorGroupManager ColorGroupManager = new ColorGroupManager();
        public NORLAFEN.RunnerCore.BuildingBlocks.ChunkBuilder ChunkBuilder;
        public NorlafenRandom LevelRandom;
        public LevelConfig LevelConfig;
        public NORLAFEN.RunnerCore.Entities.EntityManager EntityManager;
        public NORLAFEN.Components.Pooling.SpawnPool BlockPool;
        public NORLAFEN.Components.Pooling.SpawnPool ChunkPool;
    }
}
