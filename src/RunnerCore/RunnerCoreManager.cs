/*
 * A singleton that exposes movement tuning values. They come from the debug config's motor
 * settings when those exist and from fixed defaults otherwise. SubclassInitialize makes sure a
 * debug config object exists. A config created there has no motor config, so the defaults keep
 * applying until one is assigned.
 */
using UnityEngine;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.RunnerCore
{
    public class RunnerCoreManager : SingletonMonoBehaviour<RunnerCoreManager>
    {
        public RunnerCoreDebugConfig DebugConfig;

        public float MinSpeed
        {
            get
            {               
                // Falls back to 25 when either link is missing; MaxSpeed and Gravity fall back to
                // 35 and -40 in the same way.
                return DebugConfig != null && DebugConfig.MotorConfig != null ? DebugConfig.MotorConfig.InitialTargetSpeed : 25.0f;
            }
        }

        public float MaxSpeed
        {
            get
            {
                return DebugConfig != null && DebugConfig.MotorConfig != null ? DebugConfig.MotorConfig.FinalTargetSpeed : 35.0f;                           
            }
        }

        public float Gravity
        {
            get
            {
                return DebugConfig != null && DebugConfig.MotorConfig != null ? DebugConfig.MotorConfig.Gravity : -40.0f;
            }
        }

        public Character.CharacterMotorConfig MotorConfig
        {
            get
            {
                // Unlike the other properties, this one can return null.
                return DebugConfig != null ? DebugConfig.MotorConfig : null;
            }
        }

        protected override void SubclassInitialize()
        {
            if (DebugConfig == null)
            {
                DebugConfig = ScriptableObject.CreateInstance<RunnerCoreDebugConfig>();
            }
        }
    }
}
