
namespace NORLAFEN.Venus
{
	/// <summary>
	/// Contains supported build platforms.
	/// </summary>
	public enum BuildPlatform
	{
		/// <summary>
		/// Invalid value. No platform set.
		/// </summary>
		Invalid = 0,

		/// <summary>
		/// Apple iOS platform with appstore.
		/// </summary>
		IOS = 1,

		/// <summary>
		/// Android platform with Google Play.
		/// </summary>
		Android = 2
	}
}
