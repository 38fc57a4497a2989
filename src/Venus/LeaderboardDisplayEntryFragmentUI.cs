/*
 * Fills one leaderboard row from a LeaderboardEntry. Setup looks up the entry's social identity
 * through the social system and writes the name, rank and score labels. It then replaces the
 * picture with the identity's profile image once that request settles. The leaderboard list
 * instantiates these rows and calls Setup once on each.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Venus.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// A component to display a leaderboard and associated social identity
	/// </summary>
	public class LeaderboardDisplayEntryFragmentUI : MonoBehaviour
	{
		[Header("Systems")]
		[SerializeField]
		private SocialSystem _socialSystem;

		[Header("Elements")]
		[SerializeField]
		private GameObject _overlayYou;

		[SerializeField]
		private TextMeshProUGUI _labelRank;

		[SerializeField]
		private TextMeshProUGUI _labelName;

		[SerializeField]
		private TextMeshProUGUI _labelScore;

		[SerializeField]
		private Image _imagePicture;

		public void Setup(LeaderboardEntry entry)
		{
			SocialIdentity identity = _socialSystem.GetIdentity(entry.PlayerID);

			// A missing identity stops setup before any label is written, so the row keeps
			// whatever text the prefab had.
			if (null == identity)
			{
				Log.Default.LogErrorFormat("Unable to get identity for player with id: {0}", entry.PlayerID);
				return;
			}

			// Both branches set the overlay explicitly, so it always matches the current identity.
			// The local player gets a fixed name, and everyone else gets their identity name.
			if (identity.IsPlayer)
			{
				_labelName.text = "YOU!";
				_overlayYou.gameObject.SetActive(true);
			}
			else
			{
				_labelName.text = identity.Name;
				_overlayYou.gameObject.SetActive(false);
			}

			_labelRank.text = string.Format("{0}", entry.Rank);
			_labelScore.text = string.Format("{0}", entry.Score);

			// The image request is not awaited: the labels are already filled, and the sprite is
			// swapped in whenever the promise settles.
			_socialSystem.GetProfileImage(identity).Then//
				(
					promise  =>
					{
						if (promise.Rejected)
						{
							Log.Default.LogErrorFormat
							(
								"Unable to get profile image for social identity: {0} ({1})",
								identity.ID,
								identity.ImageURL
							);
						}
						else
						{
							// A resolved promise with a null texture leaves the current picture
							// unchanged.
							if (null != promise.Value)
							{
								Texture2D texture = promise.Value;

								// The sprite covers the whole texture, with its pivot at the
								// bottom-left corner (0,0).
								Sprite sprite = Sprite.Create//
								(
									texture,
									new Rect(0, 0, texture.width, texture.height),
									new Vector2(0, 0)
								);

								_imagePicture.sprite = sprite;
							}
						}
					}
				);
		}
	}
}
