/*
 * Chooses the next step of the defense planning tree. While activation points remain and defender
 * subgroups exist, each subgroup is trimmed to fit those points and gets one planning child per
 * defense objective. Otherwise one positioning child is added per objective entry, carrying its
 * coordinate, its defending stacks and a facing direction. Subgroups, stacks per objective and
 * objectives are read from MasterMind; the points already used come from the parent condition.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    // Creates either:
    //   a defender plan for each objective, or
    //   a positioning-plan per objective, after subgroups are assigned.
    public class AIG_DefenseObjectivePlannificationChoice : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationDefenseObjectivePlannificationChoice;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaTitleGeneration, "Generation - AIG_DefenseObjectivePlannificationChoice");

            int activationPointUsed = ParentAction.ParentCondition.GetParameter<int>(ParamType.ActivationPointUsed);
            var newSubGroupForDefenders = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.DefendingStacksBySubGroup);
            var defendingStacksPerObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.DefendingStacksByObjective);
            var defenseObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.DefenseObjectives);
            // Twice the scenario's activation points minus those already used; for example 5
            // points with 7 used leaves 3. Zero or less skips subgroup planning.
            int activationPointLeft = ScenarioLogicAi.ActivationPoints * 2 - activationPointUsed;
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "ActivationPointLeft ", activationPointLeft);
            bool subGroupCreated = false;

            if (activationPointLeft > 0 && newSubGroupForDefenders.Count > 0)
            {
                foreach(var placementGroup in newSubGroupForDefenders)
                {
                    var subGroupList = new List<StackLogic>();
                    // The budget restarts at the full points left for each subgroup, so subgroups
                    // are trimmed independently instead of sharing one budget.
                    int activationPointLimit = activationPointLeft;
                    foreach(var stack in placementGroup.Value)
                    {
                        // Greedy fit in list order: a stack is kept when its unit count does not
                        // exceed what is left. With 3 left and stacks of 2, 2 and 1 units, the
                        // first and last are kept and the budget ends at 0.
                        if (!(stack.Units.Count > activationPointLimit))
                        {
                            subGroupList.Add(stack);
                            activationPointLimit -= stack.Units.Count;
                        }
                    }
                    // The subgroup list taken from MasterMind is replaced in place, so later
                    // readers of that parameter see the trimmed content.
                    placementGroup.Value.Clear();
                    placementGroup.Value.AddRange(subGroupList);
                    if (placementGroup.Value.Count > 0)
                    {
                        foreach (var obj in defenseObjectives)
                        {
                            // Each child gets activationPointUsed unchanged, together with the
                            // subgroup key and one objective coordinate.
                            var defensePlanning = this.AddChild<AIC_DefenseObjectivePlannificationChoice, AIA_DefenseObjectivePlannificationChoice, AIG_DefenseObjectivePlannificationChoice>();
                            defensePlanning.SetParameter<int>(ParamType.ActivationPointUsed, activationPointUsed);
                            defensePlanning.SetParameter<string>(ParamType.DefendingSubgroup, placementGroup.Key);
                            defensePlanning.SetParameter<MapCoordinate>(ParamType.DefendingObjective, obj.m_coordinate);
                        }

                        subGroupCreated = true;
                    }
                 }
            }

            // Reached when no points remain, when no subgroups exist, or when every subgroup was
            // trimmed to empty.
            if(!subGroupCreated)
            {
                
                // Sets the parallel execution limit to the number of objective entries, one
                // positioning child each.
                this.SetParameter<int>(ParamType.ParallelNodeExecutionLimit, defendingStacksPerObjective.Count);
                foreach(var defendDirection in defendingStacksPerObjective)
                {
                    var objectiveDefensePositioningCondition = this.AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_DefenseObjectivePositioning>();
                    objectiveDefensePositioningCondition.ChildAction.ChildGeneration.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, defendDirection.Key);
                    objectiveDefensePositioningCondition.ChildAction.ChildGeneration.SetParameter<List<StackLogic>>(ParamType.DefendingStacks, defendDirection.Value);

                    MapOrientation direction = MapOrientation.N;
                    // A forced direction from the Excel parameters takes precedence; otherwise the
                    // facing is computed from all enemy stacks and the objective coordinate.
                    if (this.ContainsExcelParameter(ParamExcelType.ForcedDefenseDirection))
                    {
                        direction = this.GetExcelParameterMapOrientation(ParamExcelType.ForcedDefenseDirection);
                    }
                    else
                    {
                        direction = IAUtility.GetDefenseOrientation(ScenarioLogicAi.GetStacks(StackGetterFlags.Enemy), defendDirection.Key);
                    }
                    objectiveDefensePositioningCondition.ChildAction.ChildGeneration.SetParameter<MapOrientation>(ParamType.DefenseDirection, direction);
                }
            }
        }
    }
}
