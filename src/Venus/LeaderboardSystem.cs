using System;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName="Venus/Systems/LeaderboardSystem")]
    public class LeaderboardSystem : ScriptableObjectSystem
    {
        /// <summary>
        /// Keyed by MakeCacheID, so map and level names that produce the same IDs share one cache
        /// entry.
        /// </summary>
        private Dictionary<string, CachedLevelLeaderboard> _cachedLevelLeaderboards = new Dictionary<string, CachedLevelLeaderboard>();

        /// <summary>
        /// Lifetime of a cached leaderboard in minutes. With 2, an entry stored at time T is served
        /// until T plus 2 minutes.
        /// </summary>
        [SerializeField]
        private int _CacheLeaderboardsForMinutes = 2;
        
        #region public

        /// <summary>
        /// Creates a unique ID for level and map combined.
        /// It can be used to create a key for a dictionary.
        /// </summary>
        private static string MakeCacheID(string map, string level)
        {
            string mapId = BackendHelper.MakeID(map);
            string levelId = BackendHelper.MakeID(level);

            // The slash separates the map ID from the level ID in the key.
            return string.Format("{0}/{1}", mapId, levelId);
        }

        /// <summary>
        /// Invalidates a cached level data for certain map and level combination.
        /// On the next fetch, a new request to server will be done.
        /// </summary>
        public void InvalidateLevelLeaderboardCache(string map, string level)
        {
            _cachedLevelLeaderboards.Remove(MakeCacheID(map, level));
        }

        /// <summary>
        /// Fetches level data from game server providing map and level. It uses cached data if it's
        /// available and valid.
        /// </summary>
        public Promise<LevelLeaderboard, Backend.Error> GetLevelLeaderboard(string map, string level)
        {
            string mapId = BackendHelper.MakeID(map);
            string levelId = BackendHelper.MakeID(level);
            string cacheId = MakeCacheID(map, level);
            
            Deferred<LevelLeaderboard, Backend.Error> deferred = new Deferred<LevelLeaderboard, Backend.Error>();

            // See if we have returnable cached data
            if (_cachedLevelLeaderboards.ContainsKey(cacheId))
            {
                CachedLevelLeaderboard leaderboard = _cachedLevelLeaderboards[cacheId];

                // The comparison is strict, so an entry whose expiration equals the current time
                // counts as stale and is fetched again.
                if (leaderboard.Expiration > DateTime.UtcNow)
                {
                    deferred.Resolve(leaderboard.Leaderboard);
                    return deferred.Promise;
                }
                else
                {
                    // The stale entry is removed before refetching so that the Add after a
                    // successful fetch finds no existing key.
                    _cachedLevelLeaderboards.Remove(cacheId);
                }
            }
            
            BackendSystem.API.FetchLevelLeaderboard(mapId, levelId).Then((promise) =>
            {
                // Rejected fetches are never cached, so the next call asks the server again.
                if (promise.Rejected)
                {
                    deferred.Reject(promise.Error);
                    return;
                }
                         
                // Expiration is counted from when the response arrives, not from when the request
                // was sent.
                _cachedLevelLeaderboards.Add(cacheId, new CachedLevelLeaderboard()
                {
                    Expiration = DateTime.UtcNow.Add(TimeSpan.FromMinutes(_CacheLeaderboardsForMinutes)),
                    Leaderboard = promise.Value
                });
                
                deferred.Resolve(promise.Value);
            });

            return deferred.Promise;
        }

        #endregion

        private class CachedLevelLeaderboard
        {
            public LevelLeaderboard Leaderboard;
            public DateTime Expiration;
        }
    }
}
