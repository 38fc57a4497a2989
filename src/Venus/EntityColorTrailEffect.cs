/*
 * Restyles a particle trail whenever the sibling ColoredEntity changes color. The first config
 * whose EntityColor matches the new color supplies the start color gradient, the particle and
 * trail material, and the morph mesh material, and then the particles restart. A new color with no
 * matching config leaves the current look unchanged and does not replay the particles.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Changes the material used by a particle trail.
    /// </summary>
    public class EntityColorTrailEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particles;
        [SerializeField] private ParticleSystemRenderer _particlesRenderer;
        [SerializeField] private MeshRenderer _morphRenderer;
        [SerializeField] private EffectColorConfig[] _configs;

        private ColoredEntity _colorEntity;

        [System.Serializable]
        private class EffectColorConfig
        {
            public ColorType EntityColor;
            public Gradient EffectColor;
            public Material ParticleMaterial;
            public Material MorphMaterial;
        }

        void Awake()
        {
            // A ColoredEntity must be on the same GameObject; it is used without a null check.
            _colorEntity = this.GetComponent<ColoredEntity>();

            _colorEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);
        }

        private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
        {
            // MainModule is a struct wrapper that writes straight through to the particle system,
            // so setting startColor on this local copy takes effect.
            var main = _particles.main;

            for (int i = 0; i < _configs.Length; i++)
            {
                var config = _configs[i];

                if (config.EntityColor == args.NewColor)
                {
                    main.startColor = config.EffectColor;
                    // Shared materials are assigned, so no per-renderer material copy is created.
                    _particlesRenderer.sharedMaterial = config.ParticleMaterial;
                    _particlesRenderer.trailMaterial = config.ParticleMaterial;
                    _morphRenderer.sharedMaterial = config.MorphMaterial;

                    _particles.Play();
                    break;
                }
            }
        }
    }
}
