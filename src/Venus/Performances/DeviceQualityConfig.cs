/*
 * Asset holding the tables DeviceRatingSystem uses to score a device from 0 to 100, and the
 * quality profiles it chooses from by that score.
 */
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    [CreateAssetMenu(fileName = "DeviceQualityConfig", menuName = "Venus/Performances/Device Quality Config")]
    public class DeviceQualityConfig : ScriptableObject
    {
        [Header("Quality Settings")] public DeviceQualityProfile[] DeviceQualityProfiles;

        [Header("Hardware Rating Rules")]  
        public RatingBounds[] CpuCoresRatings;
        public RatedGpu[]     Gpus;
        public RatingBounds[] GpuMemoryRatings;
        public RatingBounds[] SystemMemoryRatings;
        public RatingBounds[] TextureSizeRatings;

        [Header("Android OS API Level Ratings")]
        public RatingBounds[] AndroidApiLevels;

        [Header("Rated Devices")]
        public RatedDevice[] AndroidDevices;

        [System.Serializable]
        public class RatingBounds
        {
            public int Rating;
            public int Boundary;
        }

        [System.Serializable]
        public class RatedModel
        {
            public string Model;
            public int Rating;
        }

        [System.Serializable]
        public class RatedGpu
        {
            public string Name;
            public RatedModel[] RatedModels;
        }

        [System.Serializable]
        public class RatedDevice
        {
            public string Name;
            public string Model;
            public int    Rating;
        }
    }
}
