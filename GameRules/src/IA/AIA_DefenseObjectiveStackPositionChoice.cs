/*
 * Moves one chosen defending stack to its assigned defense hex, provided the parent condition's
 * value is above 0.1. The stack, the hex, the side and the orientation are read from the parent
 * condition; the defense sides and the stack lists are read from the MasterMind's shared
 * parameters. The action queues replenishment and move orders through MasterMind.AddWBAction,
 * which plays them on the AI scenario copy. It then lowers the interest of the side that is now
 * covered and takes the stack out of the defending list. Because these lists and side objects are
 * shared, later nodes in the same run see the updated defense picture.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules.IA
{
    /// <summary>
    /// Defense Position Choice action - Shadows & Phoenix Project
    /// </summary>
    public class AIA_DefenseObjectiveStackPositionChoice : ArtificialIntelligenceAction
    {
        #region ArtificialIntelligenceAction

        public override NodeType GetNodeType()
        {
            return NodeType.ActionDefenseObjectiveStackPositionChoice;
        }

        /// <summary>
        /// The execution of the action.
        /// </summary>
        public override void ExecuteActionInternal()
        {
            // Logged before the threshold check, so the trace shows every time this action runs,
            // including runs where it does nothing.
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "Action - AIA_DefenseObjectiveStackPositionChoice");

            /*Get Parameters*/
            StackLogic stackLogicToMove = ParentCondition.GetParameter<StackLogic>(ParamType.DefendingStack);
            MapCoordinate choosenCoordinate = ParentCondition.GetParameter<MapCoordinate>(ParamType.DefenseCoord);
            IADefenseObjectiveSide defenseSide = ParentCondition.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsSide);
            MapOrientation choosenOrientation = ParentCondition.GetParameter<MapOrientation>(ParamType.DefenseDirection);
            // Shared MasterMind list of stacks still waiting for a defense post; this action
            // removes from it, so sibling actions run later see a shorter list.
            List<StackLogic> defendingStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingStacks);

            // The five side objects are compared by reference below to work out which side
            // defenseSide is.
            IADefenseObjectiveSide defenseSideCenter = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsCenter);
            IADefenseObjectiveSide defenseSideLeftWing = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsLeftWing);
            IADefenseObjectiveSide defenseSideRightWing = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsRightWing);
            IADefenseObjectiveSide defenseSideFront = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsFront);
            IADefenseObjectiveSide defenseSideRear = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsRear);

            // Stacks collected here are offered to attack-opportunity logic; this action adds to
            // the list.
            List<StackLogic> attackOpportunityStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingAttackOpportunityStacks);
            // Multiplier applied to the SideModifier of covered sides; with the default 0.5, a
            // modifier of 1.0 becomes 0.5.
            float defenseCoveredInterestLostRatio = GetExcelParameterFloat(ParamExcelType.DefenseCoveredInterestLostRatio);

            // Conditions scoring 0.1 or below leave every list and side untouched.
            if (ParentCondition.GetConditionValue() > 0.1f)
            {
                bool movingDefender = false;

                // If any of the three required parameters is missing, the action does nothing,
                // even when the score passes the threshold.
                if (stackLogicToMove != null && choosenCoordinate != null && defenseSide != null)
                {
                    LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "Condition Value : ", ParentCondition.GetConditionValue());

                    LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "Move Action : ", stackLogicToMove.GetAllStackTopUnit().ExcelId);
                    LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "To coord : ", choosenCoordinate.PrintString());

                    /// Reparation / Refit / Land / ShipBack

                    List<ReplenishmentAction> repActionList = CreateStackReplenishmentActions(stackLogicToMove);

                    // Replenishment orders go in before the move, so the stack is refitted where
                    // it stands, and each order is queued with the condition's score as its
                    // interest.
                    foreach (ReplenishmentAction repAction in repActionList)
                    {
                        MasterMind.AddWBAction(repAction, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType());
                    }

                    /// Moving To Desired Position

                    if (stackLogicToMove.GetCoordinates() != choosenCoordinate)
                    {
                        // The hex is looked up on the AI copy's map, because that is where queued
                        // actions have already been played.
                        HexagonLogic targethex = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(choosenCoordinate);

                        // If the target hex already holds this stack, it is not counted as a
                        // moving defender; any other occupant, or none, sets the flag.
                        if (targethex.StackLogic != stackLogicToMove)
                        {
                            movingDefender = true;
                        }

                        // The move is queued only when the stack is not already on the chosen
                        // coordinate.
                        MoveAction repMove = IAOrderHelper.CreateMoveOrder(stackLogicToMove, choosenCoordinate);
                        MasterMind.AddWBAction(repMove, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType());
                    }

                    // Removing side coordinates from covered rage if it's a defending side.
                    // All the flank defense squares also opens a space around them thanks to a 
                    // "SideModifier" that is a divisor for open attacks.
                    if (defenseSide == defenseSideCenter)
                    {
                        //Just a "SideModifier" for the covered side.
                        //No need of to change others
                        defenseSide.SideModifier *= defenseCoveredInterestLostRatio;
                    }
                    else if ((defenseSide == defenseSideLeftWing) || (defenseSide == defenseSideRightWing))
                    {
                        //Need to change to others relative coords because following coords were modified 
                        defenseSide.ChangeSideCenter(choosenCoordinate, choosenOrientation);
                        // A wing placement also recentres the wing on the chosen hex and
                        // orientation, and lowers front and rear interest by the same ratio; a
                        // centre, front or rear placement lowers only its own side.
                        defenseSide.SideModifier *= defenseCoveredInterestLostRatio;
                        defenseSideFront.SideModifier *= defenseCoveredInterestLostRatio;
                        defenseSideRear.SideModifier *= defenseCoveredInterestLostRatio;
                    }
                    else if ((defenseSide == defenseSideFront) || (defenseSide == defenseSideRear))
                    {
                        //Just a "SideModifier" for the covered side.
                        //No need of to change others
                        defenseSide.SideModifier *= defenseCoveredInterestLostRatio;
                    }

                    // Zero is written into each unit's movement points so that later nodes see the
                    // stack as already used this impulse.
                    foreach (UnitData unit in stackLogicToMove.Units)
                    {
                        UnitData localData = unit;
                        localData.m_unitImpulsionData.MovementPoints = 0;
                    }

                    // A stack that took its post without moving stays usable for attack
                    // opportunities, while one that moved does not.
                    if (!movingDefender)
                    {
                        attackOpportunityStacks.Add(stackLogicToMove);
                    }
                    // Removed from the shared list whether or not it moved, so no later node
                    // assigns it again.
                    defendingStacks.Remove(stackLogicToMove);


                    /// This stackLogicToMove would like to become the new first square defender by rushing to this position...
                    StackLogic stackLogicToRemove = ParentCondition.GetParameter<StackLogic>(ParamType.ToRemoveStackLogic);

                    // The second stack is handled only if it is still in the defending list, so a
                    // stack already placed is not frozen twice; it is also added to the
                    // opportunity list only if it is not there already.
                    if (stackLogicToRemove != null && defendingStacks.Contains(stackLogicToRemove))
                    {
                        foreach (UnitData unit in stackLogicToRemove.Units)
                        {
                            UnitData localData = unit;
                            localData.m_unitImpulsionData.MovementPoints = 0;
                        }

                        if (!attackOpportunityStacks.Contains(stackLogicToRemove))
                            attackOpportunityStacks.Add(stackLogicToRemove);
                        defendingStacks.Remove(stackLogicToRemove);
                    }
                }
            }
        }

        #endregion
    }
}
