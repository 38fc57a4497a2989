namespace NORLAFEN.Venus.Backend
{
	public struct LogoutResult
	{
	}
}
