/*
 * Holds the experience rewarded and consumed, plus each step of the level progress that results.
 */
using UnityEngine;


namespace NORLAFEN.Venus.Backend
{
	public struct ExperienceReward
	{
		public int Rewarded;

		public int Comsumed;

		public ExperienceRewardStep[] Steps;
	}
}
