/*
 * Carries only the user ID that IBackendAPI's authenticate and register promises resolve with.
 */
using NORLAFEN.Venus.Analytics;

namespace NORLAFEN.Venus.Backend
{
	public struct AuthenticationResult
	{
		public string UID;
	}
}
