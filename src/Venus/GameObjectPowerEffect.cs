/*
 * Shows a visual effect on the power's source. On activation the object is reparented under the
 * owner's effect source transform, centred, enabled, and both optional particle systems play
 * including children. On deactivation it is disabled and both systems are stopped.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class GameObjectPowerEffect : RunnerCore.Powers.PowerEffect
    {
        [SerializeField] private ParticleSystem _particleController;
        [SerializeField] private ParticleSystem _particleStartSystemController;

        public override void OnActivated()
        {
            base.transform.parent = Owner.EffectSourceTransform;
            // SetParent with false keeps the old local values, so the next two lines zero the
            // position and rotation to sit exactly on the source.
            base.transform.SetParent(Owner.EffectSourceTransform, false);
            base.transform.localPosition = Vector3.zero;
            base.transform.localRotation = Quaternion.identity;
            base.gameObject.SetActive(true);

            if (_particleController != null)
            {
                _particleController.Play(true);
            }

            if (_particleStartSystemController != null)
            {
                _particleStartSystemController.Play(true);
            }
        }

        public override void OnDeactivated()
        {
            base.gameObject.SetActive(false);

            if (_particleController != null)
            {
                _particleController.Stop(true);
            }

            if (_particleStartSystemController != null)
            {
                _particleStartSystemController.Stop(true);
            }
        }
    }
}
