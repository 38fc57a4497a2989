/*
 * A reward system asset that adds rewards exactly as its base RewardSystem does and then logs a
 * debug message.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/PlayerRewardSystem")]
    public class PlayerRewardSystem : RewardSystem
    {
        public override void AddRewardsToShow(RewardsContainer rewardsContainer)
        {
            base.AddRewardsToShow(rewardsContainer);
            Debug.Log("Got player rewards!");
        }
    }
}
