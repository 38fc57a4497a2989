/*
 * Opens the URL from its config through Application.OpenURL on each button click, with the click
 * listener attached once in Awake.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// This class handles external links
    /// </summary>
    public class ExternalLinkUI : MonoBehaviour
    {
        [SerializeField]
        private ExternalLinkConfig _config = null;

        [SerializeField]
        private NORLAFENButton _button = null;

        private void Awake()
        {
            _button.OnClick.AddListener(Button_OnClicked);
        }

        private void Button_OnClicked()
        {
            Application.OpenURL(_config.TargetURL);
        }
    }
}
