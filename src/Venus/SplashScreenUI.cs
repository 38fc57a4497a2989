/*
 * Shows splash screen progress. While enabled, it registers itself with the system and mirrors the
 * system's progress state into a progress bar, percent text and description.
 */
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class SplashScreenUI : MonoBehaviour
    {
        [SerializeField] private SplashScreenSystem _system;

        [SerializeField] private GameObject _progressBarRoot;
        [SerializeField] private TextMeshProUGUI _progressDescription;
        [SerializeField] private TextMeshProUGUI _progressText;
        [SerializeField] private Components.UI.ProgressBar _progressBar;

        private void OnEnable()
        {
            _system.RegisterActiveUI(this);

            // Copies the system's current state on enable, so a newly enabled UI starts in step
            // with it.
            ProgressEnabled = _system.ProgressEnabled;
            UpdateProgress(_system.Progress);
        }
        
        private void OnDisable()
        {
            _system.RegisterActiveUI(null);
        }

        public bool ProgressEnabled
        {
            set => _progressBarRoot.SetActive(value);
        }

        public void SetDescription(string description)
        {
            _progressDescription.SetText(description);
        }

        public void UpdateProgress(float progress01)
        {
            _progressBar.Value = progress01;
            
            // Mathf.RoundToInt rounds halves to even: 0.456 shows 46%, while 0.125 gives 12.5 and
            // shows 12%.
            var progressText = Mathf.RoundToInt(progress01 * 100);
            _progressText.SetText(progressText + "%");
        }
    }
}
