/*
 * Returns its chunks in array order, one per call, until all have been handed out; PrepareSection
 * rewinds to the first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class SectionSequential : Section
    {
        [SerializeField]
        private Chunk[] _chunks;

        private int _currentChunkIndex = 0;

        public override void PrepareSection(NorlafenRandom random)
        {
            _currentChunkIndex = 0;
        }

        public override Chunk GetNextChunkPrefab(NorlafenRandom random)
        {
            // There is no bounds check, so callers must check HasNextChunk first; past the end,
            // the array index throws.
            var chunk = _chunks[_currentChunkIndex];
            ++_currentChunkIndex;
            return chunk;
        }

        public override bool HasNextChunk()
        {
            return _currentChunkIndex < _chunks.Length;
        }

        public override List<Chunk> GetChunkPrefabs()
        {
            return new List<Chunk>(_chunks);
        }

        public override float GetEstimatedLength()
        {
            float result = 0;

            // Sums every chunk's exit anchor z, regardless of how many chunks were already
            // returned.
            foreach(var chunk in _chunks)
            {
                result += chunk.ExitAnchorWorldPosition.z;
            }

            return result;
        }
    }
}
