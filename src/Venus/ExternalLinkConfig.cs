/*
 * Asset holding the web address that a linked button opens in the browser when the user clicks it.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/ExternalLink Config")]
    public class ExternalLinkConfig : ScriptableObject
    {
        [Tooltip("Target URL will be opened in a browser when the user clicks the associated button.")]
        public string TargetURL = "https://studio.example/";
    }
}
