/*
 * On Awake, writes the build's version text into a label prefixed with "Vers. ", then hides the
 * debug category object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NORLAFEN.Venus
{
    public class DebugCategoryUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject _debugCategory = null;

        [SerializeField]
        private TextMeshProUGUI _versionNumberLabel = null;

        private void Awake()
        {            
            _versionNumberLabel.text = "Vers. " + BuildConfiguration.Current.Info.GetVersionAsText();

            _debugCategory.SetActive(false);
        }
    }
}
