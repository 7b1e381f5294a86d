/*
 * Names six positions, 0 to 5, for OTDGRA; e_MinXp002 at 2 is the only non-blank entry after 0.
 */
namespace GameRules
{
    public enum OTDGRA
    {
        e_0 = 0,
        e_Blank315 = 1,
        e_MinXp002 = 2,
        e_Blank316 = 3,
        e_Blank317 = 4,
        e_Blank318 = 5,
    }
}
