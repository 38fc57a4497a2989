/*
 * Each time the component is enabled, it fills a message label with text saying that the current
 * backend build version is no longer active.
 */
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;


using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus.Backend
{
    public class BackendRetiredBuildController : MonoBehaviour
    {
        [SerializeField]
        protected Text _messageText;

        public void OnEnable()
        {
            _messageText.text = string.Format(
                "This build ({0}) is no longer active.\n\nPlease update to a newer version.",
                BuildConfiguration.Current.Info.GetBackendVersion());
        }
    }
}
