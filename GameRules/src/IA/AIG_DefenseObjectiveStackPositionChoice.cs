/*
 * Expands the objective-defense search by one level. For each defending stack it adds a
 * position-choice child for every valid hex on the five defense sides. When enabled in the
 * spreadsheet parameters, it also adds supply-cut children against isolated, poorly supplied enemy
 * stacks next to the defenders. Those children reuse this generation class, so the tree recurses
 * while the parent condition keeps scoring above 0.1. When that stops, or no defending stacks
 * remain, it records the enemy stacks adjacent to the defenders as TargetedStacks and hands over
 * to the attack-opportunity generation through a custom-value condition.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    public class AIG_DefenseObjectiveStackPositionChoice : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationDefenseObjectiveStackPositionChoice;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_DefenseObjectiveStackPositionChoice");

            // Read from the condition two levels up, the one that created this generation's parent
            // action.
            MapOrientation directionDefense = ParentAction.ParentCondition.GetParameter<MapOrientation>(ParamType.DefenseDirection);
            MapCoordinate coordObjective = ParentAction.ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);

            List<StackLogic> stackList = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingStacks);
            IADefenseObjectiveSide defenseCoordsCenter = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsCenter);
            IADefenseObjectiveSide defenseCoordsLeftWing = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsLeftWing);
            IADefenseObjectiveSide defenseCoordsRightWing = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsRightWing);
            IADefenseObjectiveSide defenseCoordsFront = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsFront);
            IADefenseObjectiveSide defenseCoordsRear = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsRear);
            IADefenseObjectiveSide defenseCoordsNone = MasterMind.GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsNone);

            List<StackLogic> alreadyComputedStackList = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingAttackOpportunityStacks);
            List<StackLogic> supplyCutTriedStack = MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingSupplyCutStacksTryMoved);

            // Needs both a non-empty defending list and a parent score above 0.1; otherwise the
            // attack-opportunity branch below runs.
            if (stackList.Count > 0 && ParentCondition.GetConditionValue() > 0.1f)
            {
                // The shared cache is cleared before any of the new position children evaluate.
                IADefenseObjectiveSide.ResetPossibleMovementCache();

                // The None side is left out here and serves only as the side given to supply-cut
                // children.
                List<IADefenseObjectiveSide> defenseCoordsList = new List<IADefenseObjectiveSide>{ defenseCoordsCenter, defenseCoordsLeftWing, defenseCoordsRightWing, defenseCoordsFront, defenseCoordsRear };
                
                // Children equal stacks times valid side hexes; for example, 2 stacks and five
                // sides of 3 valid hexes each give 30 children.
                foreach (StackLogic stack in stackList)
                {
                    StackLogic currentStack = stack;
                    // Each side
                    foreach (IADefenseObjectiveSide defenseCoords in defenseCoordsList)
                    { 
                        // Each coordinate of this side 
                        foreach (MapCoordinate coord in defenseCoords.SideCoordinates)
                        {
                            HexagonLogic hex = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(coord);
                            // Hexes missing from the map or with terrain type none get no child.
                            if (hex != null && hex.m_terrainType != TerrainTypes.none)
                            {
                                AIC_DefenseObjectiveStackPositionChoice defenseStackPositionChoice = AddChild<AIC_DefenseObjectiveStackPositionChoice, AIA_DefenseObjectiveStackPositionChoice, AIG_DefenseObjectiveStackPositionChoice>();
                                defenseStackPositionChoice.SetParameter(ParamType.DefendingStack, currentStack);
                                defenseStackPositionChoice.SetParameter(ParamType.DefenseCoord, coord);
                                defenseStackPositionChoice.SetParameter(ParamType.DefenseCoordsSide, defenseCoords);
                                defenseStackPositionChoice.SetParameter(ParamType.DefenseDirection, directionDefense);
                                defenseStackPositionChoice.SetParameter(ParamType.ObjectiveCoord, coordObjective);
                            }
                        }
                    }
                }

                // Supply cut !!
                bool supplyCutActive = GetExcelParameterFloat(ParamExcelType.SupplyCutActive) != 0.0f;
                if (supplyCutActive)
                {
                    List<StackLogic> alreadyComputedTargetStackList = ComputeDefenseTargetStacks(stackList, alreadyComputedStackList);
                    int isolationRadius = GetExcelParameterInt(ParamExcelType.SupplyCutIsolationRadius);
                    int isolationStackThreshold =  GetExcelParameterInt(ParamExcelType.SupplyCutIsolationCloseStackThreesholdNumber);
                    int supplyCutLevel = GetExcelParameterInt(ParamExcelType.SupplyCutSupplyLevelToCut);
                    

                    foreach (StackLogic stack in alreadyComputedTargetStackList)
                    {
                        // Counts stacks of the enemy stack's own faction around it, and fewer than
                        // the threshold means isolated. With a radius of 2 and a threshold of 2, a
                        // single same-faction stack within two rings leaves the target isolated.
                        int friendlyStackInRadius = GetFriendStackNumberInRadius(stack, isolationRadius);
                        if (friendlyStackInRadius < isolationStackThreshold)
                        {
                            // Need Supply test
                            bool foundSupplyToCut = false;
                            foreach (var unit in stack.Units)
                            {
                                // Supply level is compared as an int, and one unit at or below the
                                // configured level is enough.
                                if ((int)unit.SupplyLevel <= supplyCutLevel)
                                {
                                    foundSupplyToCut = true;
                                    break;
                                }
                            }
                            if (foundSupplyToCut)
                            {
                                // One supply-cut child per defending stack not yet in the tried
                                // list, so the number of children is qualifying targets times
                                // untried stacks.
                                foreach (StackLogic stackForSupplyCut in stackList)
                                {
                                    StackLogic stackToTryIfSupplyCut = stackForSupplyCut as StackLogic;
                                    if (supplyCutTriedStack.Contains(stackToTryIfSupplyCut))
                                        continue;


                                    LogIa(DebugLogType.IaDetail, "AIC_DefenseSupplyCut Creation: " + stack.GetStackTopUnitId().ExcelId + " stack : " + stackToTryIfSupplyCut.GetStackTopUnitId().ExcelId);
                                    AIC_DefenseSupplyCut supplyCut = AddChild<AIC_DefenseSupplyCut, AIA_DefenseObjectiveStackPositionChoice, AIG_DefenseObjectiveStackPositionChoice>();
                                    supplyCut.SetParameter(ParamType.DefendingStack, stackToTryIfSupplyCut);
                                    supplyCut.SetParameter(ParamType.TargetStack, stack);
                                    supplyCut.SetParameter(ParamType.DefenseCoordsSide, defenseCoordsNone);
                                    supplyCut.SetParameter(ParamType.DefenseDirection, directionDefense);
                                    supplyCut.SetParameter(ParamType.ObjectiveCoord, coordObjective);
                                }
                            }
                        }
                    }
                }
            }
            else // Compute attack opportunity here
            {
                List<StackLogic> alreadyComputedTargetStackList = ComputeDefenseTargetStacks(stackList, alreadyComputedStackList);

                // Stored in MasterMind so the attack-opportunity nodes read the same target list.
                MasterMind.SetParameter(ParamType.TargetedStacks, alreadyComputedTargetStackList);

                // The custom-value condition scores 1.0 unless given a value. The empty action
                // only carries the attack-opportunity generation, which starts with
                // ContinueGeneration set to true.
                ArtificialIntelligenceConditionCustomValue customCondition = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_DefenseAttackOpportunityObjective>();
                customCondition.SetParameter(ParamType.ObjectiveCoord, coordObjective);
                customCondition.ChildAction.ChildGeneration.SetParameter(ParamType.ContinueGeneration, true);
            }
        }

        /// <summary>
        /// Gathers into one list, through IAUtility.AddNeighborEnemy, the enemies next to the
        /// defending stacks and next to the stacks already taken for attack opportunities. Stacks
        /// with no occupied hexagon are skipped.
        /// </summary>
        private List<StackLogic> ComputeDefenseTargetStacks(List<StackLogic> friendlyStacks, List<StackLogic> defendingAttackOpportunityStacks)
        {
            List<StackLogic> defenseTargetStacks = new List<StackLogic>();

            foreach (var friendlyStack in friendlyStacks)
            {
                StackLogic friendlyStackLogic = friendlyStack as StackLogic;
                if (friendlyStackLogic != null && friendlyStackLogic.CurrentOccupiedHexagon != null)
                {
                    IAUtility.AddNeighborEnemy(friendlyStackLogic.CurrentOccupiedHexagon, defenseTargetStacks, ScenarioLogicAi);
                }
            }

            // To keep consistancy during generation we need to compute neighbor of attackOpportunity already computed, but dont put them to defend them
            foreach (var attackOpportunityStack in defendingAttackOpportunityStacks)
            {
                StackLogic attackOpportunityStackLogic = attackOpportunityStack as StackLogic;
                if (attackOpportunityStackLogic != null && attackOpportunityStackLogic.CurrentOccupiedHexagon != null)
                {
                    IAUtility.AddNeighborEnemy(attackOpportunityStackLogic.CurrentOccupiedHexagon, defenseTargetStacks, ScenarioLogicAi);
                }
            }

            return defenseTargetStacks;
        }

        /// <summary>
        /// Counts stacks of the same faction as the given stack on rings 1 through radius. The
        /// centre hex is not counted, hexes missing from the map are skipped, and a radius of 0 or
        /// less gives 0.
        /// </summary>
        private int GetFriendStackNumberInRadius(StackLogic stack, int radius)
        {
            MapCoordinate stackCoord = stack.GetCoordinates();
            int stackCloseToDefenseObjectiveCount = 0;
            ScenarioConstants.Faction stackFaction = stack.GetStackFaction();

            for (int circleLevel = 1; circleLevel <= radius; circleLevel++)
            {
                List<MapCoordinate> coorinateCloseToDefenseObjective = stackCoord.GetRingCoordinates(circleLevel);

                foreach (var coordinate in coorinateCloseToDefenseObjective)
                {
                    HexagonLogic neighborTarget = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(coordinate);
                    if (neighborTarget != null)
                    {
                        StackLogic neighborTargetStack = neighborTarget.StackLogic as StackLogic;
                        if (neighborTargetStack != null)
                        {
                            if (neighborTargetStack.GetStackFaction() == stackFaction)
                            {
                                stackCloseToDefenseObjectiveCount++;
                            }
                        }
                    }
                }
            }

            return stackCloseToDefenseObjectiveCount;
        }
    }
}
