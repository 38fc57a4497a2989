/*
 * Trigger volume that reports a CharacterMotor entering or leaving it through its enter and exit
 * events. For preset collider types, Awake builds the trigger box and sets its layer. For Custom,
 * Awake only corrects the layer and checks that a collider exists. A small state machine (Ready →
 * Entered → Exited or back to Ready) limits reporting to one entry when _triggerOnce is set.
 * OnEnable rearms it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.Character
{
    [Serializable]
    public class CharacterTriggerEvent : UnityEvent<CharacterMotor> { }

    public class CharacterTrigger : TriggerBase
    {
        public enum ColliderType
        {
            Default = 0,
            LowCell = 1,
            Custom = 9999,
        }

        private enum TriggerState
        {
            Ready,
            Entered,
            Exited,
        }

        [SerializeField] private ColliderType _colliderType;
        [SerializeField] private bool _triggerOnce = true;
        public bool DetectCollisions = true;
        private TriggerState _state;

        private void Awake()
        {
            if (_colliderType == ColliderType.Default)
            {
                Vector3 size = new Vector3(3f, 2f, 3f);
                // Centring at half height and half depth puts the box's bottom face on the
                // object's origin and extends it forward. Default size 3×2×3 gives center (0, 1,
                // 1.5), spanning y 0..2 and z 0..3.
                Vector3 center = new Vector3(0f, size.y * 0.5f, size.z * 0.5f);
                MakeBoxCollider(center, size);
            }
            else if (_colliderType == ColliderType.LowCell)
            {
                // LowCell has the same footprint at a third of the height, giving center (0, 1/3,
                // 1.5).
                Vector3 size = new Vector3(3f, 2f / 3f, 3f);
                Vector3 center = new Vector3(0f, size.y * 0.5f, size.z * 0.5f);
                MakeBoxCollider(center, size);
            }
            else if (_colliderType == ColliderType.Custom)
            {
                if(gameObject.layer != Layers.CharacterTrigger.Value)
                {
                    Debug.LogWarning("Changing layer on Character Trigger from " + gameObject.layer + " to CharacterTrigger", this);
                    gameObject.layer = Layers.CharacterTrigger.Value;
                }
                if(GetComponent<Collider>() == null)
                {
                    Debug.LogError("Missing collider on CharacterTrigger " + name, this);
                }
            }
        }

        private void OnEnable()
        {
            // Re-enabling rearms a one-shot trigger.
            _state = TriggerState.Ready;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!DetectCollisions) return;
            // The state becomes Entered before the CharacterMotor check. With _triggerOnce, the
            // first collider to enter consumes the trigger, even if it has no motor.
            if (_triggerOnce && _state != TriggerState.Ready) return;

            _state = TriggerState.Entered;

            CharacterMotor character = other.GetComponent<CharacterMotor>();
            if (character != null)
            {
                OnCharacterEnter.Invoke(character);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (!DetectCollisions) return;
            // An exit is handled only after a recorded entry, so exits without a matching accepted
            // enter are ignored.
            if (_state != TriggerState.Entered) return;

            if (_triggerOnce)
            {
                _state = TriggerState.Exited;
            }
            else
            {
                _state = TriggerState.Ready;
            }

            CharacterMotor character = other.GetComponent<CharacterMotor>();
            if (character != null)
            {
                OnCharacterExit.Invoke(character);
            }
        }

        private void MakeBoxCollider(Vector3 offset, Vector3 size)
        {
            // Gives generated boxes the same CharacterTrigger layer that Awake requires for Custom
            // triggers.
            gameObject.layer = Layers.CharacterTrigger.Value;
            BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            collider.size = size;
            collider.center = offset;
            collider.isTrigger = true;
        }
    }
}
