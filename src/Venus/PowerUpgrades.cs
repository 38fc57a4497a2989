/*
 * A config asset that maps a player level to at most two powers, one primary and one secondary.
 * Each comes from its own array, falling back to the nearest earlier non-null slot.
 */
using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.RunnerCore.Powers;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/PowerUpgrades")]
	public class PowerUpgrades : ScriptableObject
	{
	    public PowerConfig[] PrimaryPowers;
        public PowerConfig[] SecondaryPowers;

	    public List<PowerConfig> GetPowersForLevel(int level)
	    {
	        // Levels are 1-based, so level 1 reads index 0.
	        int index = level - 1;
	        var powers = new List<PowerConfig>();

	        PowerConfig primaryPower = GetLatestEntryFromIndex(index, PrimaryPowers);
	        if (primaryPower != null)
	        {
	            powers.Add(primaryPower);
            }

            PowerConfig secondaryPower = GetLatestEntryFromIndex(index, SecondaryPowers);
            if (secondaryPower != null)
            {
                powers.Add(secondaryPower);
            }

            return powers;
        }
	    
	    private PowerConfig GetLatestEntryFromIndex(int i, PowerConfig[] array)
	    {
	        if (array.Length == 0)
	        {
	            return null;
            }

            // Levels past the array reuse its last slot and levels below 1 use slot 0; the loop
            // then steps down past null slots. With three primaries, level 5 clamps to index 2,
            // and if that slot is null it returns index 1.
            int safeIndex = Mathf.Clamp(i, 0, array.Length - 1);
            for (int clampedDownIndex = safeIndex; clampedDownIndex >= 0; clampedDownIndex--)
            {
                if (array[clampedDownIndex] != null)
                {
                    return array[clampedDownIndex];
                }
            }

	        return null;
	    }
    }
}
