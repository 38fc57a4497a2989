/*
 * Chains several child sections into one, handing out all chunks of the first child, then of the
 * next, and so on. Each child is prepared only when it becomes current, so its random setup
 * happens in play order. The index of the current child is the only state, and PrepareSection
 * resets it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class SectionComposite : Section
    {
        [SerializeField]
        private Section[] _levelSections;

        private int _numReturnedSections = 0;

        public override void PrepareSection(NorlafenRandom random)
        {
            _numReturnedSections = 0;
            if (_levelSections.Length > 0)
            {
                _levelSections[_numReturnedSections].PrepareSection(random);
            }
        }

        public override Chunk GetNextChunkPrefab(NorlafenRandom random)
        {
            if (_numReturnedSections == _levelSections.Length)
            {
                return null;
            }

            // Example with children A (2 chunks) and B (1 chunk): calls return A1 and A2; then A
            // is empty, so the index moves to B, which is prepared and yields B1; the next call
            // steps past B and returns null.
            if (!_levelSections[_numReturnedSections].HasNextChunk())
            {
                ++_numReturnedSections;
                if (_numReturnedSections >= _levelSections.Length)
                {
                    return null;
                }

                _levelSections[_numReturnedSections].PrepareSection(random);
            }

            var result = _levelSections[_numReturnedSections].GetNextChunkPrefab(random);
            if (result == null)
            {
                // Logs with the child as context so the editor highlights it; the null is still
                // returned.
                Debug.LogErrorFormat(_levelSections[_numReturnedSections], "Sub section {0} (index {1}) in composite section {2} returned null chunk",
                    _levelSections[_numReturnedSections].name, _numReturnedSections, name);
            }

            return result;
        }

        public override bool HasNextChunk()
        {
            // Children after the current one are not asked. For an empty array the right side is
            // -1, so the method falls through to false.
            if (_numReturnedSections < _levelSections.Length - 1)
            {
                return true;
            }
            else if (_numReturnedSections == _levelSections.Length - 1)
            {
                return _levelSections[_numReturnedSections].HasNextChunk();
            }
            return false;
        }

        public override List<Chunk> GetChunkPrefabs()
        {
            var results = new List<Chunk>();
            foreach(var section in _levelSections)
            {
                results.AddRange(section.GetChunkPrefabs());
            }
            return results;
        }

        public override float GetEstimatedLength()
        {
            float result = 0;
            foreach(var section in _levelSections)
            {
                var length = section.GetEstimatedLength();
                result += length;
            }
            return result;
        }
    }
}
