/*
 * Fourteen keyword values, None first as zero, then Desctruction through Survive.
 */
namespace GameRules
{
	public enum UnitLineResultKeyword
	{
		None,
		Desctruction,
		Retreat,
		Surrender,
		ZocDeath,
		MissionCompleted,
		MissionCanceled,
		MissionFailed,
		StackAttack,
		StackDefense,
		NeutralCoefficient,
		Combat,
		Chase,
		Survive
	}
}
