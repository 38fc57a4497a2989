/*
 * Three loot kinds, None, Score and EnergyRefill; None is the zero default.
 */
namespace NORLAFEN.Venus
{
	public enum LootType
	{
		None,
		Score,
		EnergyRefill
	}
}
