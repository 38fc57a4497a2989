using System;

namespace NORLAFEN.Venus.Achievements
{
	/// <summary>
	/// The player's progress on one achievement; kept in the account data.
	/// </summary>
	[Serializable]
	public class AchievementProgress : EventsTrackerSystem.EventProgress
	{
	}
}
