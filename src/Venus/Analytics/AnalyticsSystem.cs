using System.Collections.Generic;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus.Analytics
{
    /// <summary>
    /// Sends the game's analytics events, with their attributes, to each analytics provider.
    /// </summary>
    public class AnalyticsSystem : SingletonMonoBehaviour<AnalyticsSystem>
    {
        private readonly IAnalyticsProvider[] _providers = { new UnityAnalyticsProvider(), new AppsFlyerProvider() };

        private AccountSystem _accountSystem;
        private CharacterInventorySystem _characterInventorySystem;
        private CurrencySystem _currencySystem;
        private EnergySystem _energySystem;

        /// <summary>Every event name starts with the prefix (the backend's endpoint).</summary>
        public void SetPrefix(string prefix)
        {
            foreach (IAnalyticsProvider provider in _providers)
            {
                provider.SetEventNamePrefix(prefix);
            }
        }

        public void InjectReferences(AccountSystem accountSystem, CharacterInventorySystem characterInventorySystem, CurrencySystem currencySystem, EnergySystem energySystem)
        {
            _accountSystem = accountSystem;
            _characterInventorySystem = characterInventorySystem;
            _currencySystem = currencySystem;
            _energySystem = energySystem;
        }

        /// <summary>Counts the session in the account data and sends the player's state.</summary>
        public void SessionStarted()
        {
            _accountSystem.Get.SessionNumber++;
            Post("SessionStarted",
                "SessionNumber", _accountSystem.Get.SessionNumber,
                "PlayerLevel", _accountSystem.Player.Level,
                "Energy", _energySystem.CurrentEnergy,
                "SoftCurrency", _currencySystem.GetBalance(CurrencyType.FluffyCash),
                "HardCurrency", _currencySystem.GetBalance(CurrencyType.RigidCash),
                "Characters", _characterInventorySystem.GetOwnedCharacters().Length);
        }

        public void AccountCreated(NewAccountTypes type)
        {
            Post("AccountCreated", "Type", type);
        }

        public void RunStarted(int runNumber, string sessionId, string extendTag, LevelInfo level, string characterId)
        {
            Post("RunStarted", "Run", runNumber, "Session", sessionId, "Extend", extendTag, "Level", LevelName(level), "Character", characterId);
        }

        public void RunSummary(int score, string sessionId, LevelInfo level, int runNumber, RunEndReasons reason, int bumps, int powerUsage)
        {
            Post("RunSummary", "Score", score, "Session", sessionId, "Level", LevelName(level), "Run", runNumber, "Reason", reason, "Bumps", bumps, "Powers", powerUsage);
        }

        public void GameSummary(int score, string sessionId, LevelInfo level, int softCurrency, RunEndReasons reason, int characterExperience, int playerExperience)
        {
            Post("GameSummary", "Score", score, "Session", sessionId, "Level", LevelName(level), "SoftCurrency", softCurrency, "Reason", reason,
                "CharacterExperience", characterExperience, "PlayerExperience", playerExperience);
        }

        public void PlayerDied(int runNumber, string sessionId, float secondsSurvived, DeathReasones reason, Vector3 position, Chunk chunk)
        {
            Post("PlayerDied", "Run", runNumber, "Session", sessionId, "Seconds", secondsSurvived, "Reason", reason, "Distance", position.z,
                "Chunk", chunk != null ? chunk.name : string.Empty);
        }

        public void PlayerRevived(string sessionId, ReviveTypes type)
        {
            Post("PlayerRevived", "Session", sessionId, "Type", type);
        }

        public void CharacterUpgrade(string characterId, ExperienceRewardStep[] steps)
        {
            Post("CharacterUpgrade", "Character", characterId, "Level", LastLevel(steps));
        }

        public void PlayerUpgrade(string transactionId, ExperienceRewardStep[] steps)
        {
            Post("PlayerUpgrade", "Transaction", transactionId, "Level", LastLevel(steps));
        }

        public void ItemsAdded(CatalogItemWithAmount[] items, ItemSource source, string transactionId)
        {
            foreach (CatalogItemWithAmount item in items)
            {
                Post("ItemAdded", "Item", item.Item.GetType().Name, "Amount", item.Amount, "Source", source, "Transaction", transactionId);
            }
        }

        private static string LevelName(LevelInfo level)
        {
            return level == null ? string.Empty : string.Format("{0}/{1}/{2}", level.MapName, level.LevelType, level.LevelIndex);
        }

        private static int LastLevel(ExperienceRewardStep[] steps)
        {
            if (steps == null || steps.Length == 0)
            {
                return 0;
            }
            ExperienceRewardStep last = steps[steps.Length - 1];
            return last.Leveled ? last.Level + 1 : last.Level;
        }

        private void Post(string name, params object[] attributes)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            for (int i = 0; i + 1 < attributes.Length; i += 2)
            {
                data[(string)attributes[i]] = attributes[i + 1];
            }

            foreach (IAnalyticsProvider provider in _providers)
            {
                provider.PostEvent(name, data);
            }
        }
    }
}
