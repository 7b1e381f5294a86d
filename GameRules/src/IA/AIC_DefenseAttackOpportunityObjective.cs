/*
 * Scores how worth attacking an enemy target stack is while an objective is being defended. It
 * gathers the friendly stacks already committed: objective defenders, still-usable stacks,
 * attack-opportunity stacks and commander stacks. It tests which of them can reach each of the six
 * hexes around the target within their movement points, and registers every feasible attacker and
 * hex pair with a combat helper that then picks the best position. The value is a combat band
 * taken from the helper's best ratio plus a bonus for the target being near the objective, and the
 * helper is passed to the child action.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    class AIC_DefenseAttackOpportunityObjective : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionDefenseAttackOpportunityObjective;
        }

        public override void ComputeConditionValueInternal()
        {
            StackLogic targetStackLogic = GetParameter<StackLogic>(ParamType.TargetStack);
            
            LogIa(DebugLogType.IaTitleCondition, "Condition - AIC_DefenseAttackOpportunityObjective");
            MapCoordinate attackObjectiveCoord = GetParameter<MapCoordinate>(ParamType.ObjectiveCoord); 
                       
            List<StackLogic> stackDefendingObjective = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingStacks);
            List<StackLogic> defendingUnits = MasterMind.GetParameter<List<StackLogic>>(ParamType.StillUsableStacks);
            List<StackLogic> stackAlreadyAssignedList = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingAttackOpportunityStacks);
            List<StackLogic> commanderStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.CommanderStacks);

            // AddRange does not merge duplicates, so a stack present in several of these lists is
            // tested once for each time it appears.
            List<StackLogic> totalListOfAlreadyUseStacks = new List<StackLogic>(stackDefendingObjective);
            totalListOfAlreadyUseStacks.AddRange(defendingUnits);
            totalListOfAlreadyUseStacks.AddRange(stackAlreadyAssignedList);
            totalListOfAlreadyUseStacks.AddRange(commanderStacks);

            List<StackLogic> stacksToEvaluate = new List<StackLogic>();

            IACombatHelper combatHelper = new IACombatHelper(targetStackLogic, 3);

            LogIa(DebugLogType.IaDetail, "Target stack "+ targetStackLogic.GetStackTopUnitId().ExcelId);
            // Directions 0 to 5 walk the six hexes around the target; a neighbour with no hexagon
            // on the map yields null and is skipped.
            for (int neighborIt = 0; neighborIt < 6; ++neighborIt)
            {
                MapCoordinate neighborCoordinate = targetStackLogic.GetCoordinates().GetNeighborCoordinate(neighborIt);

                LogIa(DebugLogType.IaDetail, "Neighbor coord test: ", neighborCoordinate.PrintString());
                HexagonLogic neighborHexagonLogic = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(neighborCoordinate);
                if (neighborHexagonLogic != null)
                {
                    foreach (StackLogic stack in totalListOfAlreadyUseStacks)
                    {
                        bool canBeAtRange = stack.CanBeAtRange(neighborHexagonLogic.m_gridCoordinates);
                        // A stack already standing on the neighbour hex skips the range, path and
                        // movement checks below.
                        bool forceTestUniqCoord = neighborHexagonLogic.m_gridCoordinates == stack.GetCoordinates();
                        bool canAttack = (stack.GetAttackPoints() > 0.0f);
                        // Stacks made only of commanders pass even with zero attack points.
                        if ( (canBeAtRange || forceTestUniqCoord) && (canAttack || stack.IsOnlyCommanders()))
                        {
                            List<HexagonLogic> hexagonPath = stack.ComputeShortestPathList(neighborHexagonLogic);
                            if (hexagonPath.Count > 0 || forceTestUniqCoord)
                            {
                                List<HexagonLogic> possiblePath = stack.ComputePossiblePath(hexagonPath);
                                // The whole shortest path must be traversable, and its cost must
                                // fit within the stack's movement points, with 0.01 slack for
                                // float rounding.
                                if ((possiblePath.Count == hexagonPath.Count &&
                                     stack.CurrentPathCost < stack.GetMovementPoints() + 0.01f) || forceTestUniqCoord)
                                {
                                    // The list is reused with a single entry, so the force ratio
                                    // is computed for this stack alone.
                                    stacksToEvaluate.Clear();
                                    stacksToEvaluate.Add(stack);

                                    // All of the stack's units are selected, so the pre-combat
                                    // ratio covers the full stack.
                                    stack.AddSelectedUnits(stack.Units);

                                    ScenarioLogicAi.ComputePreCombatModifiedForceRatio(stacksToEvaluate, targetStackLogic, null);

                                    LogIa(DebugLogType.IaDetail, "Combat test on "+ neighborHexagonLogic.m_gridCoordinates.PrintString() +"("+(neighborHexagonLogic.StackLogic != null ? neighborHexagonLogic.StackLogic.GetStackTopUnitId().ExcelId : "NoStack")+") with stack "+stack.GetStackTopUnitId().ExcelId+" with ratio : " + ScenarioLogicAi.ModifiedRatio.PrintString());

                                    combatHelper.AddPosibility(neighborCoordinate, stack);
                                }
                            }
                        }
                    }
                }
            }

            // Compute distance to objective
            float distanceToObjective = attackObjectiveCoord.DistanceTo(targetStackLogic.GetCoordinates());
            float distanceEvaluation = 0.0f;
            // 1.1 catches an adjacent target at distance 1 despite float error. Farther targets
            // get 1/(d+1)/10; for example, distance 3 gives 1/4/10 = 0.025.
            if (distanceToObjective <= 1.1f)
            {
                float distanceObjectiveExcel = GetExcelParameterFloat(ParamExcelType.AttackOpportunityNeighborDistanceInterestValue);
                distanceEvaluation = distanceObjectiveExcel;
            }
            else
            {
                distanceEvaluation = 1.0f / (distanceToObjective + 1);
                distanceEvaluation /= 10f;
            }

            // Compute the best position
            combatHelper.ComputeBestCombatPositionning();

            // Add to child action
            ChildAction.SetParameter(ParamType.CombatHelper, combatHelper);
                        
            int lowChoiceIndicator = (int)GetExcelParameterInt(ParamExcelType.AttackOpportunityLowInterestRatio);
            int mediumChoiceIndicator = (int)GetExcelParameterInt(ParamExcelType.AttackOpportunityMediumInterestRatio);
            int airUnitRatioEval = 0;
            // Friendly available ground-attack air units that pass the restriction around the
            // target lower both ratio thresholds by this bonus.
            List<AirUnitLogic> airUnits = ScenarioLogicAi.GetAirUnits(StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.GroundAttack);
            airUnits = ScenarioLogicAi.GetAirUnitsRestricted(airUnits, targetStackLogic.GetCoordinates());
            if (airUnits.Count > 0)
            {
                airUnitRatioEval = (int)GetExcelParameterInt(ParamExcelType.AttackAirUnitRatioEvaluationBonus);
            }

            // Compute combat interest
            float combatInterest = 0.0f;
            // A best ratio whose defense part exceeds 1 zeroes the whole value, including the
            // distance bonus.
            if (combatHelper.BestRatio.m_defense > 1) // Victory defense
            {
                combatInterest = 0.0f;
                distanceEvaluation = 0.0f;
            }
            else if (combatHelper.BestRatio.m_attack > Math.Max(mediumChoiceIndicator - airUnitRatioEval, 1)) // Medium defense
            {
                // With a medium threshold of 3, a low threshold of 2 and an air bonus of 1, an
                // attack part above max(2,1)=2 takes the high interest value, and one above
                // max(1,1)=1 takes the medium value. Neither threshold can fall below 1.
                float combatMediumInterestValue = GetExcelParameterFloat(ParamExcelType.AttackOpportunityHighInterestValue);
                combatInterest = combatMediumInterestValue;
            }
            else if (combatHelper.BestRatio.m_attack > Math.Max(lowChoiceIndicator - airUnitRatioEval, 1))// Low Defense
            {
                float combatMediumInterestValue = GetExcelParameterFloat(ParamExcelType.AttackOpportunityMediumInterestValue);
                combatInterest = combatMediumInterestValue;
            }
            else // Hight defense
            {
                // Any other ratio gets the low interest value.
                float combatLowInterestValue = GetExcelParameterFloat(ParamExcelType.AttackOpportunityLowInterestValue);
                combatInterest = combatLowInterestValue;
            }

            // The condition value is the combat band plus the distance bonus; for example, the
            // medium band plus 0.025 for a target three hexes from the objective.
            m_conditionValue = combatInterest + distanceEvaluation;
            LogIa(DebugLogType.IaDetail, "m_conditionValue : ", m_conditionValue, "(distance : ", distanceEvaluation, ")(combat : ", combatInterest, ")");
        }
    }
}
