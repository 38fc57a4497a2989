using System;
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.Character
{
    /// <summary>What the character's motor does and runs into, for the animation and the game rules.</summary>
    public class CharacterMotorEvents : MonoBehaviour
    {
        public struct CollisionEventData
        {
            public Block Block;
            public Rigidbody Rigidbody;
            public ImpactLocationType ImpactLocation;
        }

        [Serializable]
        public class CollisionEvent : UnityEvent<CollisionEventData> { }

        [Serializable]
        public class LaneChangeEvent : UnityEvent<int> { }

        public LaneChangeEvent OnLaneChangeStarted = new LaneChangeEvent();
        public UnityEvent OnJumpStarted = new UnityEvent();
        public UnityEvent OnDiveStarted = new UnityEvent();
        public UnityEvent OnRollStarted = new UnityEvent();
        public UnityEvent OnRollFinished = new UnityEvent();
        public UnityEvent OnTeleportingStarted = new UnityEvent();
        public UnityEvent OnTeleportingFinished = new UnityEvent();

        public CollisionEvent OnFrontalImpact = new CollisionEvent();
        public CollisionEvent OnLaneChangeFrontalImpact = new CollisionEvent();
        public CollisionEvent OnSideImpact = new CollisionEvent();
        public CollisionEvent OnLowerImpact = new CollisionEvent();
    }
}
