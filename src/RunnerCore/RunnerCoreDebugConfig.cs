/*
 * An asset holding an optional motor configuration, from which RunnerCoreManager reads its speed
 * and gravity values.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore
{
    [CreateAssetMenu(menuName = "RunnerCore/RunnerCoreDebugConfig")]
    public class RunnerCoreDebugConfig : ScriptableObject
    {
        public Character.CharacterMotorConfig MotorConfig;
    }
}
