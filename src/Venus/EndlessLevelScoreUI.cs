/*
 * Shows the map system's endless-level score when its slice is about to show, hiding the score
 * elements unless the score is above zero.
 */
using NORLAFEN.Components.UI;
using UnityEngine;
using TMPro;

namespace NORLAFEN.Venus
{
	public class EndlessLevelScoreUI : MonoBehaviour
	{ 
        [SerializeField] Slice _slice;

        [Header("Systems")]
        [SerializeField] MapSystem _mapSystem = default;
        
        [Header("Controls")]
        [SerializeField] GameObject _endlessScoreElements = default;
        [SerializeField] TextMeshProUGUI _scoreLabel = default;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
        }

        private void Slice_OnPrepareShow()
        {
            var score = _mapSystem.GetEndlessLevelScore;

            _endlessScoreElements.SetActive(score > 0);
            // The label is written even when the elements are hidden, so with a score of 0 it
            // holds "0".
            _scoreLabel.text = string.Format("{0}", score);
        }
    }
}
