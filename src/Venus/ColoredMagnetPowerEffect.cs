/*
 * Each update pulls magnetic entities within range of the main character toward it, filtered by
 * the power's color. The range is the range property sum or the default. The sphere is centered on
 * the main character, not on the power's effect source.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ColoredMagnetPowerEffect : PowerEffect
    {
        [SerializeField] private float _defaultRange = 20f;
        [SerializeField] private PropertyType _rangeProperty = null;
        [SerializeField] private MagnetSystem _magnetSystem = null;
        [SerializeField] private MainCharacterSystem _mainCharacterSystem = null;

        private List<MagneticEntity> _magneticEntities = new List<MagneticEntity>(100);
        private ColorType _color;

        public override void OnActivated()
        {
            var coloring = Owner.Context.Get<PowerColoringContext>();
            _color = coloring.AssignedColor;
        }

        public override void OnUpdated()
        {
            var range = Owner.PropertyValues.GetPropertySumOrDefault(_rangeProperty, _defaultRange);

            MagnetizeColoredEntitiesInSphere(_magnetSystem, _color,
                _mainCharacterSystem.MainCharacter.transform, range, _magneticEntities);
        }

        /// <summary>
        /// Reusable filter for a colored magnet. Entities with a ColoredEntity are magnetized when
        /// compatible with color. Entities without one are magnetized only when color is None. For
        /// example, a red power pulls compatible colored pickups but never uncolored ones. The
        /// caller supplies entityCache, and FindMagneticEntities fills it from the sphere around
        /// source.
        /// </summary>
        public static void MagnetizeColoredEntitiesInSphere(MagnetSystem magnetSystem, ColorType color,
            Transform source, float radius, List<MagneticEntity> entityCache)
        {
            magnetSystem.FindMagneticEntities(source.position, radius, entityCache);
            foreach (var entity in entityCache)
            {
                var coloredEntity = entity.Entity.GetComponent<ColoredEntity>();

                if (coloredEntity != null)
                {
                    if (ColorUtils.IsCompatibleColor(color, coloredEntity.AssignedColor))
                    {
                        entity.Magnetize(source);
                    }
                }
                else if (color == ColorType.None)
                {
                    entity.Magnetize(source);
                }
            }
        }
    }
}
