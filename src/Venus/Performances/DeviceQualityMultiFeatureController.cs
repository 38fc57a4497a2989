/*
 * During Awake, sorts each serialized feature into an enabled or a disabled list by asking the
 * DeviceRatingSystem singleton. It then hands each non-empty list to the subclass, enabled first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    public abstract class DeviceQualityMultiFeatureController : MonoBehaviour
    {
        [SerializeField] protected Features[] _toCheck;

        protected abstract void EnableFeatures(List<Features> toEnable);
        protected abstract void DisableFeatures(List<Features> toDisable);


        protected virtual void Awake()
        {
            DoTheJob();
        }


        private void DoTheJob()
        {
            List<Features> toBeEnabled = new List<Features>();
            List<Features> toBeDisabled = new List<Features>();

            foreach(Features featureToCheck in _toCheck)
            {
                // Each array entry is tested on its own; an entry combining several flags counts
                // as enabled if any one of them is available.
                if(DeviceRatingSystem.Instance.HasFeature(featureToCheck))
                {
                    toBeEnabled.Add(featureToCheck);
                }
                else
                {
                    toBeDisabled.Add(featureToCheck);
                }
            }

            // Empty lists are not passed on, so with an empty _toCheck neither callback runs.
            if(toBeEnabled.Count > 0)
            {
                EnableFeatures(toBeEnabled);
            }

            if(toBeDisabled.Count > 0)
            {
                DisableFeatures(toBeDisabled);
            }
        }
    }
}
