/*
 * Shows the player's level number and progress toward the next level on a slider, redrawing on
 * prepare-show, every slice update and once the view is fully shown. The slice subscriptions made
 * in Awake are removed in OnDestroy.
 */
using NORLAFEN.Components.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class PlayerExperienceUI : MonoBehaviour
    {
        [SerializeField] Slice _slice = default;

        [Header("Systems")]
        [SerializeField] AccountSystem _accountSystem = default;

        [Header("Controls")]
        [SerializeField] Slider _experienceSlider = default;
        [SerializeField] TextMeshProUGUI _levelNumberLabel = default;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnUpdateSlice += Slice_OnUpdateSlice;
            _slice.OnViewFullyShown += Slice_OnViewFullyShown;
        }

        private void OnDestroy()
        {
            _slice.OnPrepareShow -= Slice_OnPrepareShow;
            _slice.OnUpdateSlice -= Slice_OnUpdateSlice;
            _slice.OnViewFullyShown -= Slice_OnViewFullyShown;
        }

        private void Slice_OnPrepareShow() {
            UpdateUI();
        }
        private void Slice_OnUpdateSlice() {
            UpdateUI();
        }
        private void Slice_OnViewFullyShown() {
            UpdateUI();
        }

        private void UpdateUI() {
            var accountInfo = _accountSystem.Player;

            // Progress is experience over the amount required for the level: 150 of 600 gives
            // 0.25.
            float normalizedExperience = ((float)accountInfo.Experience) / ((float)accountInfo.ExperienceRequiredForLevel);
            _experienceSlider.normalizedValue = normalizedExperience;

            _levelNumberLabel.text = string.Format("{0}", accountInfo.Level);
        }
    }
}
