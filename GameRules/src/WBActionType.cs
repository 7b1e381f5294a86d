/*
 * Byte codes counting down from 255, so zero, the default, matches no member.
 */
namespace GameRules
{
	public enum WBActionType : byte
	{
		Attack = 255,
		Move = 254,
		Rotation = 253,
		Bombing = 252,
		Replenishment = 251,
		Reinforcement = 250
	}
}
