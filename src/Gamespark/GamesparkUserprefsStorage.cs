/*
 * Implements key-value storage with Unity PlayerPrefs. Each store, and each delete of an existing
 * key, is saved right away.
 */
using UnityEngine;

namespace NORLAFEN.Gamespark {
	/// <summary>
	/// PlayerPrefs based gamespark storage solution
	/// </summary>
	public class GamesparkUserprefsStorage : IGamesparkStorage {
		#region IMPLEMENTATION
		/// <summary>
		/// Saves only when the key existed, so deleting a missing key does nothing.
		/// </summary>
		public void Delete(string key) {
			if (PlayerPrefs.HasKey(key)) {
				PlayerPrefs.DeleteKey(key);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Returns defaultValue when the key is not present.
		/// </summary>
		public string Fetch(string key, string defaultValue = null) {
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public void Store(string key, string value) {
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
		#endregion
	}
}
