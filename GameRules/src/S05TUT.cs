/*
 * Names six positions for S05TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S05TUT
    {
        e_Tuto001 = 0,
        e_Blank118 = 1,
        e_Blank119 = 2,
        e_Blank120 = 3,
        e_Blank121 = 4,
        e_Blank122 = 5,
    }
}
