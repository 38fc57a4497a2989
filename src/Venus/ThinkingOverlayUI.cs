/*
 * Holds references to the thinking overlay's spinner image, message label and background, and
 * progress bar. It exposes them as read-only properties so other code can drive the overlay, and
 * has no behavior of its own.
 */
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NORLAFEN.Venus
{
    public class ThinkingOverlayUI : MonoBehaviour
    {
        [Header("Controls")]
        [SerializeField] private GameObject _spinner = null;
        [SerializeField] private Image _spinnerImage;
        [SerializeField] private TextMeshProUGUI _messageLabel;
        [SerializeField] private GameObject _messageLabelBackground = null;
        [SerializeField] private ProgressBar _progressBar = null;

        public Image SpinnerImage => _spinnerImage;
        public TextMeshProUGUI MessageLabel => _messageLabel;
        public GameObject MessageLabelBackground => _messageLabelBackground;
        public ProgressBar ProgressBar => _progressBar;
    }
}
