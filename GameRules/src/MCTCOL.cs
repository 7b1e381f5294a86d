/*
 * Names two zero-based positions for MCTCOL: e_Description is 0 and e_DiceColorThreshold is 1.
 */
namespace GameRules
{
    public enum MCTCOL
    {
        e_Description = 0,
        e_DiceColorThreshold = 1,
    }
}
