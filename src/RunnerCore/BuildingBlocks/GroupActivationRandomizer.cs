/*
 * Activates the objects of one group picked by weight and deactivates the objects of every other
 * group; Initialize starts with everything off.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class GroupActivationRandomizer : ChunkRandomizer
    {
        [System.Serializable]
        class Group
        {
            public GameObject[] GameObjects;
            public int Weight = 1;
        }

        [SerializeField]
        private Group[] _groups;
        
        public override void ApplyRandomizer(NorlafenRandom random)
        {
            var max = 0;
            foreach (var g in _groups)
            {
                max += g.Weight;
            }

            Group activeGroup = null;
            // Walks the running weight sum. With weights 1 and 3, max is 4, so a roll of 0 selects
            // the first group and 1 to 3 select the second. If no running sum exceeds the roll, no
            // group is picked and all objects end inactive.
            var rand = random.Range(0, max);
            var temp = 0;
            foreach (var g in _groups)
            {
                temp += g.Weight;
                if (rand < temp)
                {
                    activeGroup = g;
                    break;
                }
            }

            // Enable the random group
            foreach (var g in _groups)
            {
                foreach (var go in g.GameObjects)
                {
                    go.SetActive(activeGroup == g);
                }
            }
        }

        public override void Initialize()
        {
            // Disable all Assets in all groups
            foreach (var g in _groups)
            {
                foreach (var go in g.GameObjects)
                {
                    go.SetActive(false);
                }
            }
        }
    }
}
