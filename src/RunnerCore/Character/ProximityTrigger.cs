/*
 * In Awake, creates a 60×60×1 trigger box offset along the object's local negative z and moves the
 * object onto the character-trigger layer. Entering colliders raise OnCharacterEnter with their
 * CharacterMotor.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class ProximityTrigger : TriggerBase
    {
        private const float kTriggerWidth = 60f;
        private const float kTriggerHeight = 60f;
        private const float kTriggerDepth = 1f;

        [Header("A Box Collider will be created at distance")]
        [SerializeField]
        private float _distance = 40f;

        private Vector3 GetBoxSize()
        {
            return new Vector3(kTriggerWidth, kTriggerHeight, kTriggerDepth);
        }

        private void Awake()
        {
            gameObject.layer = Layers.CharacterTrigger.Value;

            BoxCollider trigger = gameObject.AddComponent<BoxCollider>();

            trigger.isTrigger = true;
            // The center is in local space, so with the default of 40 the box sits 40 units along
            // the object's negative local z.
            trigger.center = new Vector3(0, 0, -_distance);
            trigger.size = GetBoxSize();
        }

        private void OnTriggerEnter(Collider other)
        {
            CharacterMotor motor = other.GetComponent<CharacterMotor>();
            // The event is raised even when the entering collider has no CharacterMotor; listeners
            // then receive null.
            OnCharacterEnter.Invoke(motor);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, -_distance), GetBoxSize());
        }
    }
}
