/*
 * One quality tier: the features it grants, the Unity quality level index and frame cap to apply,
 * and the DeviceLevel that DeviceRatingSystem compares the device rating against.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    [Serializable]
    public class DeviceQualityProfile
    {
        [SerializeField][FlagEnumCustomDrawer] private Features     _availableFeatures;
        [SerializeField]                       private int          _qualityLevel;
        [SerializeField]                       private FPSCap       _fpsCap;
        [SerializeField]                       private DeviceLevels _deviceLevel = DeviceLevels.Low;

        public DeviceLevels DeviceLevel => _deviceLevel;
        public FPSCap       FPSCap      => _fpsCap;
        public int          QualityLevel    => _qualityLevel;

        public bool HasFeature(Features feature)
        {
            // True if any bit of feature is in the mask.
            return ((_availableFeatures & feature) != 0);
        }
    }
}
