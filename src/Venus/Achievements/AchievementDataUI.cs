using System;



namespace NORLAFEN.Venus.Achievements
{
	/// <summary>
	/// Data used by user interface widget.
	/// </summary>
	public struct AchievementDataUI
	{
		/// <summary>
		/// Instance the system.
		/// </summary>
		public AchievementsSystem System;

		/// <summary>
		/// AchievementConfig is a struct, so this holds a copy; later edits to the source don't
		/// appear here.
		/// </summary>
		public AchievementConfig Config;

		public AchievementProgress Progress;

		/// <summary>
		/// List of rewards for the achievement
		/// </summary>
		public CatalogItemWithAmount[] Rewards;
	}
}
