/*
 * Replaces matching entities inside the base class's growing sphere with newly spawned ones. Each
 * entity whose type matches a Target is despawned, and an instance of the Replacement prefab is
 * added at its position and rotation. The replacement takes the source's parent and, when both
 * carry ColoredEntity, its assigned color. Both source and replacement go on an ignore list that
 * OnActivated empties.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EntitySwapPowerEffect : ExpandingRangePowerEffect
    {
        [System.Serializable]
        public struct SwapEntry
        {
            public EntityType Target;
            public EntityType Replacement;
        }

        [SerializeField] private SwapEntry[] _replacements;

        List<EntityController> _ignoredEntities = new List<EntityController>(100);
        public override void OnActivated()
        {
            base.OnActivated();
            _ignoredEntities.Clear();
        }

        public override void OnUpdated()
        {
            base.OnUpdated();

            foreach (var sourceEntity in _entityCache)
            {
                if (_ignoredEntities.Contains(sourceEntity)) 
                    continue;

                foreach (var entry in _replacements)
                {
                    if (sourceEntity.EntityType == entry.Target)
                    {
                        // The source is marked before despawning, so a later frame skips it if it
                        // still shows up in the cache.
                        _ignoredEntities.Add(sourceEntity);
                        sourceEntity.ForceDespawnNow();
                        // Read here and captured by the callback below, which copies the color
                        // onto the replacement.
                        var sourceColoring = sourceEntity.GetComponent<ColoredEntity>();
                        sourceEntity.Manager.AddEntity(entry.Replacement.Prefab,
                            sourceEntity.transform.position, sourceEntity.transform.rotation,
                            (replacement) =>
                        {
                            if (sourceColoring != null)
                            {
                                var replacementColoring = replacement.GetComponent<ColoredEntity>();
                                if (replacementColoring != null)
                                {
                                    replacementColoring.AssignedColor = sourceColoring.AssignedColor;
                                }
                            }
                            
                            replacement.Spawn(entry.Replacement, sourceEntity.transform.position);
                            replacement.transform.SetParent(sourceEntity.transform.parent, true);
                            // This keeps the replacement from being matched again in the same
                            // activation, for example when its type is another entry's Target.
                            _ignoredEntities.Add(replacement);
                        });
                    }
                }
            }
        }
    }
}
