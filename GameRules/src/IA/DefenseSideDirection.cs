/*
 * Six direction values from Center to Rear, plus NoSide for none.
 */
namespace GameRules.IA
{
	public enum DefenseSideDirection
	{
		Center,
		Left,
		Right,
		Front,
		Rear,
		NoSide
	}
}
