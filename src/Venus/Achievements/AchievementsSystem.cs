using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus.Achievements
{
	/// <summary>
	/// Tracks the achievements' events for the player. The progress is kept in the account data; which achievements
	/// are claimed, and their rewards, come from the game server.
	/// </summary>
	[CreateAssetMenu(menuName = "Venus/Systems/AchievementsSystem")]
	public class AchievementsSystem : EventsTrackerSystem.EventsTrackerSystem
	{
		[SerializeField] private AccountSystem _accountSystem;
		[SerializeField] private AchievementConfig[] _achievements = new AchievementConfig[0];

		private Achievement[] _backendAchievements = new Achievement[0];

		public Promise<None, RefreshError> RefreshBackendAchievements()
		{
			Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

			BackendSystem.API.FetchAchievements().Then(promise =>
			{
				if (promise.Rejected)
				{
					deferred.Reject(RefreshErrors.From(promise.Error));
					return;
				}

				_backendAchievements = promise.Value;
				deferred.Resolve();
			});

			return deferred;
		}

		/// <summary>Tracks each achievement the game server has not seen claimed.</summary>
		protected override void PopulateTrackedEvents()
		{
			Dictionary<string, AchievementProgress> progresses = _accountSystem.Get.AchievementsProgress;

			foreach (AchievementConfig achievement in _achievements)
			{
				if (System.Array.Exists(_backendAchievements, a => a.ID == achievement.ID && a.Claimed))
				{
					continue;
				}

				if (!progresses.TryGetValue(achievement.ID, out AchievementProgress progress))
				{
					progress = new AchievementProgress { ID = achievement.ID };
					progresses[achievement.ID] = progress;
				}

				_trackedEvents.Add(new EventsTrackerSystem.TrackedEvent(achievement.Criteria.GetTracker(), achievement.Target, progress));
			}
		}

		/// <summary>The progress lives in the account data, fetched with it.</summary>
		protected override void LoadProgress()
		{
		}

		protected override void SaveProgress()
		{
			_accountSystem.SaveAccountData();
		}
	}
}
