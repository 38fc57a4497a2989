/*
 * Each update while the power runs, checks the entities in the base class's growing sphere and
 * converts any whose type matches a Target in place, through its EntitySubtreeSelector. Each
 * entity is handled at most once per activation, tracked in an ignore list that OnActivated
 * empties.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EntityConverterPowerEffect : ExpandingRangePowerEffect
    {
        [System.Serializable]
        public struct SwapEntry
        {
            public EntityType Target;
            public EntityType Replacement;
        }

        /// <summary>
        /// Scanned in order, and the first entry whose Target matches wins, so a later entry with
        /// the same Target is never used.
        /// </summary>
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

                EntitySubtreeSelector subTreeSelector = sourceEntity.GetComponent<EntitySubtreeSelector>();
                if (subTreeSelector == null)
                {
                    // Entities without a selector are skipped for the rest of the activation, so
                    // the component lookup isn't repeated every frame.
                    _ignoredEntities.Add(sourceEntity);
                    continue;
                }

                foreach (var entry in _replacements)
                {
                    if (sourceEntity.EntityType == entry.Target)
                    {
                        _ignoredEntities.Add(sourceEntity);
                        subTreeSelector.SwitchEntityType(entry.Replacement);
                        break;
                    }
                }
            }
        }
    }
}
