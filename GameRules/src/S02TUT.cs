/*
 * Names six positions for S02TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S02TUT
    {
        e_Tuto001 = 0,
        e_Blank97 = 1,
        e_Blank98 = 2,
        e_Blank99 = 3,
        e_Blank100 = 4,
        e_Blank101 = 5,
    }
}
