/*
 * Central settings asset for maps, pets, currency and color configs, fallback rewards, revive,
 * extend-run, energy and timing values. Lookups scan their arrays linearly. Map and character
 * lookups return null when nothing matches, GetMapOrDefault falls back to the first map, and color
 * and currency lookups throw KeyNotFoundException. GetEndlessMultiplier picks a score multiplier
 * for a star count from tiers that may be listed in any order.
 */
using System.Collections.Generic;

using UnityEngine;

using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Powers;
using System;

namespace NORLAFEN.Venus {
    [CreateAssetMenu(menuName = "Venus/Game Config")]
    public class GameConfig : ScriptableObject {
        [System.Serializable]
        public class EndlessMultiplierTier {
            public int Stars;
            public float ScoreMultiplier;
        }

        [System.Serializable]
        public class ScoreAnnouncerMessage {
            public string Message;
            public float ScoreThreshold = 100;
            public float Scale = 1;
        }

        [System.Serializable]
        public struct ColorConfigTypeMapping {
            public ColorType Type;
            public ColorConfig Config;
        }

        public CharacterMotorConfig CharacterMotorConfig;

        [Tooltip("The first map will be the default map for new users")]
        public MapConfig[] Maps;

        [Header("Pets/Boosts")]

        public CharacterConfig[] Pets;

        [Header("Misc")]
        public CurrencyConfig[] CurrencyConfigs;

        public ColorConfigTypeMapping[] ColorConfigs;

        public EndlessMultiplierTier[] EndlessMultiplierTiers;

        [Header("Costs and rewards")]
        [Tooltip("Will be used if no reward is defined for the individual level.")]
        public RunRewardConfig RunRewardConfig;

        [Header("Revive")]

        public bool ClearBlocksOnRevive;
        public PowerConfig RevivePowerup;

        public List<CurrencyValue> ReviveCosts = new List<CurrencyValue>();

        [Header("Extend run")]
        public ExtendRunConfig ExtendRunConfig;

        [Header("Misc")]
        public ScoreAnnouncerMessage[] ScoreAnnouncerMessages;

        [Header("Energy")]
        public int EnergyBootstrapValue = 20;
        public int EnergyMaxRechargeValue = 30;
        /// <summary>
        /// EnergySystem divides elapsed seconds by this and multiplies recharge runs by it, so it
        /// needs to be positive.
        /// </summary>
        public int EnergyRechargeDurationSeconds = 60;
        public CurrencyValue EnergyRefillCost = new CurrencyValue(CurrencyType.FluffyCash, 100);

        public float StreakTimeout = 0.5f;

        public float HoopTimeout = 2f;
        public float HoopTimeoutBlinkDuration = 1f;
        public float StumbleTimeout = 3f;

        public float ClearBlocksOnReviveRadius = 50;

        public Vector2 DefaultBend = new Vector2(-0.001f, -0.0005f);

        /// <summary>
        /// Matches against MapConfig.ID, which is the asset name; the first match wins.
        /// </summary>
        public MapConfig GetMap(string mapName) {
            foreach (var mapConfig in Maps) {
                if (mapConfig.ID == mapName) {
                    return mapConfig;
                }
            }
            return null;
        }

        /// <summary>
        /// Falls back to Maps[0], the default for new users; an empty Maps array throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public MapConfig GetMapOrDefault(string mapName) {
            var map = GetMap(mapName);
            if (map != null) {
                return map;
            }

            return Maps[0];
        }

        /// <summary>
        /// Returns null when no pet's asset name equals id.
        /// </summary>
        public CharacterConfig GetCharacterConfig(string id) {
            return Array.Find(Pets, (p) => p.ID == id);
        }

        public ColorConfig GetColorConfig(ColorType type) {
            foreach (var mapping in ColorConfigs) {
                if (mapping.Type == type) {
                    return mapping.Config;
                }
            }
            throw new KeyNotFoundException($"No ColorConfig for color {type} exists. Add the missing ColorConfig to the GameConfig.");
        }

        public CurrencyConfig GetCurrencyConfig(CurrencyType type) {
            foreach (var currencyConfig in CurrencyConfigs) {
                if (currencyConfig.Type == type) {
                    return currencyConfig;
                }
            }
            throw new KeyNotFoundException($"No CurrencyConfig for CurrencyType {type} exists. Add the missing CurrencyConfig to the GameConfig.");
        }

        /// <summary>
        /// Picks the tier with the highest Stars not above the given count, so the tiers need no
        /// sorting. Example: tiers (0, 1.0), (10, 1.5), (5, 1.2) with stars 7 give 1.2. When no
        /// tier qualifies the result is 1, and between equal Stars values the later tier wins.
        /// </summary>
        public float GetEndlessMultiplier(int stars) {
            if (EndlessMultiplierTiers.Length == 0) {
                return 1;
            }

            float multiplier = 1;
            int currentMinStars = 0;
            foreach (var tier in EndlessMultiplierTiers) {
                if (stars >= tier.Stars && tier.Stars >= currentMinStars) {
                    currentMinStars = tier.Stars;
                    multiplier = tier.ScoreMultiplier;
                }
            }
            return multiplier;
        }
    }
}
