/*
 * Two difficulty levels; Beginner is zero and so the default value.
 */
namespace GameRules.IA
{
	public enum IADifficultyType
	{
		Beginner,
		Intermediate,
	}
}
