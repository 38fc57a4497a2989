/*
 * Tuning asset for a rotating level map. It sets how the map is centred when shown, plus the
 * velocity thresholds, damping and speeds for free spinning, auto-focusing and snapping onto level
 * nodes.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/MapInteraction Config")]
    public class MapInteractionConfig : ScriptableObject
    {
        public enum ShowSetting
        {
            NoCentering,
            SpinToLatestUnlockedLevel,
            SetRotationToLatestUnlockedLevel,
            SpinToLatestPlayedLevel,
            SetRotationToLatestPlayedLevel
        }

        public ShowSetting ShowMode = ShowSetting.SpinToLatestUnlockedLevel;

        [Tooltip("When velocity threshold is reached the system will stop free spin and focus on nearest level node.")]
        public float AngularVelocityThreshold = 0.12f;

        [Tooltip("This setting will determine how much/quickly we decrease the rotation speed during free spinning")]
        public float AngularVelocityDampeningFactor = 15f;

        [Tooltip("This setting will determine how quickly we auto focus on level nodes")]
        public float AutoFocusingSpeed = 10f;

        [Tooltip("This setting will determine when we stop automatic rotation towards level node, and instead snap in place")]
        public float AutoFocusSnappingThreshold = 0.5f;
    }
}
