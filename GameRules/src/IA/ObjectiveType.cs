/*
 * Tags objectives as attack or defense, scenario or checkpoint; zero means Invalid.
 */
namespace GameRules.IA
{
    public enum ObjectiveType
    {
        Invalid = 0,
        AttackObjectiveScenario,
        AttackObjectiveCheckpoint,
        DefenseObjectiveScenario,
        DefenseObjectiveCheckpoint,
    }
}
