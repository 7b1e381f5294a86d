/*
 * Names seven positions, 0 to 6, for S02UTS, ending with e_InfosUnité007; each suffix is the value
 * plus 1.
 */
namespace GameRules
{
    public enum S02UTS
    {
        e_UnitReference001 = 0,
        e_MapReference002 = 1,
        e_Turn003 = 2,
        e_LifePoints004 = 3,
        e_Fatigue005 = 4,
        e_Orientation006 = 5,
        e_InfosUnité007 = 6,
    }
}
