/*
 * Shows at most one child, chosen at random after a probability roll; Initialize hides every
 * child.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class RandomChildRandomizer : ChunkRandomizer
    {
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _activationProbability = 0.5f;

        public override void ApplyRandomizer(NorlafenRandom random)
        {
            if (transform.childCount == 0)
            {
                return;
            }

            // Both random values are drawn before the loop. A failed roll hides every child, and
            // no children means nothing is drawn.
            var active = random.Value() <= _activationProbability;
            var rnd = random.Range(0, transform.childCount);
            
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(active && rnd == i);
            }
        }

        public override void Initialize()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
