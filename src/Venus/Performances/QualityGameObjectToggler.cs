/*
 * Shows or hides its own GameObject as the device-quality feature is enabled or disabled.
 */
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    public class QualityGameObjectToggler : DeviceQualityFeatureController
    {
        protected override void DisableFeature() => gameObject.SetActive(false);

        protected override void EnableFeature() => gameObject.SetActive(true);
    }
}
