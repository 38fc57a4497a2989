/*
 * Hooks a spawner calls on its sibling components. OnAwake runs from the spawner's Awake, and the
 * other two run just before and just after entity.Spawn.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus {
    public abstract class EntitySpawnConfigBase : MonoBehaviour
    {
        public virtual void PreSpawnApply(EntityController entity)
        {
                    
        }

        public virtual void PostSpawnApply(EntityController entity)
        {
                    
        }

        public virtual void OnAwake(Chunk chunk)
        {
                    
        }
    }
}
