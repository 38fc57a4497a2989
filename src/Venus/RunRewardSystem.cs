using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Holds the rewards of the last run until the run rewards view has shown them.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/RunRewardSystem")]
    public class RunRewardSystem : RewardSystem
    {
    }
}
