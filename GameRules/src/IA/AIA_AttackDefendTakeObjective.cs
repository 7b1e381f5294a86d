using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Moves the stack chosen by AIC_AttackTakeDefendObjective onto the objective to take or hold
    /// it, then lowers that objective's capture interest so the next stacks look elsewhere.
    /// </summary>
    public class AIA_AttackDefendTakeObjective : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionAttackTakeDefendObjective;
        }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - AIA_AttackDefendTakeObjective");

            // The condition leaves its value at -1 when the stack cannot get onto the objective,
            // so a non-positive value stops this branch.
            if (ParentCondition.GetConditionValue() > 0)
            {
                StackLogic stackToMove = ParentCondition.GetParameter<StackLogic>(ParamType.DefendingStack);
                MapCoordinate objectiveCoord = ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
                // The stack already on the objective, if any; the moving stack joins it.
                StackLogic stackOnObjective = ParentCondition.GetParameter<StackLogic>(ParamType.ToRemoveStackLogic);

                LogIa(DebugLogType.IaDetail, "Stack " + stackToMove.GetStackTopUnitId().ExcelId + " - Objective coord : " + objectiveCoord.PrintString() + " (S:" + ParentCondition.GetConditionValue() + ")");

                // Replenishment actions are queued before the move, while the stack still holds
                // its own units.
                List<ReplenishmentAction> repActionList = CreateStackReplenishmentActions(stackToMove);
                foreach (ReplenishmentAction repAction in repActionList)
                {
                    MasterMind.AddWBAction(repAction, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType());
                }

                MoveAction moveAction = IAOrderHelper.CreateMoveOrder(stackToMove, objectiveCoord);
                MasterMind.AddWBAction(moveAction, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType());

                // The objective is now held by the active faction: its interest is lowered by the
                // same modifier InitializeTakeObjectiveInterestTable gives a held objective,
                // min(modifier * interest, interest), so 1.2 becomes 0.6 with the default 0.5.
                Dictionary<MapCoordinate, float> takeDefendObjectiveInterestRatio = MasterMind.GetParameter<Dictionary<MapCoordinate, float>>(ParamType.AttackDefendTakeObjectiveInterestRatio);
                float interestModifier = MasterMind.GetParameter<float>(ParamType.AttackDefendTakeObjectiveInterestModifier);
                float interest = takeDefendObjectiveInterestRatio[objectiveCoord];
                takeDefendObjectiveInterestRatio[objectiveCoord] = Math.Min(interest * interestModifier, interest);
                LogIa(DebugLogType.IaDetail, "New objective interest : ", takeDefendObjectiveInterestRatio[objectiveCoord]);

                // Both the moved stack and the one it joined stay on the objective, so they are
                // dropped from the pools and later nodes do not send them elsewhere.
                List<StackLogic> attackingStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.AttackingStacks);
                List<StackLogic> stillUsableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.StillUsableStacks);
                List<StackLogic> commanderStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.CommanderStacks);

                List<StackLogic> stacksOnObjective = new List<StackLogic>() { stackToMove };
                if (stackOnObjective != null)
                {
                    stacksOnObjective.Add(stackOnObjective);
                }

                foreach (StackLogic stack in stacksOnObjective)
                {
                    attackingStacks.Remove(stack);
                    stillUsableStacks.Remove(stack);
                    commanderStacks.Remove(stack);
                }

                ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, true);
            }
            else
            {
                LogIa(DebugLogType.IaDetail, "No objective to take. Continue generation false");
                ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, false);
            }
        }
    }
}
