/*
 * Drives the character's speed-blend override while the power is active. Activation forces the
 * blend to 0 with the override on, then after a delay ramps it from 0 to 1. Deactivation ramps it
 * from 1 back to 0 and then turns the override off. Destroying the effect turns it off at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class SmokeCloudPowerEffect : RunnerCore.Powers.PowerEffect
    {
        [SerializeField] private MainCharacterSystem _mainCharacterSystem;
        [SerializeField] private float _transitionTime = 1.5f;
        [SerializeField] private float _delayBeforeActivation = 1f;

        public override void OnActivated()
        {
            _mainCharacterSystem.MainCharacter.GraphicsController.OverrideSpeedBlendValue = 0f;
            _mainCharacterSystem.MainCharacter.GraphicsController.OverrideSpeedBlendFlag = true;

            StartCoroutine(DoTransition(true));
        }

        public override void OnDeactivated()
        {
            StartCoroutine(DoTransition(false));
        }

        public override void OnDestroyed()
        {
            _mainCharacterSystem.MainCharacter.GraphicsController.OverrideSpeedBlendFlag = false;
        }

        IEnumerator DoTransition(bool accelerating)
        {
            float _time = 0f;
            if (accelerating)
            {
                yield return new WaitForSeconds(_delayBeforeActivation);
            }

            // The last frame can overshoot. With a transition of 1.5 and time reaching 1.6, the
            // blend is 1.07 when accelerating or -0.07 when slowing, and that value stays set.
            while (_time < _transitionTime)
            {
                _time += Time.deltaTime;
                float speedBlend = 0f;

                if (accelerating)
                {
                    speedBlend = _time / _transitionTime;
                }
                else
                {
                    speedBlend = (_transitionTime - _time) / _transitionTime;
                }

                _mainCharacterSystem.MainCharacter.GraphicsController.OverrideSpeedBlendValue = speedBlend;

                yield return null;
            }

            if (!accelerating)
            {
                _mainCharacterSystem.MainCharacter.GraphicsController.OverrideSpeedBlendFlag = false;
            }
        }
    }
}
