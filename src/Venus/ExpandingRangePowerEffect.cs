/*
 * Base for powers that act on entities inside a sphere that grows from where the power was
 * activated. Each update advances a timer, interpolates the radius and refills the shared entity
 * cache, which subclasses read after calling base.OnUpdated.
 */
using System.Collections.Generic;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public abstract class ExpandingRangePowerEffect : RunnerCore.Powers.PowerEffect
    {
        [SerializeField] private float _initialRangeInCells = 5f;
        [SerializeField] private float _targetRangeInCells = 25f;
        [SerializeField] private float _duration = 1f;

        protected List<EntityController> _entityCache = new List<EntityController>(100);
        private float _timer = 0;
        private Vector3 _activationOrigin;

        public override void OnActivated()
        {
            _activationOrigin = Owner.EffectSourceTransform.position;
        }

        public override void OnUpdated()
        {
            _timer += Time.deltaTime;

            var duration = Mathf.Min(Owner.Config.BaseDuration, _duration);
            var completeness = Mathf.Min(1f, _timer / duration);

            // The sweep lasts the shorter of this duration and the power's base duration, and
            // completeness stops at 1. With the defaults at halfway, lerp(5, 25, 0.5) = 15, times
            // 3 gives a radius of 45.
            var blend = Mathf.Lerp(_initialRangeInCells, _targetRangeInCells, completeness) * 3f;
            EntityManager.FindEntitiesWithinSphere(_activationOrigin, blend, _entityCache);
        }
    }
}
