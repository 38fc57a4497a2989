/*
 * Deals a shuffled hand of chunk prefabs, optionally preceded by a fixed prelude chunk.
 * PrepareSection refills and shuffles the hand and chooses the starting state. GetNextChunkPrefab
 * then returns the prelude once, followed by hand chunks until none remain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class SectionDeck : Section
    {
        private enum LayoutState
        {
            Prelude,
            Deck
        }

        public Chunk PreludePrefabOrNull;

        public List<Chunk> PlateauGroupPrefabs;

        private LayoutState _state;

        private List<Chunk> _hand = new List<Chunk>();

        public override bool HasNextChunk()
        {
            // Counts only the remaining hand; a prelude that has not yet been returned does not
            // count.
            return _hand.Count > 0;
        }

        public override Chunk GetNextChunkPrefab(NorlafenRandom random)
        {
            Chunk result = null;

            if (_state == LayoutState.Prelude)
            {
                result = PreludePrefabOrNull;
                _state = LayoutState.Deck;
            }
            else if (_state == LayoutState.Deck && _hand.Count > 0)
            {
                // Taking from the end avoids shifting the list on removal, and the order is still
                // random because the hand was shuffled.
                result = _hand[_hand.Count - 1];
                _hand.RemoveAt(_hand.Count - 1);
            }

            return result;
        }

        public override void PrepareSection(NorlafenRandom random)
        {
            _hand.Clear();
            _hand.AddRange(PlateauGroupPrefabs);
            random.Shuffle(_hand);
            _state = PreludePrefabOrNull != null ? LayoutState.Prelude : LayoutState.Deck;
        }

        public override List<Chunk> GetChunkPrefabs()
        {
            var results = new List<Chunk>();
            if(PreludePrefabOrNull != null)
            {
                results.Add(PreludePrefabOrNull);
            }
            results.AddRange(PlateauGroupPrefabs);
            return results;
        }

        public override float GetEstimatedLength()
        {
            float result = 0;

            // Sums only the chunks still in the hand, so the estimate shrinks as chunks are dealt
            // and leaves out the prelude.
            foreach (var deckEntry in _hand)
            {
                result += deckEntry.ExitAnchorWorldPosition.z;
            }

            return result;
        }
    }
}
