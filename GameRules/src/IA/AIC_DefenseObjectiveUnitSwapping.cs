//----------------------------------------------------
// ARTIFICIAL INTELLIGENCE
//
// Condition evaluating the opportunity of swapping the unit which is on the objective with a unit
// which is not on the objective.
// - Parameters : MapCoordinate [ObjectiveCoord], MapOrientation [DefenseDirection], UnitData [SwappableUnit]
//----------------------------------------------------

using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Scores how worthwhile it is to move the swappable unit onto the objective hexagon, leaving
    /// the score in m_conditionValue, and when the objective stack is already full, also tells the
    /// child action which objective unit to move out and to which hexagon.
    /// </summary>
    class AIC_DefenseObjectiveUnitSwapping : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionDefenseObjectiveUnitSwapping;
        }


        // Computes the condition value.
        public override void ComputeConditionValueInternal()
        {
            ArtificialIntelligenceNode.DebugLogType debugLogType = ArtificialIntelligenceNode.DebugLogType.IaTitleCondition;
            LogIa(debugLogType, "Condition - ConditionDefenseObjectiveUnitSwapping");

            // Reset condition parameters
            m_conditionValue = 0;

            // The defense direction is only logged here and passed on to the swap hexagon search
            // further down.
            MapCoordinate objectiveCoord = GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
            MapOrientation defenseDirection = GetParameter<MapOrientation>(ParamType.DefenseDirection);
            HexagonLogic objectiveHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(objectiveCoord);
            StackLogic objectiveStack = objectiveHexagon.StackLogic;

            // Built only for the detail log; it does not affect the condition value.
            string objectiveCurrentUnitsString = "Current units on obj : ";
            foreach (UnitData unit in objectiveStack.Units)
            {
                objectiveCurrentUnitsString += unit.ExcelId + " ";
            }
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, objectiveCurrentUnitsString);

            UnitData unitFromSwappableStack = GetParameter<UnitData>(ParamType.SwappableUnit);
            // The unit's stack is looked up from the unit's ExcelId, not from its coordinates.
            StackLogic swappableStack = ScenarioLogicAi.GetStackFromUnitsList(unitFromSwappableStack.ExcelId);
            // The swappable stack's selection is replaced by this one unit, so after this
            // condition runs, that stack's selection holds only this unit.
            swappableStack.SelectedUnits.Clear();
            swappableStack.AddSelectedUnit(unitFromSwappableStack);
            // Effective defense is the base defense times the status modifier, for example 4 × 1.5
            // = 6. The same formula is applied to objective units below, so the two values can be
            // compared.
            float swappableUnitBaseDefense = swappableStack.GetUnitBaseDefense(unitFromSwappableStack) * swappableStack.GetAttackAndDefenseStatusModifier(unitFromSwappableStack, unitFromSwappableStack.Status);
            // A weight of 0 marks a special unit, which is checked against a separate special unit
            // limit instead of the weight limit.
            int swappableUnitWeight = swappableStack.GetUnitWeight(unitFromSwappableStack);
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, unitFromSwappableStack.ExcelId);
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "unit weight : " + swappableUnitWeight);
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "unit coordinates : " + swappableStack.GetCoordinates().PrintString());
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "objective coordinates : " + objectiveCoord.PrintString());
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "defense orientation : " + defenseDirection);

            // Cleared before any check, so a swap target from an earlier evaluation does not
            // remain; only the swap branch below sets it again.
            ChildAction.SetParameter<UnitData>(ParamType.UnitToSwapWith, null);

            // Evaluation goes on if the faction still has activation points, or if the unit's
            // impulsion data already marks it activated; otherwise the value stays 0.
            if (ScenarioLogicAi.ActivationPoints > 0 || unitFromSwappableStack.m_unitImpulsionData.Activated)
            {
                // Temporarily remove stack from objective to test reachability of the objective by the candidate swappable unit
                objectiveHexagon.StackLogic = null;
                // Reachability is tested while the objective hexagon has no stack, so the
                // occupying stack is not counted as an obstacle. The stack is put back on the next
                // line, before any later read of objectiveHexagon.StackLogic.
                bool objectiveIsReachable = swappableStack.CanReachWithMovement(objectiveHexagon, false);
                // Add the stack to objective
                objectiveHexagon.StackLogic = objectiveStack;


                // if the objective is reachable
                if (objectiveIsReachable)
                {
                    // Special unit branch: only the number of special units on the objective
                    // limits the move, not their weight.
                    if (swappableUnitWeight == 0)
                    {
                        // count current special units on objective
                        int compteurSpecialUnitsObjectif = 0;
                        foreach( UnitData unit in objectiveHexagon.StackLogic.Units )
                        {
                            if (objectiveHexagon.StackLogic.GetUnitWeight(unit) == 0)
                            {
                                compteurSpecialUnitsObjectif++;
                            }
                        }
                        // Example: with a limit of 2 and one special unit on the objective, 1 + 1
                        // = 2 passes; with two already there, 3 fails and the value stays 0.
                        if (compteurSpecialUnitsObjectif + 1 <= ScenarioLogicAi.GetMaxStackSpecialUnitsLimitForFaction(MasterMind.IaFaction))
                        {
                            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "special unit can reach objective");
                            // Score = effective defense + life points + distance to the objective,
                            // for example 6 + 3 + 2 = 11, so a farther unit scores higher than a
                            // nearer one of equal strength.
                            m_conditionValue = swappableUnitBaseDefense + unitFromSwappableStack.CurrentLifePoint + unitFromSwappableStack.Coordinates.DistanceTo(objectiveCoord);
                        }
                        else
                        {
                            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "max number of special units reached on this objective");
                        }
                    }
                    else // unit is not special, and the objective is reachable
                    {
                        int compteurWeightObjective = 0;
                        foreach (UnitData unit in objectiveHexagon.StackLogic.Units)
                        {
                            compteurWeightObjective += objectiveHexagon.StackLogic.GetUnitWeight(unit);
                        }

                        // Example: with a limit of 6 and objective weights 2 and 3 (sum 5), a unit
                        // of weight 1 gives 6 and fits; a unit of weight 2 gives 7 and goes to the
                        // swap branch.
                        if (compteurWeightObjective + swappableUnitWeight <= ScenarioLogicAi.GetMaxStackLimitForFaction(MasterMind.IaFaction))
                        {
                            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "unit can improve stack on objective");
                            // The same sum is doubled when the unit simply fits on the stack, so
                            // with equal inputs a plain reinforcement (11 becomes 22) outranks a
                            // special unit move or a swap.
                            m_conditionValue = (swappableUnitBaseDefense + unitFromSwappableStack.CurrentLifePoint + unitFromSwappableStack.Coordinates.DistanceTo(objectiveCoord)) * 2;
                        }
                        else
                        {
                            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "max weight reached on this objective");

                            // to priotize swapping an incoming unit which has already done its movement and which awaits to be swapped
                            List<UnitData> unitsOfObjectiveStack = new List<UnitData>(objectiveHexagon.StackLogic.Units);
                            // With at most one activation point left, only objective units whose
                            // impulsion data marks them activated stay swap candidates.
                            if (ScenarioLogicAi.ActivationPoints <= 1)
                            {
                                foreach(UnitData unit in objectiveHexagon.StackLogic.Units)
                                {
                                    if (!unit.m_unitImpulsionData.Activated)
                                    {
                                        unitsOfObjectiveStack.Remove(unit);
                                    }
                                }
                            }

                            UnitData weakestUnit = null;
                            float weakestUnitBaseDefense = float.PositiveInfinity;
                            // Picks the candidate with the lowest effective defense; units of
                            // weight 0 and units with zero movement points are skipped. Because
                            // the test is strictly less than, a tie keeps the first unit found.
                            foreach (UnitData unit in unitsOfObjectiveStack)
                            {
                                if (objectiveHexagon.StackLogic.GetUnitWeight(unit) == 0 || unit.GetMovementPoints() == 0)
                                {
                                    continue;
                                }
                                float candidateUnitBaseDefense = objectiveHexagon.StackLogic.GetUnitBaseDefense(unit) * objectiveHexagon.StackLogic.GetAttackAndDefenseStatusModifier(unit, unit.Status);
                                if (objectiveHexagon.StackLogic.GetUnitBaseDefense(unit) * objectiveHexagon.StackLogic.GetAttackAndDefenseStatusModifier(unit, unit.Status) < weakestUnitBaseDefense)
                                {
                                    weakestUnitBaseDefense = candidateUnitBaseDefense;
                                    weakestUnit = unit;
                                }
                            }

                            // Null when every candidate was filtered out by the activation filter,
                            // by weight 0, or by zero movement points.
                            if (weakestUnit != null)
                            {
                                // we check if the swap is interesting
                                // we want to leave the more defensively strenghtened unit on the objective
                                if (weakestUnitBaseDefense < swappableUnitBaseDefense)
                                {
                                    List<IAObjective> defenseObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.DefenseObjectives);
                                    // Searches a destination hexagon for the weakest unit, given
                                    // the swappable unit's id, the objective hexagon, the faction,
                                    // the defense direction and the shared defense objectives
                                    // list.
                                    HexagonLogic incomingHexagonForWeakestUnit = IAObjectiveHelper.GetBestSwappingHexagon(ScenarioLogicAi, unitFromSwappableStack.ExcelId, objectiveHexagon, weakestUnit, MasterMind.IaFaction, defenseDirection, defenseObjectives);

                                    if (incomingHexagonForWeakestUnit != null)
                                    {
                                        LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "swap unit possible");
                                        // The child action receives both the unit to move out and
                                        // its destination coordinate; the score is the undoubled
                                        // sum, so a swap ranks below a plain reinforcement with
                                        // equal inputs.
                                        ChildAction.SetParameter<UnitData>(ParamType.UnitToSwapWith, weakestUnit);
                                        ChildAction.SetParameter<MapCoordinate>(ParamType.SwapCoordinate, incomingHexagonForWeakestUnit.m_gridCoordinates);
                                        m_conditionValue = swappableUnitBaseDefense + unitFromSwappableStack.CurrentLifePoint + unitFromSwappableStack.Coordinates.DistanceTo(objectiveCoord);
                                    }
                                    else
                                    {
                                        LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "impossible to move unittoswapwith from objective hexagon to a neighbor hexagon");
                                    }
                                }
                                else
                                {
                                    LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "no interesting swap to do");
                                }
                            }
                            else
                            {
                                LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "not enough pa to do a swap");
                            }
                        }
                    }
                }
                else
                {
                    LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "unit cannot reach objective");
                }
            }
            else
            {
                LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "unit cannot be activated");
            }

            // The value is still 0 here whenever any check above failed.
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "condition value : " + m_conditionValue);
        }
    }
}
