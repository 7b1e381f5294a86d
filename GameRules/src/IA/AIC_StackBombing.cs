using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Scores bombing the target stack from the bombing points that the air units and artillery
    /// able to reach it could bring, plus a bonus when it holds an objective and a bonus that grows
    /// with its fatigue.
    /// </summary>
    public class AIC_StackBombing : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        { return NodeType.ConditionStackBombing; }

        public override void ComputeConditionValueInternal()
        {
            LogIa(DebugLogType.IaTitleCondition, "Condition - AIC_StackBombing");

            StackLogic targetStack = GetParameter<StackLogic>(ParamType.TargetStack);
            HexagonLogic targetHexagon = targetStack.CurrentOccupiedHexagon;

            LogIa(DebugLogType.IaDescription, "Target : " + targetStack.GetAllStackTopUnit().ExcelId + " / Position : " + targetStack.GetCoordinates().PrintString());

            // A value of zero or below tells the child action to bomb nothing and stop.
            m_conditionValue = 0.0f;

            //AIR BOMBING
            List<AirUnitLogic> airUnits = ScenarioLogicAi.GetAirUnits(StackGetterFlags.Available |
                                                                      StackGetterFlags.Friendly,
                    AirUnitMissionFlags.Bombing);

            airUnits = ScenarioLogicAi.GetAirUnitsRestricted(airUnits, targetStack.GetCoordinates());

            // Every air unit that may strike the hex counts, whether selected or not; the action
            // picks the ones that fly.
            float bombingPoints = 0.0f;
            foreach (AirUnitLogic airUnit in airUnits)
            {
                bombingPoints += airUnit.GetBombingValue();
            }

            //ARTILLERY BOMBING
            List<StackLogic> artilleryStacks = ScenarioLogicAi.GetBombingArtilleryStacks(targetHexagon);

            foreach (StackLogic stack in artilleryStacks)
            {
                ScenarioLogicAi.SelectBombingUnits(stack, targetHexagon);
            }

            // No air unit is passed: their points are already counted above.
            bombingPoints += ScenarioLogicAi.GetBombingAttackPoints(artilleryStacks, new List<AirUnitLogic>(), targetStack);

            // The selection is reset afterward so the stacks are not left altered; the action
            // selects its own units.
            foreach (StackLogic stack in artilleryStacks)
            {
                stack.ResetSelectedUnits();
            }

            LogIa(DebugLogType.IaDetail, "bombingPoints : ", bombingPoints);

            if (bombingPoints <= 0.0f)
            {
                LogIa(DebugLogType.IaDetail, "m_conditionValue : " + m_conditionValue + "(no bombing unit can reach the target)");
                return;
            }

            float attackInterest = bombingPoints * GetExcelParameterFloat(ParamExcelType.BombingAttackModifier);

            // The bonus is given once, whichever scenario objective the target stands on.
            float objectiveInterest = 0.0f;
            foreach (ScenarioLogic.OccupationObjectif objective in ScenarioLogicAi.OccupationObjectifs)
            {
                if (objective.coordinate == targetStack.GetCoordinates())
                {
                    objectiveInterest = GetExcelParameterFloat(ParamExcelType.BombingOnObjectiveValue);
                    break;
                }
            }

            // Mean fatigue of the target's units, from 0 (rested) to 1 (worn out).
            float targetFatigue = 0.0f;
            foreach (UnitData unit in targetStack.Units)
            {
                targetFatigue += unit.Fatigue;
            }
            targetFatigue /= targetStack.Units.Count;

            float fatigueInterest = targetFatigue * GetExcelParameterFloat(ParamExcelType.BombingTargetFatigueValue);

            m_conditionValue = attackInterest + objectiveInterest + fatigueInterest;

            LogIa(DebugLogType.IaDetail, "m_conditionValue : " + m_conditionValue + "(attack : " + attackInterest + ")(objective : " + objectiveInterest + ")(fatigue : " + fatigueInterest + ")");
        }
    }
}
