/*
 * Fills one run level entry with its name and shows the first Rating rating objects; for example,
 * a rating of 2 activates indices 0 and 1.
 */
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class SpinEntryUI : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _titleText;

        [SerializeField]
        private GameObject[] _ratingRoots;

        public void Setup(ExtendRunConfig.Level level)
        {
            _titleText.SetText(level.Name);

            for (int i = 0; i < _ratingRoots.Length; i++)
            {
                _ratingRoots[i].SetActive(i < level.Rating);
            }
        }
    }
}
