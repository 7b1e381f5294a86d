/*
 * Names two zero-based positions for OTDCOL: e_0 is 0 and e_Color001 is 1.
 */
namespace GameRules
{
    public enum OTDCOL
    {
        e_0 = 0,
        e_Color001 = 1,
    }
}
