/*
 * Chooses level sections by distance for an endless run. OnPrepare builds one spawn state per
 * serialized entry, starting at that entry's first eligible distance. Each GetNextSection call
 * collects the entries that have sections and whose distance window contains the current distance,
 * and sorts them by priority and then earliest next spawn. It pushes the winner's next spawn
 * forward by its cooldown plus random jitter and returns a random section of that entry, or the
 * fallback section when nothing is ready. OnPrepare must run before GetNextSection or
 * GetAllChunkPrefabs. GenerateTest drives this loop without spawning anything and records which
 * sections would appear over a range.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Base for section schedulers. OnPrepare is an empty hook that derived types override to reset
    /// their state before sections are requested.
    /// </summary>
    public abstract class Scheduler : ScriptableObject
    {
        public virtual void OnPrepare(NorlafenRandom random)
        { }

        public abstract Section GetNextSection(int distance, NorlafenRandom random);
        public abstract List<Chunk> GetAllChunkPrefabs();
    }

    [CreateAssetMenu(menuName = "Venus/EndlessScheduler")]
    public class EndlessScheduler : Scheduler
    {
        [System.Serializable]
        public class SpawnEntry
        {
            public string Description;
            public Section[] Sections;
            public int Priority;
            public float FirstSpawn = 0.0f;
            /// <summary>
            /// Zero or negative means no upper limit. A positive value makes the entry ineligible
            /// once the distance passes it.
            /// </summary>
            [Tooltip("Positive number sets Last Spawn")]
            public float LastSpawn = 0.0f;
            /// <summary>
            /// Distance added after each selection before the entry is eligible again.
            /// CooldownJitter adds an extra amount from random.Range(0, CooldownJitter).
            /// </summary>
            public float CooldownDuration;
            public float CooldownJitter;
        }

        [SerializeField] private SpawnEntry[] _entries;
        [SerializeField] private Section _fallbackSection;

        private class SectionSpawnState
        {
            public SpawnEntry Entry = null;
            public float NextSpawn;
        }

        /// <summary>
        /// Created in OnPrepare with one state per entry, in the same order, and null until then.
        /// </summary>
        private SectionSpawnState[] _sectionStates;

        private class SectionComparer : IComparer<SectionSpawnState>
        {
            int IComparer<SectionSpawnState>.Compare(SectionSpawnState x, SectionSpawnState y)
            {
                // The arguments are swapped so that higher Priority sorts first, for example 5
                // before 2. Ties go to the smaller NextSpawn, which is the entry that has been
                // eligible the longest.
                int result = y.Entry.Priority.CompareTo(x.Entry.Priority);

                if (result == 0)
                {
                    return x.NextSpawn.CompareTo(y.NextSpawn);
                }

                return result;
            }
        }

        private List<SectionSpawnState> _readySections = new List<SectionSpawnState>();
        private SectionComparer _sectionComparer = new SectionComparer();

        public override void OnPrepare(NorlafenRandom random)
        {
            _sectionStates = new SectionSpawnState[_entries.Length];

            for (var i = 0; i < _entries.Length; i++)
            {
                _sectionStates[i] = new SectionSpawnState();
                _sectionStates[i].Entry = _entries[i];
            }

            foreach (var sectionState in _sectionStates)
            {
                sectionState.NextSpawn = sectionState.Entry.FirstSpawn;
            }
        }

        /// <summary>
        /// Entry chosen by the latest GetNextSection call that got past the ready check, kept so
        /// GenerateTest can record it. It is not cleared when the fallback is returned because
        /// nothing was ready.
        /// </summary>
        private SpawnEntry _lastReturnedSpawnEntry = null;

        public override Section GetNextSection(int distance, NorlafenRandom random)
        {
            _readySections.Clear();

            foreach (var sectionState in _sectionStates)
            {
                if (sectionState.Entry.Sections.Length == 0)
                {
                    continue;
                }

                // Inclusive at NextSpawn: an entry with FirstSpawn 100 is ready at distance 100.
                if (distance < sectionState.NextSpawn)
                {
                    continue;
                }

                // With LastSpawn 500, distance 500 is still allowed and 501 is not.
                if (sectionState.Entry.LastSpawn > 0 && sectionState.Entry.LastSpawn < distance)
                {
                    continue;
                }

                _readySections.Add(sectionState);
            }

            if (_readySections.Count == 0)
            {
                Debug.LogWarning("LevelGen: No available section to spawn. Using fallback");
                return _fallbackSection;
            }

            _readySections.Sort(_sectionComparer);

            PrintReadyList(distance);

            var selectedSection = _readySections[0];
            // For example, an entry chosen at distance 200 with CooldownDuration 300 and
            // CooldownJitter 50 becomes ready again somewhere from 500 to about 550.
            selectedSection.NextSpawn = distance + selectedSection.Entry.CooldownDuration +
                                        random.Range(0, selectedSection.Entry.CooldownJitter);

            _lastReturnedSpawnEntry = selectedSection.Entry;
            
            // The cooldown is already charged at this point, so a null entry in Sections still
            // uses up the entry's turn before the fallback is returned.
            var section = random.RandomElement(selectedSection.Entry.Sections);

            if (section == null)
            {
                Debug.LogWarning("LevelGen: Section Group " + selectedSection.Entry.Description + " has a missing reference. Using fallback section");
                return _fallbackSection;
            }

            Debug.Log("LevelGen: Spawning " + section.name);
            return section;
        }

        public override List<Chunk> GetAllChunkPrefabs()
        {
            // Chunks are gathered from every section of every entry, duplicates included. The
            // fallback section's chunks are not added.
            var allChunks = new List<Chunk>(256);

            foreach (var state in _sectionStates)
            {
                foreach (var section in state.Entry.Sections)
                {
                    allChunks.AddRange(section.GetChunkPrefabs());
                }
            }

            return allChunks;
        }

        private void PrintReadyList(int distance)
        {
            var log = "LevelGen: ** Ready sections for distance " + distance + "\n";

            foreach (var ss in _readySections)
            {
                log += "\t" + ss.Entry.Description + " nextSpawn: " + ss.NextSpawn + "\n";
            }
            
            Debug.Log(log);
        }

        public class TestResult
        {
            public class SectionResult
            {
                public SpawnEntry Entry = null;
                public int DistanceStart = 0;
                public Section Section = null;

                public List<Chunk> Chunks = null;
            }
            
            public List<SectionResult> Sections = new List<SectionResult>();
        }

        /// <summary>
        /// Calls OnPrepare, so it resets the spawn state this asset holds for any live run that
        /// uses the same scheduler.
        /// </summary>
        public TestResult GenerateTest(NorlafenRandom random, float range)
        {
            OnPrepare(random);
            
            var distance = 0.0f;
            var result = new TestResult();

            while (distance < range)
            {
                // GetNextSection takes whole distance units, so the float is truncated; for
                // example, 149.8 becomes 149.
                var section = GetNextSection((int)distance, random);

                var chunkList = new List<Chunk>();

                var sectionResult = new TestResult.SectionResult()
                {
                    Chunks = chunkList,
                    Section = section,
                    DistanceStart = (int)distance,
                    Entry = _lastReturnedSpawnEntry
                };
                
                // Recorded before the null check, so a null section (possible only when the
                // fallback is null) still appears as the last result.
                result.Sections.Add(sectionResult);

                if (section == null)
                {
                    break;
                }

                section.PrepareSection(random);


                // Null chunk prefabs are skipped without advancing the distance.
                while (section.HasNextChunk())
                {
                    var chunkPrefab = section.GetNextChunkPrefab(random);

                    if (chunkPrefab == null)
                    {
                        continue;
                    }

                    // Distance advances by each chunk's forward exit anchor offset, and this sets
                    // the distance passed to the next GetNextSection call.
                    distance += chunkPrefab.Info.ExitAnchorOffset.z;
                    chunkList.Add(chunkPrefab);
                }
            }

            return result;
        }
    }
}
