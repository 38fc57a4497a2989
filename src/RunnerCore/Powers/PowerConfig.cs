/*
 * Authoring data for one power: how it activates and ends, which effect prefabs it spawns, the
 * values applied while it is active and while it is held, its icons, and its timings in seconds.
 * When a power is added, held powers with the same non-empty group name are expired.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.Powers
{
    [CreateAssetMenu(menuName = "RunnerCore/PowerConfig")]
    public class PowerConfig : ScriptableObject
    {
        public Power.DurationType DurationType;
        public Power.ActivationType ActivationType;
        public PowerEffect[] EffectPrefabs;

        public string MutexGroupName;

        public PropertyValue[] ActivePropertyValues;
        public PropertyValue[] PassivePropertyValues;

        /// <summary>
        /// Keeps data that was saved under the old field name.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("IconSprite")]
        public Sprite ActiveIconSprite;
        public Sprite RechargingIconSprite;

        public float BaseDuration = 10.0f;
        public float BaseCooldown = 10.0f;
    }
}
