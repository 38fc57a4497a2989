/*
 * Makes an entity magnetizable. Magnetize fires OnMagnetized, records the target and registers the
 * entity with the MagnetSystem, which moves it while the flag stays set. Each spawn clears the
 * flag, so the system drops the entity on its next update.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.Entities
{
    public class MagneticEntity : MonoBehaviour
    {

        public UnityEvent OnMagnetized;

        [SerializeField]
        private MagnetSystem _magnetSystem;

        public EntityController Entity { get; private set; }

        public Transform Target { get; private set; }

        public bool IsMagnetized
        {
            get { return _isMagnetized; }
        }

        private bool _isMagnetized = false;

        private void Awake()
        {
            // Requires an EntityController on the same object.
            Entity = GetComponent<EntityController>();
            Entity.OnSpawned.AddListener(Entity_OnSpawned);
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            _isMagnetized = false;
        }

        public void Magnetize(Transform target)
        {
            OnMagnetized.Invoke();

            Target = target;
            _isMagnetized = true;
            _magnetSystem.AddMagneticEntity(this);
        }
    }
}
