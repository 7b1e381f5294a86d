/*
 * Names seven positions, 0 to 6, for S02MAR; each suffix is the value plus 1, and there is a blank
 * at 6.
 */
namespace GameRules
{
    public enum S02MAR
    {
        e_Zone001 = 0,
        e_MapReference002 = 1,
        e_Groupsubgroup003 = 2,
        e_StartingTurn004 = 3,
        e_EndingTurn005 = 4,
        e_Capacity006 = 5,
        e_Blank96 = 6,
    }
}
