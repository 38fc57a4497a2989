/*
 * Relays character-enter events from the nearest TriggerBase above a themed asset's spawn point to
 * its own OnCharacterEnter. It subscribes when the asset spawns and unsubscribes when it despawns.
 * Listeners therefore see entries only while the asset is present and this object is active in the
 * hierarchy.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;
    using NORLAFEN.Common;

    public class ThemedAssetCharacterTrigger : TriggerBase
    {
        [SerializeField]
        private ThemedAsset _asset;

        private TriggerBase _trigger;

        private void Awake()
        {
            if (_asset == null)
            {
                Debug.LogError($"Missing ThemedAsset reference", _asset);
                return;
            }

            _asset.OnAssetSpawned.AddListener(Asset_OnAssetSpawned);
            _asset.OnAssetDespawned.AddListener(Asset_OnAssetDespawned);
        }

        private void Asset_OnAssetSpawned()
        {
            // The search starts at the asset's parent, not at the asset itself.
            _trigger = GetComponentInAllParents<TriggerBase>(_asset.transform.parent);

            if (_trigger == null)
            {
                Debug.LogError($"ThemedAsset {name} is spawned on in a hiearchy that does not have a TriggerBase: Parent={transform.parent}", this);
                return;
            }

            _trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
        }

        private void Asset_OnAssetDespawned()
        {
            if (_trigger == null)
                return;

            _trigger.OnCharacterEnter.RemoveListener(Trigger_OnCharacterEnter);
            // Cleared so a second despawn does nothing.
            _trigger = null;
        }


        private void Trigger_OnCharacterEnter(CharacterMotor motor)
        {
            // Entries are dropped while this object is inactive, even though the subscription
            // stays in place.
            if (!gameObject.activeInHierarchy)
                return;

            OnCharacterEnter.Invoke(motor);
        }

        /// <summary>
        /// Walks up one parent at a time and returns the first match, or null past the root.
        /// </summary>
        private static T GetComponentInAllParents<T>(Transform t) where T : Component
        {
            if (t == null)
                return null;

            var result = t.GetComponent<T>();

            if (result != null)
                return result;

            return GetComponentInAllParents<T>(t.parent);
        }
    }
}
