/*
 * A linked social identity with its UID, display name and image URL.
 */
using UnityEngine;

namespace NORLAFEN.Venus.Backend
{
	public struct SocialIdentity
	{
		public string UID;
		public string Name;
		public string ImageURL;
	}
}
