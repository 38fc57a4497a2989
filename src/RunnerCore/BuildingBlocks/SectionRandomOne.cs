/*
 * Returns one randomly chosen chunk per preparation, then reports no further chunks until
 * PrepareSection is called again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class SectionRandomOne : Section
    {
        [SerializeField]
        private Chunk[] _chunks;

        private bool _hasReturnedChunk = false;

        public override void PrepareSection(NorlafenRandom random)
        {
            _hasReturnedChunk = false;
        }

        public override Chunk GetNextChunkPrefab(NorlafenRandom random)
        {
            // HasNextChunk becomes false after this call, whether or not it was checked first.
            _hasReturnedChunk = true;
            return random.RandomElement(_chunks);
        }

        public override bool HasNextChunk()
        {
            return !_hasReturnedChunk;
        }

        public override List<Chunk> GetChunkPrefabs()
        {
            return new List<Chunk>(_chunks);
        }

        public override float GetEstimatedLength()
        {
            float result = 0;

            // Takes the longest candidate by exit anchor z, since any one of them may be picked; z
            // values 12 and 18 give 18, and all non-positive values give 0.
            foreach (var chunk in _chunks)
            {
                if (chunk.ExitAnchorWorldPosition.z > result)
                    result = chunk.ExitAnchorWorldPosition.z;
            }

            return result;
        }
    }
}
