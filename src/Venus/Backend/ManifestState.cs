/*
 * Three manifest states: Unknown, which is the zero default, then Retired and Live.
 */
namespace NORLAFEN.Venus.Backend
{
	public enum ManifestState
	{
		Unknown,
		Retired,
		Live
	}
}
