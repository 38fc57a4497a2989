/*
 * Handlers for a debug panel that toggle the Graphy overlay, its advanced module, and a text panel
 * showing the device rating system's info.
 */
using Tayx.Graphy;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus.Performances
{
    public class VenusDeviceInfoManager : MonoBehaviour
    {
        [SerializeField] GraphyManager _manager;
        [SerializeField] GameObject _norlafenSystemInfoContainer;
        [SerializeField] Text _norlafenSystemInfo;

        public void ToggleGraphy()
        {
            _manager.ToggleActive();
        }

        public void ToggleGraphyAdvancedData()
        {
            // Only acts while Graphy is active. Any state other than OFF becomes OFF, and OFF
            // becomes FULL.
            if (_manager.Active)
            {
                _manager.AdvancedModuleState =
                    _manager.AdvancedModuleState != GraphyManager.ModuleState.OFF ?
                    GraphyManager.ModuleState.OFF : GraphyManager.ModuleState.FULL;
            }
        }

        public void ToggleNorlafenSystemInfo()
        {
            // The text is refreshed on every toggle, including the one that hides it.
            _norlafenSystemInfo.text = DeviceRatingSystem.Instance.GetSystemInfo();
            _norlafenSystemInfoContainer.SetActive(!_norlafenSystemInfoContainer.activeSelf);
        }

        /// <summary>
        /// Initialize destroys the whole panel GameObject.
        /// </summary>
        public void Initialize() => Destroy(gameObject);
    }
}
