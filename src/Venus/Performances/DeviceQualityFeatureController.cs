/*
 * On Awake, asks the DeviceRatingSystem singleton whether the active quality profile grants the
 * serialized feature, then calls exactly one of EnableFeature or DisableFeature.
 */
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    public abstract class DeviceQualityFeatureController : MonoBehaviour
    {
        [SerializeField] protected Features _toCheck;

        protected abstract void EnableFeature();
        protected abstract void DisableFeature();


        /// <summary>
        /// Overrides must call base.Awake, or the check is skipped.
        /// </summary>
        protected virtual void Awake()
        {
            DoTheJob();
        }


        private void DoTheJob()
        {
            if(DeviceRatingSystem.Instance.HasFeature(_toCheck))
            {
                EnableFeature();
            }
            else
            {
                DisableFeature();
            }
        }
    }
}
