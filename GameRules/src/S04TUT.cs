/*
 * Names six positions for S04TUT: e_Tuto001 at 0, then blanks at 1 to 5.
 */
namespace GameRules
{
    public enum S04TUT
    {
        e_Tuto001 = 0,
        e_Blank111 = 1,
        e_Blank112 = 2,
        e_Blank113 = 3,
        e_Blank114 = 4,
        e_Blank115 = 5,
    }
}
