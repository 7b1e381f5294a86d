/*
 * Adds attack hexagons and a need-attack value to a defense line, either copied from a father line
 * or started empty.
 */
using System.Collections.Generic;
namespace GameRules.IATelveren
{
    public class IAAttackLine : IADefenseLine
    {
        public float NeedAttackValue = 0;
        public List<HexagonLogic> AttackHexagons = null;

        public IAAttackLine(IAAttackLine FatherLine)
            : base((IADefenseLine)FatherLine)
        {
            // The list is copied, so edits to this line leave the father's list unchanged.
            AttackHexagons = new List<HexagonLogic>(FatherLine.AttackHexagons);
            NeedAttackValue = FatherLine.NeedAttackValue;
        }
        public IAAttackLine(ScenarioLogic scenarioLogic)
            : base(scenarioLogic)
        {
            AttackHexagons = new List<HexagonLogic>();
        }
    }
}
