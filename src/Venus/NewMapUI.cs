using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// This works on the new map unlock day and does not display outside of it.
	/// </summary>
	public class NewMapUI : MonoBehaviour
	{
		[Header("Systems")]
		[SerializeField] ConfigSystem _system = default;
        
		[Header("UI Elements")]
		[SerializeField] GameObject _newMapButton = default;

		/// <summary>
		/// The initial state is read once here. Later changes arrive only while enabled, and
		/// OnEnable does not re-read the config.
		/// </summary>
		protected void Awake()
		{
			_newMapButton.SetActive(_system.Config.UnlockNextMap.Enabled);
		}

		protected void OnEnable()
		{
			_system.OnConfigUpdated += OnConfigDataUpdate;
		}

		protected void OnDisable()
		{
			_system.OnConfigUpdated -= OnConfigDataUpdate;
		}

		private void OnConfigDataUpdate(ConfigSystemData data)
		{
			_newMapButton.SetActive(data.UnlockNextMap.Enabled);
		}
    }
}
