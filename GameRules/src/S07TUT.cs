/*
 * Names six positions for S07TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S07TUT
    {
        e_Tuto001 = 0,
        e_Blank132 = 1,
        e_Blank133 = 2,
        e_Blank134 = 3,
        e_Blank135 = 4,
        e_Blank136 = 5,
    }
}
