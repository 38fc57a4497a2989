/*
 * Scores the device once when the singleton initializes, then picks a quality profile by that
 * score and applies its frame rate cap and Unity quality level. A device listed in the config gets
 * its fixed rating. Otherwise CPU, RAM, GPU and Android API ratings are averaged, and the GPU part
 * is itself an average of model, VRAM and texture size ratings. Other code reads the chosen
 * profile through HasFeature and DeviceLevel, which need ApplyCurrentDeviceRating to have run
 * first.
 */
using System;
using System.Text.RegularExpressions;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus.Performances
{
    [PrefabPath("DeviceRatingSystem")]
    public class DeviceRatingSystem : SingletonMonoBehaviour<DeviceRatingSystem>
    {
        private const string LogsHeader = "[DeviceRatingSystem] ";

        [SerializeField]                       private VenusDeviceInfoManager  _infoManager;
        [SerializeField]                       private DeviceQualityConfig     _config;
        
        /// <summary>
        /// Set only in ApplyCurrentDeviceRating; DeviceLevel, HasFeature and GetSystemInfo all
        /// dereference it.
        /// </summary>
        private DeviceQualityProfile _currentProfile;


        /// <summary>
        /// A rating of 0 makes the device unsupported, whether it comes from a fixed list entry,
        /// from low averaged ratings, or from shader level 20 in the computed path.
        /// </summary>
        public bool        IsSupportedDevice => (DeviceRating > 0);
        public DeviceLevels DeviceLevel      => _currentProfile.DeviceLevel;


        public int DeviceRating   { get; private set; }
        /// <summary>
        /// Left at 0 when the device is found in the fixed list, since the computation returns
        /// early.
        /// </summary>
        public int GpuQualityRating   { get; private set; }


        protected override void SubclassInitialize()
        {            
            // DeviceRating must be set first because FindQualityProfile reads it.
            DeviceRating = CalculateAndroidDevicePerformanceRating();
            ApplyCurrentDeviceRating();
        }


        private int CalculateAndroidDevicePerformanceRating()
        {
            var deviceRating = 0;

            //if we are in the list with a fixed performance, we just use it
            foreach(var phone in _config.AndroidDevices)
            {
                // Entries are tried in order, and the first whose Model is a substring of the
                // reported model wins.
                if(SystemInfo.deviceModel.Contains(phone.Model)) //doing Contains because some models have param removed sometimes 
                {
                    Debug.Log($"{LogsHeader}phone in the custom list: {phone.Model}[{phone.Rating}]");
                    return phone.Rating;
                }
            }
            //if we are here, we need to determine the performance

            //mem
            var memQualityRating = 100;
            // Example: bounds (Rating 20, Boundary 2048) then (50, 4096) give 50 for 3000 MB;
            // above 4096 the rating stays 100.
            foreach(var memoryRatings in _config.SystemMemoryRatings)
            {
                if(SystemInfo.systemMemorySize <= memoryRatings.Boundary)
                {
                    memQualityRating = memoryRatings.Rating;
                    Debug.Log($"{LogsHeader}memQualityRating: {memoryRatings.Rating}");
                    break;
                }
            }

            //cpu
            var cpuQualityRating = 100;
            // Same first-match rule, applied to the processor count.
            foreach(var cpuCoresRatings in _config.CpuCoresRatings)
            {
                if(SystemInfo.processorCount <= cpuCoresRatings.Boundary)
                {
                    cpuQualityRating = cpuCoresRatings.Rating;
                    Debug.Log($"{LogsHeader}cpuQualityRating: {cpuCoresRatings.Rating}");
                    break;
                }
            }


            //GPU is a bit more complex, as we have multiple ways to extract info with parms
            int gpuQualityLevel = -1;
            var modelFound = false;

            //we iterate gpu list to know if we have a match
            foreach(var gpuInfo in _config.Gpus)
            {
                // Vendor and model are both matched as substrings of the same name; a vendor hit
                // without a model hit moves on to the next vendor.
                if(SystemInfo.graphicsDeviceName.Contains(gpuInfo.Name)) //very empiric name matching
                {
                    //we know the phone gpu vendor at least, so we iterate the models to find a match
                    foreach(var model in gpuInfo.RatedModels)
                    {
                        if(SystemInfo.graphicsDeviceName.Contains(model.Model))
                        {
                            gpuQualityLevel = model.Rating;
                            Debug.Log($"{LogsHeader}gpuQualityLevel: {model.Rating}");
                            modelFound = true;
                            break;
                        }
                    }
                }

                if(modelFound) break;
            }

            var gpuMemQualityLevel = 100;
            foreach(var memoryRatings in _config.GpuMemoryRatings)
            {
                if(SystemInfo.graphicsMemorySize <= memoryRatings.Boundary)
                {
                    gpuMemQualityLevel = memoryRatings.Rating;
                    Debug.Log($"{LogsHeader}gpuMemQualityLevel: {memoryRatings.Rating}");
                    break;
                }
            }

            var maxTexSizeQualityLevel = 100;
            foreach(var maxTexSizeRating in _config.TextureSizeRatings)
            {
                if(SystemInfo.maxTextureSize <= maxTexSizeRating.Boundary)
                {
                    maxTexSizeQualityLevel = maxTexSizeRating.Rating;
                    Debug.Log($"{LogsHeader}texSizeQualityLevel: {maxTexSizeRating.Rating}");
                    break;
                }
            }

            //android os
            var androidApi = GetAndroidApiLevel(SystemInfo.operatingSystem);
            var androidApiQualityLevel = 100;
            if(androidApi > 0)
            {
                foreach(var androidApiLevel in _config.AndroidApiLevels)
                {
                    if(androidApi <= androidApiLevel.Boundary)
                    {
                        androidApiQualityLevel = androidApiLevel.Rating;
                        Debug.Log(LogsHeader+"androidApiQualityLevel: "+androidApiLevel.Rating);
                        break;
                    }
                }
            }


            //SM4 and onward support, a shader level of 2.0 brings the overall rating down to 0
            var shaderMultiplier = 1;
            // Shader level 20 zeroes the final rating, which makes the device unsupported.
            if(SystemInfo.graphicsShaderLevel == 20) shaderMultiplier = 0;
            Debug.Log($"{LogsHeader}shaderMultiplier: {shaderMultiplier}");
            
            //discovering a GPU is more important than knowing its memory or max tex size, so we use a ponderation
            var gpuRating = (gpuQualityLevel <= 0 ? 0 : gpuQualityLevel);
            gpuRating += gpuMemQualityLevel + maxTexSizeQualityLevel;
            var splitter = (gpuQualityLevel<0) ? 2 : 3;
            GpuQualityRating = gpuRating/splitter;
            Debug.LogFormat(LogsHeader + "gpuQualityRating -> {0}/{1}={2}", gpuRating, splitter, GpuQualityRating);


            //Now that we got all devices data, we generate a final rating
            //if we miss a value, we remove it from the average calcul, DIVIDING BY THE COUNT OF POINTS ACQUIRED
            gpuRating = (androidApi <= 0 ? 0 : androidApiQualityLevel);
            gpuRating += memQualityRating + cpuQualityRating + GpuQualityRating;
            splitter = (androidApi < 0) ? 3 : 4;
            deviceRating = (gpuRating / splitter)*shaderMultiplier;
            
            // Clamping keeps out-of-range config ratings within 0..100.
            deviceRating = Mathf.Clamp(deviceRating, 0, 100);
            Debug.LogFormat(LogsHeader + "finalDeviceRating -> {0}/{1}*{2}={3} ", gpuRating, splitter, shaderMultiplier, deviceRating);

            return deviceRating;
        }


        /// <summary>
        /// Returns the first API-&lt;digits&gt; number in the OS string, or -1 when there is none
        /// or no match parses as an int.
        /// </summary>
        private int GetAndroidApiLevel(string os)
        {
            //"Android OS 9 / API-27 (PQ3B.190705.003/5772324)"	- "Android OS 11 / API-30 (RP1A.200720.011/6536520)"

            Regex regex = new Regex("API-(?<level>\\d+)");
            int level = -1;

            var matchCollection = regex.Matches(os);
            if(matchCollection.Count == 0)
            {
                Debug.LogError(LogsHeader + "No API level found in the OS string definition. Please check that the regex pattern is still valid.");
            }

            foreach(Match match in matchCollection)
            {
                // A failed TryParse sets level to 0, so it is reset to -1 before the next match is
                // tried.
                if(int.TryParse(match.Groups["level"].Value, out level)) break;
                else
                {
                    level = -1;
                }
            }

            return level;
        }


        /// <summary>
        /// Uncapped sets a target of 1000, CapTo60 sets 60, and every other cap value falls back to
        /// 30. The info manager is initialized only after the profile is applied.
        /// </summary>
        private void ApplyCurrentDeviceRating()
        {
            Debug.Log($"{LogsHeader}applying {DeviceRating} rating settings.");

            _currentProfile = FindQualityProfile();

            Debug.Log($"{LogsHeader}applying the {_currentProfile.DeviceLevel} profile.");

            switch(_currentProfile.FPSCap)
            {
                case FPSCap.Uncapped:
                    Application.targetFrameRate = 1000;
                    Debug.Log($"{LogsHeader}applying unlimited framerate.");
                    break;
                case FPSCap.CapTo60:
                    Application.targetFrameRate = 60;
                    Debug.Log($"{LogsHeader}limiting framerate to 60 FPS.");
                    break;
                default:
                    Application.targetFrameRate = 30;
                    Debug.Log($"{LogsHeader}limiting framerate to 30 FPS.");
                    break;
            }

            QualitySettings.SetQualityLevel(_currentProfile.QualityLevel);
            _infoManager.Initialize();
        }


        /// <summary>
        /// Below a rating of 60, fixedDeltaTime moves linearly from 1/40 s at rating 0 to 1/60 s at
        /// rating 60; e.g. rating 30 gives about 0.0208 s. From 60 up, it is left unchanged.
        /// </summary>
        private void ApplyPhysicQuality()
        {
            var threshold = 60;
            if(DeviceRating < threshold)
            {
                float ratio = Mathf.Clamp01((float)DeviceRating / threshold);
                float delta = Mathf.Lerp(1f / 40f, 1f / 60f, ratio);
                Time.fixedDeltaTime = delta;
                Debug.Log($"{LogsHeader}setting new fixed delta time to {delta}");
            }
        }


        /// <summary>
        /// Profiles are read in order, and the first whose DeviceLevel as an int is at least
        /// DeviceRating wins, so profiles must be ordered by ascending level. The first VeryLow
        /// profile seen is the fallback when none qualifies; with no VeryLow profile either, the
        /// result is null.
        /// </summary>
        private DeviceQualityProfile FindQualityProfile()
        {
            DeviceQualityProfile currentProfile = null;
            foreach(DeviceQualityProfile qualityProfile in _config.DeviceQualityProfiles)
            {
                if(currentProfile == null && qualityProfile.DeviceLevel == DeviceLevels.VeryLow)
                {

                    currentProfile = qualityProfile;
                }

                if(DeviceRating <= (int)qualityProfile.DeviceLevel)
                {
                    currentProfile = qualityProfile;
                    break;
                }
            }

            return currentProfile;
        }


        /// <summary>
        /// Delegates to the current profile's any-bit check.
        /// </summary>
        public bool HasFeature(Features feature)
        {
            return _currentProfile.HasFeature(feature);
        }


        /// <summary>
        /// Builds multi-line diagnostic text with the device level, the rating and raw SystemInfo
        /// values.
        /// </summary>
        public string GetSystemInfo()
        {
            return
                "Current Device Level: " + (_currentProfile.DeviceLevel)+"["+DeviceRating+"]"+
                "\n\nModel: " + SystemInfo.deviceModel +
                "\nGPU Name: " + SystemInfo.graphicsDeviceName +
                "\nGPU Vendor: " + SystemInfo.graphicsDeviceVendor +
                "\nGPU Version: " + SystemInfo.graphicsDeviceVersion +
                "\nGPU RAM: " + SystemInfo.graphicsMemorySize +
                "\nGPU Shader Level: " + SystemInfo.graphicsShaderLevel +
                "\nMax Texture Size: " + SystemInfo.maxTextureSize +
                "\nOS: " + SystemInfo.operatingSystem +
                "\nCPU Type: " + SystemInfo.processorType +
                "\nCPU Count: " + SystemInfo.processorCount +
                "\nRAM: " + SystemInfo.systemMemorySize +
                "\nResolution: "+ Screen.currentResolution;
        }
    }
}
