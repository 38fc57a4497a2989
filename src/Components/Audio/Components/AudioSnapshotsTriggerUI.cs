/*
 * Keeps a UI slider and an AudioSnapshotsTrigger's Intensity in step, with a fixed text label. At
 * Start the slider's change listener is registered first, then Refresh copies the trigger's
 * current Intensity onto the slider. After that, slider moves are pushed to the trigger; the
 * slider is not refreshed again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Components.Audio.Components
{
    /// <summary>
    /// Monobehaviour that binds a slider to the intensity of an AudioSnapshotsTrigger.
    /// </summary>
    public class AudioSnapshotsTriggerUI : MonoBehaviour
    {
        #region Fields
        #region Serialize Fields
        [SerializeField]
        private AudioSnapshotsTrigger _audioSnapshotsTrigger;

        [SerializeField]
        private Slider _intensitySlider;

        [SerializeField]
        private Text _intensityText;
        #endregion
        #endregion

        #region Lifetime
        protected void Start()
        {
            // Because this listener is added before Refresh runs, the value assignment in Refresh
            // also raises it and writes into the trigger.
            _intensitySlider.onValueChanged.AddListener((float value) =>
            {
                _audioSnapshotsTrigger.Intensity = value;
            });

            Refresh();
        }

        protected void OnValidate()
        {
            // Runs in the editor whenever the component is validated, so the label is reset to
            // this fixed text regardless of what was typed in the inspector.
            _intensityText.text = "Intensity";
        }
        #endregion

        #region Sync Methods
        private void Refresh()
        {
            _intensitySlider.value = _audioSnapshotsTrigger.Intensity;
            _intensitySlider.minValue = 0;
            _intensitySlider.maxValue = 1;
        }
        #endregion
    }
}
