using UnityEngine;

using NORLAFEN.RunnerCore.Model;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Stages;
using NORLAFEN.RunnerCore.Composition;
using NORLAFEN.RunnerCore.Display;
using NORLAFEN.RunnerCore.ModelEvaluator;
using NORLAFEN.RunnerCore.Model.Simple;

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
