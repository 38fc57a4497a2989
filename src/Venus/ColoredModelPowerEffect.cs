/*
 * Attaches this effect object to the power's source transform with a zero local offset. It shows
 * only the model whose color matches the power's assigned color and starts the particle systems.
 * On deactivation it replays the start particles, stops and clears the loop particles, and hides
 * every model.
 */
using System;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ColoredModelPowerEffect : PowerEffect
    {
        /// <summary>
        /// Pairs a color with the model to show for it. It is serializable so the pairs can be
        /// edited on the component.
        /// </summary>
        [Serializable]
        private class ColorModels
        {
            public ColorType Color;
            public GameObject Model;
        }

        [SerializeField] private ParticleSystem _particleLoopController;
        [SerializeField] private ParticleSystem _particleStartAndController;
        [SerializeField] private ColorModels[] _models;

        public override void OnActivated()
        {
            this.transform.parent = Owner.EffectSourceTransform;
            // With worldPositionStays false the local values are kept rather than recomputed, and
            // the next two lines then zero them so the effect sits exactly on the source.
            this.transform.SetParent(Owner.EffectSourceTransform, false);
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;

            var coloring = Owner.Context.Get<PowerColoringContext>();
            foreach (var model in _models)
            {
                // These Play calls are inside the model loop, so they repeat once per entry. With
                // an empty _models array no particles are started.
                if (_particleStartAndController != null) { _particleStartAndController.Play(true); }
                // If no entry matches the assigned color, every model stays hidden. If several
                // entries share the color, all of them are shown.
                model.Model.SetActive(model.Color == coloring.AssignedColor);
                if (_particleLoopController != null) { _particleLoopController.Play(true); }
            }
        }

        public override void OnDeactivated()
        {
            foreach (var model in _models)
            {
                if (_particleStartAndController != null) { _particleStartAndController.Play(true); }
                if (_particleLoopController != null) { _particleLoopController.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear); }
                model.Model.SetActive(false);
            }
        }
    }
}
