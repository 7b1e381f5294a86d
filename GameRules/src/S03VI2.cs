/*
 * Names seven positions for S03VI2. The end-of-scenario and per-turn Vp pair appears twice, at 1–2
 * and 3–4, and objective type and index follow at 5 and 6.
 */
namespace GameRules
{
    public enum S03VI2
    {
        e_MapReference001 = 0,
        e_VpAtTheEndOfTheScenario002 = 1,
        e_VpPerTurn003 = 2,
        e_VpAtTheEndOfTheScenario004 = 3,
        e_VpPerTurn005 = 4,
        e_ObjectiveType006 = 5,
        e_ObjectiveIndex007 = 6,
    }
}
