/*
 * Three Zoc kinds; NoZoc is zero and so the default value.
 */
namespace GameRules
{
	public enum ZocType
	{
		NoZoc,
		Blocking,
		Viscous
	}
}
