/*
 * Names two zero-based positions for LOSVLS: e_Description is 0 and e_Above is 1.
 */
namespace GameRules
{
    public enum LOSVLS
    {
        e_Description = 0,
        e_Above = 1,
    }
}
