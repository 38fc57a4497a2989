/*
 * On Awake, reads once whether the map system reports the endless level as unlocked, then shows
 * the before-unlock objects when it is locked and the after-unlock objects when it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class EndlessLevelActiveStateSetterUI : MonoBehaviour
    {
        [SerializeField, Header("Systems")]
        private MapSystem _mapSystem;

        [SerializeField, Header("Controls")]
        private GameObject[] _enabledBeforeUnlockingEndlessLevel;
        [SerializeField]
        private GameObject[] _enabledAfterUnlockingEndlessLevel;

        private void Awake()
        {
            // The unlock state is read only here, so a later unlock is not shown until this
            // component is created again.
            var hasUnlockedEndlessLevel = _mapSystem.DidUnlockEndlessLevel;
            foreach(var go in _enabledBeforeUnlockingEndlessLevel)
            {
                go.SetActive(!hasUnlockedEndlessLevel);
            }

            foreach(var go in _enabledAfterUnlockingEndlessLevel)
            {
                go.SetActive(hasUnlockedEndlessLevel);
            }
        }
    }
}
