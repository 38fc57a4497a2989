/*
 * Serializable settings for one achievement: an ID, event criteria with an integer Target, and a
 * title and description. The Header attributes group these fields in the Unity inspector.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus.Achievements
{
	/// <summary>
	/// Achievement config. Not user specific.
	/// </summary>
	[Serializable]
	public struct AchievementConfig
	{
		[Header("Gamesparks")]

		public string ID;

		[Header("Configuration")]

		public EventsTrackerSystem.EventCriteria Criteria;

		public int Target;

		[Header("UI Related Fields")]

		public string Title;

		public string Description;
	}
}
