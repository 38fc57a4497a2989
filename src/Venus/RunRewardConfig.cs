/*
 * Turns a run's score into rewards through fixed per-reward multipliers. GetRewards computes
 * character XP, soft currency and player XP, floors each one, and for endless runs rescales them
 * with the star-based multiplier from GameConfig.
 */
using UnityEngine;

using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus
{
        [CreateAssetMenu(menuName = "Venus/RunRewardConfig")]
        public class RunRewardConfig : ScriptableObject
    {
        public CurrencyType CurrencyType = CurrencyType.FluffyCash;
        public float ScoreToCurrencyConvertionMultiplier = 0.05f;
        public float ScoreToCharacterExperienceConvertionMultiplier = 0.123f;
        public float ScoreToPlayerExperienceConversionMultiplier = 0.010526f;
        [Tooltip("It's ok for this to be less than 1 because: endlessScaling = 1 + baseMultiplier * EndlessMultiplier")]
        [SerializeField] private float EndlessMultiplier = 0.25f;

        [SerializeField]
        private GameDataSystem _gameDataSystem;

        /// <summary>
        /// These two round to the nearest integer, while GetRewards floors and may scale for
        /// endless runs, so the amounts can differ for the same score.
        /// </summary>
        public int GetCurrencyAmount(int score) {
            return Mathf.RoundToInt(score * ScoreToCurrencyConvertionMultiplier);
        }

        public int GetCharacterExperience(int score)
        {
            return Mathf.RoundToInt(score * ScoreToCharacterExperienceConvertionMultiplier);
        }

        public ClientEndRunRewards GetRewards(int score, int totalStars, bool isEndless)
        {
            float characterExperienceAmount = score * ScoreToCharacterExperienceConvertionMultiplier;
            float currencyAmount = score * ScoreToCurrencyConvertionMultiplier;
            float playerExperienceAmount = score * ScoreToPlayerExperienceConversionMultiplier;

            if(isEndless)
            {
                var endlessMultiplier = _gameDataSystem.Config.GetEndlessMultiplier(totalStars);
                // Divides out the tier multiplier and applies 1 + tier × EndlessMultiplier
                // instead. Example: tier 2 with EndlessMultiplier 0.25 gives a scaling of 1.5, so
                // 1000 base currency becomes 1000 / 2 × 1.5 = 750.
                var endlessScaling = 1 + endlessMultiplier * EndlessMultiplier;
                characterExperienceAmount = characterExperienceAmount / endlessMultiplier * endlessScaling;
                currencyAmount = currencyAmount / endlessMultiplier * endlessScaling;
                playerExperienceAmount = playerExperienceAmount / endlessMultiplier * endlessScaling;
            }

            var rewards = new ClientEndRunRewards();
            rewards.CharacterXP = Mathf.FloorToInt(characterExperienceAmount);
            rewards.SoftCurrency = Mathf.FloorToInt(currencyAmount);
            rewards.PlayerXP = Mathf.FloorToInt(playerExperienceAmount);

            return rewards;
        }
    }
}
