/*
 * Byte-sized separator kinds, with none as zero and so the default.
 */
namespace GameRules
{
	public enum SeparatorTypes : byte
	{
		none,
		separator1,
		separator2,
		separator3,
		separator4
	}
}
