/*
 * Base for chunk-prefab sources: a builder prepares a section once, then draws chunks while
 * HasNextChunk holds; subclasses also list all their prefabs and estimate their length.
 */
using NORLAFEN.Components.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public abstract class Section : MonoBehaviour
    {
        /// <summary>
        /// To be called once per level creation.
        /// </summary>
        public abstract void PrepareSection(NorlafenRandom random);

        public abstract Chunk GetNextChunkPrefab(NorlafenRandom random);

        public abstract bool HasNextChunk();

        public abstract List<Chunk> GetChunkPrefabs();

        public abstract float GetEstimatedLength();
    }
}
