/*
 * Names six positions for S03TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S03TUT
    {
        e_Tuto001 = 0,
        e_Blank104 = 1,
        e_Blank105 = 2,
        e_Blank106 = 3,
        e_Blank107 = 4,
        e_Blank108 = 5,
    }
}
