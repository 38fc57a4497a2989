/*
 * Weighted loot table asset: RollTable draws a random value from zero up to the total weight and
 * returns the first entry whose running weight sum exceeds it.
 */
using System;

using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu]
    public class LootTable : ScriptableObject
    {
        [Serializable]
        public class Loot
        {
            public LootType Type;
            public int Amount;

            public string PrettyName =>
                $"{Amount} {Type}";
        }

        [Serializable]
        public struct LootEntry
        {
            public int Weight;
            public Loot Loot;
        }

        public LootEntry[] Table;

        public Loot RollTable(NorlafenRandom random)
        {
            int totalWeights = ComputeTotalWeights();

            // Example: weights 3, 1, 6 give running sums 3, 4, 10, so a draw of 0-2 picks the
            // first entry, 3 the second and 4-9 the third; a draw at or above the total returns
            // null.
            int v = random.Range(0, totalWeights);
            var u = 0;
            foreach (var entry in Table)
            {
                u += entry.Weight;
                if (v < u)
                {
                    return entry.Loot;
                }
            }

            return null;
        }

        public int ComputeTotalWeights()
        {
            int totalWeights = 0;
            foreach (var entry in Table)
            {
                totalWeights += entry.Weight;
            }

            return totalWeights;
        }
    }
}
