/*
 * Shows the main character's primary power on a button and lets the player trigger it. When the
 * view is fully shown, it reads the character's power, hides the button if there is no active
 * power, and sets the icons from the power config. On each slice update it toggles the passive,
 * activated, ready and recharge elements from the power's activation type and status. For
 * non-passive powers it also drives the cooldown bars, the active-duration bar with its rotating
 * fill follower, and the particles.
 */
namespace NORLAFEN.Venus
{
	using Components.UI;
	using Components.Utilities;
	using RunnerCore.Powers;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class PowerButtonUI : MonoBehaviour
	{
		#region Unity Inspector
		
		[SerializeField]
		private Slice _slice = null;

		[Header("Systems")]
		[SerializeField]
		private MainCharacterSystem _mainCharacterSystem = null;

		[SerializeField]
		private GameDataSystem _gameDataSystem = null;
		#endregion

		[Header("Controls")]
		[SerializeField]
		private GameObject _activatedPowerElements = null;
		[SerializeField]
		private GameObject _passivePowerElements = null;
		[SerializeField]
		private Image _powerupIcon = null;
		[SerializeField]
		private Image _rechargePowerupIcon = null;
		[SerializeField]
		private Image _passivePowerupIcon = null;

		[SerializeField]
		private NORLAFENButton _powerButton = null;

		[SerializeField]
		private GameObject _powerReadyElements = null;
		[SerializeField]
		private Image _powerReadyImage = null;

		[SerializeField]
		private ProgressBar _activatedProgressBar = null;
		[SerializeField]
		private ParticleSystem _activatedBarParticles = null;
		[SerializeField]
		private RectTransform _activatedBarFillFollower = null;

		/// <summary>
		/// The follower angle is a Lerp from kFullRotation to kEmptyRotation by the bar value, so 0
		/// gives z -90, 0.5 gives 0 and 1 gives 90.
		/// </summary>
		readonly Vector3 kFullRotation = new Vector3(0, 0, -90);
		readonly Vector3 kEmptyRotation = new Vector3(0, 0, 90);

		[SerializeField]
		private ProgressBar _rechargingProgressBarBackground = null;
		[SerializeField]
		private ProgressBar _rechargingProgressBarPortrait = null;
		[SerializeField]
		private GameObject _rechargeFillFollower = null;
		[SerializeField]
		private ParticleSystem _rechargingBarParticles = null;

		private CharacterPower _characterPower;

		/// <summary>
		/// Refreshed only when the character power has a selected character config; otherwise the
		/// value from an earlier show is kept, which starts as false. While false, updates do
		/// nothing.
		/// </summary>
		private bool _hasPowerConfig;
		private Power _primaryPower;

		private void Awake()
		{
			_slice.OnViewFullyShown += Slice_OnViewFullyShown;
			_slice.OnUpdateSlice += Slice_OnUpdate;

			_powerButton.OnClick.AddListener(PowerButton_OnClick);
		}

        private void Slice_OnViewFullyShown()
		{
			_characterPower = _mainCharacterSystem.MainCharacter.Power;

			if (_characterPower.SelectedCharacterConfig != null)
				_hasPowerConfig = _characterPower.HasActivePower;

			_primaryPower = _characterPower.PrimaryPower;

			_powerButton.gameObject.SetActive(_hasPowerConfig);
			if (!_hasPowerConfig)
				return;

			CharacterConfig characterConfig = _mainCharacterSystem.MainCharacter.Config;
			_powerReadyImage.sprite = characterConfig.PowerReadySprite;
			_powerupIcon.sprite = _passivePowerupIcon.sprite = _primaryPower.Config.ActiveIconSprite;
			_rechargePowerupIcon.sprite = _primaryPower.Config.RechargingIconSprite;

			// Passive powers skip this; activated powers start with a full bar and the follower at
			// kFullRotation.
			if (_primaryPower.Config.ActivationType != Power.ActivationType.Passive)
            {
				_activatedProgressBar.Value = 1;
				_activatedBarFillFollower.localEulerAngles = kFullRotation;
            }
		}

		private void Slice_OnUpdate()
        {
			if (!_hasPowerConfig)
				return;

			bool isPassive = _primaryPower.Config.ActivationType == Power.ActivationType.Passive;

			_passivePowerElements.SetActive(isPassive);
			_activatedPowerElements.SetActive(!isPassive);

			// The ready elements show only while the power is Inactive, and the recharge follower
			// only while it is OnCooldown.
			_powerReadyElements.SetActive(_primaryPower.Status == Power.StatusType.Inactive);
			_rechargeFillFollower.SetActive(_primaryPower.Status == Power.StatusType.OnCooldown);

			// Update based on status
			if (_primaryPower.Config.ActivationType != Power.ActivationType.Passive)
			{
				bool isActive = _primaryPower.Status == Power.StatusType.Active;
				_activatedProgressBar.gameObject.SetActive(isActive);

				if (_primaryPower.Status == Power.StatusType.OnCooldown)
				{
					float value = _primaryPower.CooldownRatio;
					// During cooldown both recharge bars follow the cooldown ratio, while the
					// activated bar stays hidden because it shows only when Active.
					_rechargingProgressBarPortrait.Value = _rechargingProgressBarBackground.Value = value;
					_rechargingProgressBarPortrait.UpdateVisuals();
					_rechargingProgressBarBackground.UpdateVisuals();

					_activatedBarParticles.Stop();
					_rechargingBarParticles.Play();
				}
				else if (_primaryPower.Status == Power.StatusType.Active)
				{
					// While active, the recharge bars are emptied and the activated bar and its
					// follower track the active-duration ratio.
					_rechargingProgressBarPortrait.Value = _rechargingProgressBarBackground.Value = 0;
                    _rechargingProgressBarPortrait.UpdateVisuals();
                    _rechargingProgressBarBackground.UpdateVisuals();

					_activatedProgressBar.Value = _primaryPower.ActiveDurationRatio;
					_activatedProgressBar.UpdateVisuals();

					_activatedBarFillFollower.localEulerAngles = Vector3.Lerp(kFullRotation, kEmptyRotation, _activatedProgressBar.Value);

					_activatedBarParticles.Play();
					_rechargingBarParticles.Stop();
				}
				else
				{
					// In any other status the value is reset to 1 without a redraw; the bar is
					// hidden here anyway.
					_activatedProgressBar.Value = 1;
				}
			}
		}

		private void PowerButton_OnClick()
		{
			_characterPower.ActivatePowers();
		}
	}
}
