/*
 * Delegate that takes a user ID string; IBackendAPI's OnIdentityChanged event uses this type.
 */
namespace NORLAFEN.Venus.Backend
{
	public delegate void OnIdentityChangedHandler(string uid);
}
