using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Spawns a particle effect when the entity despawns. If a reference to the entity is not
    /// provided, it attempts to get one from the same GameObject.
    /// </summary>
    public class EntityDespawnParticleEffectController : MonoBehaviour
    {
        [SerializeField] private EntityController _entity;
        [SerializeField] private EntityDespawnParticleEffect _prefab;

        /// <summary>
        /// Does nothing unless both the prefab and the entity are set. The instance sits at this
        /// object's local origin and is handed the entity, which a prefab asset cannot reference on
        /// its own.
        /// </summary>
        void Awake()
        {
            if (_prefab != null && _entity != null)
            {
                var instance = GameObject.Instantiate(_prefab, this.transform, false);
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localRotation = Quaternion.identity;
                instance.RegisterEntity(_entity);
            }
        }

        /// <summary>
        /// Fills _entity from this GameObject only when the component is added or reset in the
        /// editor.
        /// </summary>
        void Reset()
        {
            if (_entity == null)
            {
                _entity = this.GetComponent<EntityController>();
            }
        }
    }
}
