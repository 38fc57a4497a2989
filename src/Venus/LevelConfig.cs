/*
 * Describes one level: star score thresholds, a finite Section or an endless Scheduler, theme,
 * rewards, allowed colors and entity overrides. A level counts as endless whenever a scheduler is
 * assigned, whatever Section holds. ComputeStatistics walks the Section's chunk prefabs to count
 * each distinct chunk and sum their exit offsets, and returns both in a Statistics object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using NORLAFEN.RunnerCore;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;


namespace NORLAFEN.Venus {

    [CreateAssetMenu(menuName = "Venus/Level Config")]
    public class LevelConfig : ScriptableObject {

        public string PrettyName;
        public int RequiredStars;
        public int Star1Score = 3000;
        public int Star2Score = 4000;
        public int Star3Score = 5000;
        public int StartingScore;

        [Header("Finite run")]
        public Section Section;

        [Header("Endless run")]
        public Scheduler EndlessLevelScheduler;

        [Header("Theme")]
        public WorldThemeConfigReference WorldTheme;

        [Header("Rewards")]
        [Tooltip("If no reward config is assigned the fallback one from GameConfig will be used.")]
        public RunRewardConfig RunRewardConfig;

        [Header("Colors")]
        public ColorType[] AvailableColors;
        public bool KeepOneColorWhenRandomizing = true;

        [Header("Entities")]
        public EntityProbability[] EntityProbabilityOverrides;
        public EntityReplacement[] EntityReplacements;

        public bool IsEndless => EndlessLevelScheduler != null;

        /// <summary>
        /// A null PrettyName is not equal to string.Empty, so it is returned as null rather than
        /// falling back to the asset name.
        /// </summary>
        public string GetName() {
            return PrettyName != string.Empty ? PrettyName : name;
        }

        public Statistics ComputeStatistics() {
            // Without a Section the result is empty with a cell count of zero; null entries are
            // skipped in both loops but stay in Chunks.
            List<Chunk> chunks = Section != null ? Section.GetChunkPrefabs() : new List<Chunk>();
            var uniqueChunks = new Dictionary<Chunk, int>();
            foreach (var chunk in chunks) {
                if (chunk == null) {
                    continue;
                }
                // TryGetValue leaves previous at 0 for an unseen chunk, so a chunk listed three
                // times ends with count 3.
                int previous;
                uniqueChunks.TryGetValue(chunk, out previous);
                previous++;
                uniqueChunks[chunk] = previous;
            }
            int chunkCellCount = 0;
            foreach (var chunk in chunks) {
                if (chunk != null) {
                    // Adds the z of each chunk's exit anchor offset, counting a repeated chunk
                    // every time it appears.
                    chunkCellCount += chunk.Info.ExitAnchorOffset.z;
                }
            }
            return new Statistics {
                UniqueChunks = uniqueChunks,
                Level = this,
                Chunks = chunks,
                ChunkCellCount = chunkCellCount
            };
        }

        public class Statistics {
            public LevelConfig Level;
            public int ChunkCellCount;
            public List<Chunk> Chunks;
            public Dictionary<Chunk, int> UniqueChunks;
        }

        [Serializable]
        public struct EntityProbability {
            public EntityType Type;
            [Range(0f, 1f)]
            public float Probability;
        }

        [Serializable]
        public class EntityReplacement {
            public EntityType From;
            public EntityType To;
            public ColorType ToColor;
            [Range(0f, 1f)]
            public float Probability = 1f;
        }
    }
}
