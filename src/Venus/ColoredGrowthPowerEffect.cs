/*
 * Raises the tier of growable entities by one as the inherited expanding range reaches them, at
 * most once per entity per activation. The base calls run first: base.OnUpdated fills
 * _entityCache, which this loop reads.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ColoredGrowthPowerEffect : ExpandingRangePowerEffect
    {
        private HashSet<EntityController> _grownEntities = new HashSet<EntityController>();
        private ColorType _color;

        public override void OnActivated()
        {
            base.OnActivated();
            var coloring = Owner.Context.Get<PowerColoringContext>();
            _color = coloring.AssignedColor;

            _grownEntities.Clear();
        }

        public override void OnUpdated()
        {
            base.OnUpdated();

            foreach (var entity in _entityCache)
            {
                var growableEntity = entity.GetComponent<GrowableEntity>();
                //This is being checked every frame, so might be slow!
                var coloredScript = entity.GetComponent<ColoredEntity>();

                if (growableEntity != null && !_grownEntities.Contains(entity))
                {
                    // Entities without a ColoredEntity always grow. Colored ones grow only when
                    // their color is compatible with the power's color.
                    if (coloredScript == null || ColorUtils.IsCompatibleColor(coloredScript.AssignedColor, _color))
                    {
                        growableEntity.Tier++;
                        _grownEntities.Add(entity);
                    }
                }
            }
        }
    }
}
