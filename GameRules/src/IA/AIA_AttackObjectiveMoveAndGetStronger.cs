/*
 * When the parent condition scored above 0.1, it queues a move of the chosen stack to the target
 * hex, plus the replenishment orders built for that stack, all ranked by the condition's value. It
 * then updates the shared MasterMind stack lists and lets the child generation continue. Otherwise
 * it returns every remaining movable stack to the still-usable list, empties the movable list and
 * stops generation. Both branches edit the same MasterMind lists, so later nodes see what this
 * step decided.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    class AIA_AttackObjectiveMoveAndGetStronger : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionAttackObjectiveMoveAndGetStronger;
        }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - AttackObjective MoveAndGetStronger");

            // 0.1 separates a move worth ordering from a rejected one, and the same value ranks
            // every order queued below.
            if (ParentCondition.GetConditionValue() > 0.1f)
            {
                MapCoordinate target = GetParameter<MapCoordinate>(ParamType.ToMoveCoord);
                StackLogic stackToMove = ParentCondition.GetParameter<StackLogic>(ParamType.ToMoveStack);

                LogIa(DebugLogType.IaDetail, "Stack " + stackToMove.GetStackTopUnitId().ExcelId + " - Target coord : " + target.PrintString());

                HexagonLogic hexagonTarget = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(target);
                // A target hex that already holds a stack counts as a waypoint, and the moved
                // stack is then kept out of the still-usable pool.
                bool targetWayPoint = false;
                if (hexagonTarget != null && hexagonTarget.StackLogic != null)
                {
                    targetWayPoint = true;
                }

                // IA order
                MoveAction moveAction = IAOrderHelper.CreateMoveOrder(stackToMove, target);
                MasterMind.AddWBAction(moveAction, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType());

                // Each replenishment order gets the same score and node as the move, so both are
                // tied to this decision.
                List<ReplenishmentAction> replenishementActions = CreateStackReplenishmentActions(stackToMove);
                foreach (ReplenishmentAction replenishementAction in replenishementActions) 
                {
                    MasterMind.AddWBAction(replenishementAction, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType());

                }

                List<StackLogic> movableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.MovableStacks);
                // Taken out so the same stack is not offered for a second move in this pass.
                movableStacks.Remove(stackToMove);

                List<StackLogic> stillUsableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.StillUsableStacks);
                // The stack is added only once, and only when its destination was an empty hex.
                if (stackToMove != null && (!stillUsableStacks.Contains(stackToMove)) && (!targetWayPoint))
                {
                    stillUsableStacks.Add(stackToMove);
                }

                // Tells the child generation to keep expanding from this move.
                ChildGeneration.SetParameter(ParamType.ContinueGeneration, true);
            }
            else
            {
                List<StackLogic> movableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.MovableStacks);
                List<StackLogic> stillUsableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.StillUsableStacks);

                // Every stack still waiting to move stays available to later nodes; null entries
                // and stacks already listed are skipped.
                foreach (StackLogic stackMovable in movableStacks)
                {
                    if (stackMovable != null && (!stillUsableStacks.Contains(stackMovable)))
                    {
                        stillUsableStacks.Add(stackMovable);
                    }
                }

                // Reset movable otherwise each time they were evaluate they are added even if they aren't moved (due to whole set of values).
                movableStacks.Clear();

                ChildGeneration.SetParameter(ParamType.ContinueGeneration, false);
            }
        }
    }
}
