using System;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The run as the backend knows it: registers the finished run of the selected level, with the rewards its score
    /// earns, and hands back what the backend granted.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/RunContextSystem")]
    public class RunContextSystem : ScriptableObjectSystem
    {
        public enum RegisterRunError
        {
            None,
            Timeout,
            Unknown,
        }

        /// <summary>The player's rewards: the items of the levels gained.</summary>
        public class PlayerRewardsContainer : RewardsContainer
        {
            public bool DidLevelUp => Array.Exists(ExperienceSteps, step => step.Leveled);
        }

        public class RewardsCollection
        {
            public RunRewardsContainer RunRewards;
            public PlayerRewardsContainer PlayerRewards;
        }

        [SerializeField] private MapSystem _mapSystem;
        [SerializeField] private GameDataSystem _gameDataSystem;
        [SerializeField] private MetaSystem _metaSystem;
        [SerializeField] private LeaderboardSystem _leaderboardSystem;

        public Promise<RewardsCollection, RegisterRunError> RegisterRun(string characterID, bool succeeded, int score, int stars)
        {
            LevelInfo level = _mapSystem.CurrentLevelInfo;
            GameConfig config = _gameDataSystem.Config;
            RunRewardConfig rewardConfig = level.Config.RunRewardConfig != null ? level.Config.RunRewardConfig : config.RunRewardConfig;
            ClientEndRunRewards rewards = rewardConfig.GetRewards(score, _mapSystem.CurrentMapProgress.TotalStars, level.Config.IsEndless);
            string levelType = level.Config.IsEndless ? "endless" : level.LevelType == LevelType.Bonus ? "bonus" : "normal";

            var deferred = new Deferred<RewardsCollection, RegisterRunError>();
            BackendSystem.API.EndRun(level.MapName, level.Config.name, levelType, level.LevelIndex, characterID, succeeded, score, stars, rewards)
                .Then((Promise<RunEndedResult, Error> promise) =>
                {
                    if (promise.Rejected)
                    {
                        deferred.Reject(promise.Error == Error.Timeout ? RegisterRunError.Timeout : RegisterRunError.Unknown);
                        return;
                    }

                    // The run may have set a new high score: the level's board is fetched anew.
                    _leaderboardSystem.InvalidateLevelLeaderboardCache(level.MapName, level.Config.name);
                    RunEndedResult result = promise.Value;
                    deferred.Resolve(new RewardsCollection
                    {
                        RunRewards = new RunRewardsContainer
                        {
                            Items = CatalogHelper.MakeCatalogItemsWithAmount(result.RunRewardItems, config.Pets, config.CurrencyConfigs),
                            ExperienceSteps = result.CharacterExperience.Steps ?? new ExperienceRewardStep[0],
                            TotalExperienceGained = result.CharacterExperience.Rewarded,
                            PlayedCharacterID = characterID,
                        },
                        PlayerRewards = new PlayerRewardsContainer
                        {
                            Items = CatalogHelper.MakeCatalogItemsWithAmount(result.PlayerExperienceRewardItems, config.Pets, config.CurrencyConfigs),
                            ExperienceSteps = result.PlayerExperience.Steps ?? new ExperienceRewardStep[0],
                            TotalExperienceGained = result.PlayerExperience.Rewarded,
                        },
                    });
                });
            return deferred.Promise;
        }

        /// <summary>Reads back what the run changed on the backend: wallet, characters, player level and map progression.</summary>
        public Promise<None, RefreshError> RefreshFromRewards(RewardsCollection rewards)
        {
            return _metaSystem.RefreshSystems(MetaSystem.RefreshConfig.CurrencyBalances, MetaSystem.RefreshConfig.CharacterInventory,
                MetaSystem.RefreshConfig.Player, MetaSystem.RefreshConfig.MapProgression);
        }
    }
}
