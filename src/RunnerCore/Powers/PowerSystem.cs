/*
 * A shared asset that owns the list of powers currently held. AddPower creates a Power on a new
 * GameObject, links it to a property pool shared by every power, and activates it at once unless
 * it waits for a double tap. TriggerDoubleTap activates the waiting powers. UpdatePowers must run
 * each frame to advance timers and to drop and destroy expired powers. The remove methods expire
 * powers for a reset, either keeping permanent ones deactivated or clearing everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.Common;

namespace NORLAFEN.RunnerCore.Powers
{
    [CreateAssetMenu(menuName = "RunnerCore/Systems/PowerSystem")]
    public class PowerSystem : ScriptableObjectSystem
    {

        [SerializeField]
        private EventChannel _onPowerActivated;
        
        private List<Power> _activePowers = null;

        private PropertyValues _propertyValues;

        private new void OnEnable()
        {
            // The pool and the list are recreated whenever the asset is enabled, so held state
            // starts empty.
            _propertyValues = new PropertyValues();
            _activePowers = new List<Power>();
        }

        public Power AddPower(PowerConfig powerConfig, Action<Power> afterInitialize = null)
        {
            foreach(var power in _activePowers)
            {
                // Expires any held power whose group name is not the empty string and equals the
                // new one. Expired powers stay in the list until UpdatePowers removes them, so the
                // list is unchanged while this loop runs.
                if (power.Config.MutexGroupName != string.Empty && power.Config.MutexGroupName == powerConfig.MutexGroupName)
                {
                    power.Expire();
                }
            }

            GameObject newPowerObject = new GameObject(powerConfig.name);

            Power newPower = newPowerObject.AddComponent<Power>();
            newPower.Initialize(powerConfig, _propertyValues);
     
            _activePowers.Add(newPower);

            // The callback runs after Initialize but before any immediate activation, so it can
            // configure the power before its effects activate.
            if (afterInitialize != null)
            {            
                afterInitialize(newPower);            
            }

            // Immediate and Passive powers start now; DoubleTap powers stay Inactive until
            // TriggerDoubleTap.
            if (newPower.Config.ActivationType == Power.ActivationType.Immediate || newPower.Config.ActivationType == Power.ActivationType.Passive)
            {
                newPower.Activate();
            }

            return newPower;
        }

        public bool TriggerDoubleTap()
        {
            bool atLeastOneActivated = false;
            foreach (var power in _activePowers)
            {
                // Every Inactive double-tap power activates and raises the event once each, while
                // those on cooldown are skipped. The method returns true if any power activated.
                if (power.Config.ActivationType == Power.ActivationType.DoubleTap && power.Status == Power.StatusType.Inactive)
                {
                    power.Activate();
                    _onPowerActivated.Raise();
                    atLeastOneActivated = true;
                }
            }
            return atLeastOneActivated;
        }

        public void UpdatePowers()
        {
            // Walking backwards lets expired powers be removed by index without skipping the entry
            // that follows.
            for (int i = _activePowers.Count-1; i >= 0; --i)
            {
                var power = _activePowers[i];
              
                power.UpdatePower();
                   
                if (power.Status == Power.StatusType.Expired)
                {
                    _activePowers.RemoveAt(i);
                    // Destroying the GameObject also removes the Power component with it.
                    GameObject.Destroy(power.gameObject);
                }
               
            }
        }

        public void RemoveAllNonPermanentPowers()
        {
            // Unlike UpdatePowers, this removes powers from the list without destroying their
            // GameObjects.
            for (int i = _activePowers.Count - 1; i >= 0; --i)
            {
                var power = _activePowers[i];
                if(power.Config.DurationType != Power.DurationType.Permanent)
                {
                    power.Expire();
                    _activePowers.RemoveAt(i);
                }
            }
        }

        public void RemoveAllPowers()
        {
            // Every power expires, permanent ones included, and then the list is emptied without
            // destroying any GameObjects.
            foreach (var power in _activePowers)
            {
                power.Expire();
            }

            _activePowers.Clear();
        }

        public void DeactivateAndRemoveAllPowers()
        {
            for (int i = _activePowers.Count - 1; i >= 0; --i)
            {
                var power = _activePowers[i];
                // Timed powers expire and leave the list. Permanent ones stay held but are
                // deactivated, which puts an active or cooling non-passive one on cooldown.
                if (power.Config.DurationType != Power.DurationType.Permanent)
                {
                    power.Expire();                    
                    _activePowers.RemoveAt(i);
                }
                else
                {
                    power.Deactivate();
                }
            }
        }
    }
}
