/*
 * Shows a connect button only when the Facebook helper is available and not yet connected,
 * rechecked on each enable. A click starts a connect and hides the button once the result
 * resolves.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class FacebookConnectOnlyUI : MonoBehaviour
    {
        [SerializeField] private GameObject _buttonRoot = null;
        [SerializeField] private NORLAFENButton _connectButton = null;
        [SerializeField] private FacebookHelperConfigUI _facebookHelper = null;

        private void Awake()
        {
            _connectButton.OnClick.AddListener(ConnectButton_OnClick);
        }

        private void OnEnable()
        {
            _buttonRoot.SetActive(_facebookHelper.IsAvailable && !_facebookHelper.IsConnected);
        }

        private void ConnectButton_OnClick()
        {
            _facebookHelper.Connect().Then(connectResult =>
            {
                // On an unresolved result the button stays visible, so the player can try again.
                if(connectResult.Resolved)
                {
                    _buttonRoot.SetActive(false);
                }
            });
        }
    }
}
