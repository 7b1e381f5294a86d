using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Scores placing a defending stack on one hex of a defence side: the side's defence and
    /// utility interest for that hex, scaled by the side modifier and lowered for a spaced hex. The
    /// value is zero when the stack cannot get onto the hex.
    /// </summary>
    public class AIC_DefenseObjectiveStackPositionChoice : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionDefenseObjectiveStackPositionChoice;
        }

        public override void ComputeConditionValueInternal()
        {
            StackLogic defenseStackLogic = GetParameter<StackLogic>(ParamType.DefendingStack);
            MapCoordinate defenseCoord = GetParameter<MapCoordinate>(ParamType.DefenseCoord);
            IADefenseObjectiveSide defenseCoordSide = GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsSide);
            MapOrientation directionDefense = GetParameter<MapOrientation>(ParamType.DefenseDirection);

            LogIa(DebugLogType.IaTitleCondition, "Condition - AIC_DefenseObjectiveStackPositionChoice");
            LogIa(DebugLogType.IaDescription, "Stack : " + defenseStackLogic.GetStackTopUnitId().ExcelId + " / Position : " + defenseStackLogic.GetCoordinates().PrintString() + " / Side : " + defenseCoordSide.SideDirection + " / Defense coord : " + defenseCoord.PrintString());

            // The value is reset first, so every early return leaves a zero score, which the action
            // does not act on.
            m_conditionValue = 0.0f;

            HexagonLogic defenseHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(defenseCoord);

            // Another stack already on the hex is handed to the action, which takes it out of the
            // defenders once this stack joins it.
            StackLogic stackOnHexagon = null;
            if (defenseHexagon.StackLogic != defenseStackLogic)
            {
                stackOnHexagon = defenseHexagon.StackLogic;
            }
            SetParameter<StackLogic>(ParamType.ToRemoveStackLogic, stackOnHexagon);

            DefenseObjectiveCacheInformations defenseInterest = defenseCoordSide.GetInterest(defenseCoord, directionDefense);

            // Whether the stack can get onto the hex is kept in the hex's cache, which the
            // generation clears on each pass since stacks move between passes. The hex must be
            // free or take all of the stack's units, and be within reach.
            bool canMoveOnHexagon;
            if (!defenseInterest.m_possibleStackMovement.TryGetValue(defenseStackLogic, out canMoveOnHexagon))
            {
                bool canStack = stackOnHexagon == null || stackOnHexagon.CanAddUnits(defenseStackLogic.Units);
                canMoveOnHexagon = canStack && defenseStackLogic.CanReachWithMovement(defenseHexagon);
                defenseInterest.m_possibleStackMovement.Add(defenseStackLogic, canMoveOnHexagon);
            }

            if (!canMoveOnHexagon)
            {
                LogIa(DebugLogType.IaDetail, "m_conditionValue : " + m_conditionValue + "(stack cannot move on this hex)");
                return;
            }

            float defenseCoordInterest = defenseInterest.m_defenseInterest;
            LogIa(DebugLogType.IaDetail, "defenseCoordInterest : ", defenseCoordInterest);

            float utilityInterest = defenseInterest.m_utilityInterest;
            LogIa(DebugLogType.IaDetail, "utilityInterest : ", utilityInterest);

            // A hex more than one hex from its side's centre leaves a gap in the line, so it is
            // worth less.
            float spacingModifier = 1.0f;
            if (defenseInterest.m_isSpaced)
            {
                spacingModifier = GetExcelParameterFloat(ParamExcelType.DefenseSpacingModifier);
            }
            LogIa(DebugLogType.IaDetail, "spacingModifier : ", spacingModifier);

            // The side modifier starts at the side's initial interest and is lowered by the action
            // each time a stack covers the side, so later stacks spread to other sides.
            m_conditionValue = (defenseCoordInterest + utilityInterest) * defenseCoordSide.SideModifier * spacingModifier;

            LogIa(DebugLogType.IaDetail, "m_conditionValue : " + m_conditionValue + "(side modifier : " + defenseCoordSide.SideModifier + ")");
        }
    }
}
