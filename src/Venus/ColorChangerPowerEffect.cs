/*
 * Recolors entities near the power's source to the power's assigned color. Activation reads the
 * color from the PowerColoringContext and clears both lists. Each update gathers entities inside a
 * sphere whose radius is the range property sum, or the default when the property gives none. It
 * then gives the color to each ColoredEntity that accepts it.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ColorChangerPowerEffect : PowerEffect
    {
        [SerializeField] private float _defaultRange = 20f;
        [SerializeField] private PropertyType _rangeProperty = null;

        private List<EntityController> _entityCache = new List<EntityController>(100);
        private List<EntityController> _changedEntities = new List<EntityController>(100);
        private ColorType _color;

        public override void OnActivated()
        {
            var coloring = Owner.Context.Get<PowerColoringContext>();
            _color = coloring.AssignedColor;

            _entityCache.Clear();
            _changedEntities.Clear();
        }

        public override void OnUpdated()
        {
            var range = Owner.PropertyValues.GetPropertySumOrDefault(_rangeProperty, _defaultRange);
            EntityManager.FindEntitiesWithinSphere(Owner.EffectSourceTransform.position, range, _entityCache);

            foreach (var entity in _entityCache)
            {
                //This is being checked every frame, so might be slow!
                var coloredScript = entity.GetComponent<ColoredEntity>();

                // _changedEntities limits each entity to one recolor per activation, so an entity
                // that changes color afterwards is not forced back.
                if (coloredScript != null && coloredScript.CanChangeColorTo(_color) && !_changedEntities.Contains(entity))
                {
                    coloredScript.AssignedColor = _color;
                    _changedEntities.Add(entity);
                }
            }
        }
    }
}
