/*
 * Orders tutorial steps with explicit values spaced ten apart, so a step can go between two others
 * without renumbering; None is zero.
 */
namespace NORLAFEN.Venus
{
	/// <summary>
	/// Steps in the tutorial.
	/// </summary>
	public enum TutorialStep
	{
		None = 0,
		SelectFirstLevel = 10,
		FirstPickups = 20,
		FirstEndOfLevel = 30,
		ExplainUnlockEndlessCastle = 40,
		FirstRevive = 50,
		FirstExtendSpin = 60,
		ExplainCollectCharacters = 70,
		ExplainCharacterPowers = 80,
	}
}
