/*
 * Holds account data: UID and name, Facebook link state and ID, and flags for password, username
 * and email.
 */
namespace NORLAFEN.Venus.Backend
{
	public struct AccountDetails
	{
		public string UID;
		public string Name;
		public bool FacebookIsConnected;
		public string FacebookID;
		public bool HasPassword;
		public bool HasUsername;
		public bool HasEmail;
	}
}
