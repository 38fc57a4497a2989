/*
 * Base for components that change a chunk's content from a given random generator; Initialize
 * defaults to doing nothing.
 */
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public abstract class ChunkRandomizer : MonoBehaviour
    {
        public abstract void ApplyRandomizer(NorlafenRandom random);

        public virtual void Initialize()
        {
        }
    }
}
