/*
 * Names six positions for S01TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S01TUT
    {
        e_Tuto001 = 0,
        e_Blank90 = 1,
        e_Blank91 = 2,
        e_Blank92 = 3,
        e_Blank93 = 4,
        e_Blank94 = 5,
    }
}
