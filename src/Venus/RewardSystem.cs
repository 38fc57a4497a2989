using System;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Holds rewards until the player has seen them: the reward flow shows them in the rewards view.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/RewardSystem")]
    public class RewardSystem : ScriptableObjectSystem
    {
        [SerializeField] private ViewConfig _rewardsView;

        public RewardsContainer RewardsContainer { get; private set; }

        public bool HasRewardsOrExperienceGain => RewardsContainer != null && (RewardsContainer.HasItems || RewardsContainer.HasExperience);

        public bool DidLevelUp => RewardsContainer != null && Array.Exists(RewardsContainer.ExperienceSteps, step => step.Leveled);

        public virtual void AddRewardsToShow(RewardsContainer rewardsContainer)
        {
            RewardsContainer = rewardsContainer;
        }

        public void ClearRewards()
        {
            RewardsContainer = null;
        }

        /// <summary>Shows the rewards view; the view signals the context, if any, when the player is done.</summary>
        public void QueueRewardFlow(SignalDoneContext signalDoneContext)
        {
            NavigationContext context = new NavigationContext(_rewardsView);
            if (signalDoneContext != null)
            {
                context.Set(signalDoneContext);
            }
            UIManager.Instance.NavigationManager.NavigateTo(context);
        }
    }
}
