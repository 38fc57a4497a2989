/*
 * Places a drop shadow mesh under an entity each time it spawns and swaps its material by color.
 * On spawn it casts a ray downward from one unit above the entity against the environment layer. A
 * hit places the renderer just above the hit point, and a miss hides it. A color change picks the
 * first matching material, and magnetizing the entity hides the shadow until the next spawn.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EntityDropShadowController : MonoBehaviour
    {
        [System.Serializable]
        private class ColorConfig
        {
            public ColorType Type;
            public Material DropShadow;
        }

        /// <summary>
        /// Because the ray starts 1 unit above the entity, it finds ground up to 0.5 below the
        /// entity.
        /// </summary>
        private const float kMaxRaycastDistance = 1.5f;

        [SerializeField] private MeshRenderer _renderer;
        [SerializeField] private EntityController _entity;
        [SerializeField] private ColoredEntity _coloring;
        [SerializeField] private MagneticEntity _magnetic;
        [SerializeField] private ColorConfig[] _configs;

        /// <summary>
        /// All three serialized references must be set, because they are used without null checks.
        /// </summary>
        void Awake()
        {
            _coloring.OnColorChanged.AddListener(Entity_OnColorChanged);
            _entity.OnSpawned.AddListener(Entity_OnSpawned);
            _magnetic.OnMagnetized.AddListener(Entity_OnMagnetized);
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            RaycastHit hitInfo;
            if (Physics.Raycast(_entity.WorldPosition + new Vector3(0, 1, 0), 
                Vector3.down,
                out hitInfo,
                kMaxRaycastDistance,
                Layers.Environment.Mask))
            {
                // Lifted 0.01 above the surface so the shadow does not z-fight with the ground.
                var position = hitInfo.point + new Vector3(0, 0.01f, 0);
                // The renderer's forward axis points into the surface and its up axis toward world
                // forward; for example, on flat ground forward points straight down.
                var rotation = Quaternion.LookRotation(-hitInfo.normal, Vector3.forward);

                _renderer.transform.SetPositionAndRotation(position, rotation);
                _renderer.enabled = true;
            }
            else
            {
                _renderer.enabled = false;
            }
        }

        private void Entity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
        {
            foreach (var config in _configs)
            {
                // A color with no matching config keeps the current material.
                if (config.Type == args.NewColor)
                {
                    _renderer.sharedMaterial = config.DropShadow;
                    break;
                }
            }
        }

        private void Entity_OnMagnetized()
        {
            _renderer.enabled = false;
        }
    }
}
