/*
 * Describes one level chunk for the Venus game. Awake collects the distinct color groups from
 * every ILevelColorGroupProvider in the chunk's hierarchy. Spawn stores the world context the
 * chunk was placed in, and the Chunk property gives access to the required Chunk component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus
{
    [RequireComponent(typeof(Chunk))]
    public class VenusChunk : MonoBehaviour
    {
        private ColorGroupType[] _colorGroups;
        private Chunk _chunk;

        private void Awake()
        {
            // Passing true also includes providers on inactive children.
            var levelgroupproviders = GetComponentsInChildren<ILevelColorGroupProvider>(true);
            var groups = new System.Collections.Generic.List<ColorGroupType>();
            foreach (var provider in levelgroupproviders)
            {
                foreach (var colorgroup in provider.ColorGroups)
                {
                    // Duplicates are dropped and first-seen order is kept: providers with [A, B]
                    // and [B, C] give [A, B, C].
                    if (!groups.Contains(colorgroup))
                        groups.Add(colorgroup);
                }
            }
            _colorGroups = groups.ToArray();
        }


        /// <summary>
        /// Null until Spawn is called.
        /// </summary>
        public WorldContext Context { get; private set; }

        public Chunk Chunk
        {
            get
            {
                return gameObject.CacheComponent(ref _chunk);
            }
        }

        public ColorGroupType[] PossibleColorGroups
        {
            get
            {
                return _colorGroups;
            }
        }


        public void Spawn(WorldContext context)
        {
            Context = context;
        }
    }
}
