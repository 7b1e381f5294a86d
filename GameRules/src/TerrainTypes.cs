/*
 * Byte-sized terrain kinds terrain1 to terrain11, with none as zero.
 */
namespace GameRules
{
	public enum TerrainTypes : byte
	{
		none,
		terrain1,
		terrain2,
		terrain3,
		terrain4,
		terrain5,
		terrain6,
		terrain7,
		terrain8,
		terrain9,
		terrain10,
		terrain11
	}
}
