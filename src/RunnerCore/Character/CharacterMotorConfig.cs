using UnityEngine;

namespace NORLAFEN.RunnerCore.Character
{
    [CreateAssetMenu(menuName = "RunnerCore/CharacterMotorConfig")]
    public class CharacterMotorConfig : ScriptableObject
    {
        [Header("Running")]
        public float InitialTargetSpeed = 25f;
        public float FinalTargetSpeed = 35f;
        [Tooltip("Distance run over which the target speed goes from initial to final")]
        public float TargetSpeedRampDistance = 5000f;
        [Tooltip("Change of the forward speed toward its target, in m/s per second")]
        public float Acceleration = 20f;
        public float DefaultRunSpeed = 25f;
        public float SpeedBoostMaxSpeed = 50f;

        [Header("Moves")]
        public float Gravity = -40f;
        public float DefaultJumpHeight = 3f;
        public float LaneChangeDuration = 0.15f;
        public float RollDuration = 0.6f;

        [Header("Wall Climbing")]
        public float WallClimpTargetSpeed = 10f;
        public float WallClimpAcceleration = 40f;
        public float WallClimpFinishJumpSpeed = 15f;
        public float WallClimpFinishJumpHeight = 1f;
        public float MaxWallClimpDistance = 8f;
    }
}
