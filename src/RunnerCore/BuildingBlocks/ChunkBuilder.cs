/*
 * Places pooled chunks one after another along z and returns them to the pool once they fall
 * behind an observer. Each placement is a BeginChunkPlacement call followed by
 * FinishChunkPlacement, which moves the anchor to the chunk's exit so the next chunk starts where
 * the last one ended. The list keeps placement order, so its front is the oldest chunk.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Pooling;
using NORLAFEN.Components.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class ChunkBuilder
    {
        private const float DefaultCleanupDistance = 10.0f;

        private Vector3 _nextAnchorPosition;

        private SpawnPool _chunkPool;
        private List<Chunk> _chunks = new List<Chunk>();

        public ChunkBuilder(SpawnPool chunkPool)
        {
            CleanupDistance = DefaultCleanupDistance;
            _chunkPool = chunkPool;
            // Stops the pool from reparenting spawned chunks; this class moves them itself, to the
            // scene root on spawn and back under the pool before despawn.
            _chunkPool.dontReparent = true;
        }

        public float CleanupDistance { get; set; }

        public Vector3 NextAnchorPosition { get { return _nextAnchorPosition; } }

        public void Prepare(Vector3 startPosition)
        {
            _nextAnchorPosition = startPosition;
        }

        /// <summary>
        /// Removes chunks from the front while their far end is more than CleanupDistance behind
        /// the observer. With the default distance of 10, a chunk at z 0 with Depth 30 goes once
        /// the observer passes z 40. It stops at the first chunk still in range.
        /// </summary>
        public void CleanupPassedChunks(Vector3 observerPosition)
        {
            var chunks = _chunks;
            while (chunks.Count > 0 && (chunks[0].transform.position.z + chunks[0].Depth) < (observerPosition.z - CleanupDistance))
            {
                var chunk = chunks[0];
                chunk.Despawn();
                chunk.transform.SetParent(_chunkPool.transform, false);//parent it back to the pool before despawning
                _chunkPool.Despawn(chunk.transform);
                chunks.RemoveAt(0);
            }
        }

        public void CleanupAll()
        {
            foreach (var chunk in _chunks)
            {
                chunk.Despawn();
                chunk.transform.SetParent(_chunkPool.transform, false);//parent it back to the pool before despawning
                _chunkPool.Despawn(chunk.transform);
            }
            _chunks.Clear();
        }

        public Chunk BeginChunkPlacement(Chunk chunkPrefab)
        {
            // Spawn the Chunk
            var chunk = _chunkPool.Spawn(chunkPrefab);
            _chunks.Add(chunk);
            // The chunk is detached to the scene root keeping its world pose, then moved to the
            // anchor.
            chunk.transform.SetParent(null, true);
            chunk.transform.position = _nextAnchorPosition;

            return chunk;
        }

        public void FinishChunkPlacement(Chunk chunk)
        {
            _nextAnchorPosition = chunk.ExitAnchorWorldPosition;
        }

        /// <summary>
        /// Returns the earliest-placed chunk whose origin lies ahead of position in z, or null if
        /// there is none.
        /// </summary>
        public Chunk FindNextChunk(Vector3 position)
        {
            foreach (var chunk in _chunks)
            {
                if (chunk.transform.position.z > position.z)
                {
                    return chunk;
                }
            }
            return null;
        }

        /// <summary>
        /// Same steps as CleanupAll.
        /// </summary>
        public void CleanAllChunks()
        {
            foreach (var chunk in _chunks)
            {
                chunk.Despawn();
                chunk.transform.SetParent(_chunkPool.transform, false);//parent it back to the pool before despawning
                _chunkPool.Despawn(chunk.transform);
            }
            _chunks.Clear();
        }
    }
}
