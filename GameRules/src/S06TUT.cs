/*
 * Names six positions for S06TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S06TUT
    {
        e_Tuto001 = 0,
        e_Blank125 = 1,
        e_Blank126 = 2,
        e_Blank127 = 3,
        e_Blank128 = 4,
        e_Blank129 = 5,
    }
}
