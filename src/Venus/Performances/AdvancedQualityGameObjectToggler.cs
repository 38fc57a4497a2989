/*
 * Switches between two sets of GameObjects when the device-quality feature is enabled or disabled.
 */
using UnityEngine;


namespace NORLAFEN.Venus.Performances
{
    public class AdvancedQualityGameObjectToggler : DeviceQualityFeatureController
    {
        [SerializeField] GameObject[] _activeObjectsWhenEnabled;
        [SerializeField] GameObject[] _activeObjectsWhenDisabled;
        protected override void DisableFeature()
        {
            // The other set is activated before this set is deactivated, so an object listed in
            // both arrays ends up in the state set by the second loop.
            foreach (var gameObject in _activeObjectsWhenDisabled) gameObject.SetActive(true);
            foreach (var gameObject in _activeObjectsWhenEnabled) gameObject.SetActive(false);
        }

        protected override void EnableFeature()
        {
            foreach (var gameObject in _activeObjectsWhenDisabled) gameObject.SetActive(false);
            foreach (var gameObject in _activeObjectsWhenEnabled) gameObject.SetActive(true);
        }
    }
}
