using UnityEngine;

namespace NORLAFEN.Venus
{
	[CreateAssetMenu(menuName = "Venus/StoreGoodIconsConfig")]
	public class StoreGoodIconsConfig : ScriptableObject
	{
		[Tooltip("This will be used if the sprite ID from a StoreGood cannot be matched in the StoreGoodIcons list.")]
		[SerializeField] private Sprite FallbackSprite = default;
		[SerializeField] private Sprite[] StoreGoodIcons = default;

		/// <summary>
		/// A linear, case-sensitive match on sprite asset name where the first match wins among
		/// duplicates. An unmatched or null id returns FallbackSprite.
		/// </summary>
		public Sprite GetIcon(string id)
		{
			foreach(var icon in StoreGoodIcons)
			{
				if(icon.name == id)
				{
					return icon;
				}
			}
			//If we get here the sprite could not be found, return the fallback sprite and warn the devs.
			Debug.LogWarningFormat("Icon with id {0} could not be found, returning fallback sprite.", id);
			return FallbackSprite;
		}
	}
}
