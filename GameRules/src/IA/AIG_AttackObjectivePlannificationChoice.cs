/*
 * Builds the children of the attack planning step from shared attack data held by the master mind.
 * While activation points remain, each attack subgroup's stack list is trimmed in place to the
 * stacks whose units fit in the points left. For every subgroup that keeps at least one stack, one
 * planning choice child is added per attack objective, and engagement becomes mandatory. Only when
 * no subgroup qualifies does it fall back to one objective setup child per objective, with all of
 * them allowed to run in parallel.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    public class AIG_AttackObjectivePlannificationChoice : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationAttackObjectivePlannificationChoice;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            ArtificialIntelligenceNode.DebugLogType debugLogType = ArtificialIntelligenceNode.DebugLogType.IaTitleAction;
            LogIa(debugLogType, "Generation - " + GetType().Name);

            // Points already used come from the condition that owns this generation's parent
            // action, so apLeft is what remains after that plan.
            int activationPointUsed = ParentAction.ParentCondition.GetParameter<int>(ParamType.ActivationPointUsed);
            Dictionary<string, List<StackLogic>> attackingStacksBySubGroup = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.AttackingStacksBySubGroup);
            Dictionary<MapCoordinate, List<StackLogic>> attackingStacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.AttackingStacksByObjective);
            List<IAObjective> attackObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.AttackObjectives);

            // check if engagement is mandatory
            int apLeft = ScenarioLogicAi.ActivationPoints - activationPointUsed;
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "ActivationPointLeft ", apLeft);
            bool isEngagementMandatory = false;

            // subgroup attack
            if (apLeft > 0 && attackingStacksBySubGroup.Count > 0)
            {
                // The lists in this dictionary are shared through the master mind, so the trimming
                // below changes them for every later reader.
                foreach (KeyValuePair<string, List<StackLogic>> kvpStacksBySubGroup in attackingStacksBySubGroup)
                {
                    List<StackLogic> stacksWithReducedSubGroup = new List<StackLogic>();
                    // The budget resets for each subgroup and counts units, not stacks.
                    int maxStacks = apLeft;
                    foreach (StackLogic stackInSubGroup in kvpStacksBySubGroup.Value)
                    {
                        // Greedy in list order, skipping stacks that do not fit. Example: with 3
                        // points left and stacks of 2, 2 and 1 units, the first is kept (1 left),
                        // the second is skipped, and the third is kept (0 left).
                        if (stackInSubGroup.Units.Count <= maxStacks)
                        {
                            stacksWithReducedSubGroup.Add(stackInSubGroup);
                            maxStacks -= stackInSubGroup.Units.Count;
                        }
                    }
                    // Clearing and refilling, instead of assigning a new list, keeps the same list
                    // object that the dictionary and other holders reference.
                    kvpStacksBySubGroup.Value.Clear();
                    kvpStacksBySubGroup.Value.AddRange(stacksWithReducedSubGroup);

                    if (kvpStacksBySubGroup.Value.Count > 0)
                    {
                        foreach (IAObjective objective in attackObjectives)
                        {
                            // One child per subgroup and objective pair, so 2 subgroups and 3
                            // objectives give 6 children, each carrying the points used, the
                            // subgroup key and the objective coordinate.
                            AIC_AttackObjectivePlannificationChoice attackObjectivePlannificationChoice = AddChild<AIC_AttackObjectivePlannificationChoice, AIA_AttackObjectivePlannificationChoice, AIG_AttackObjectivePlannificationChoice>();
                            attackObjectivePlannificationChoice.SetParameter<int>(ParamType.ActivationPointUsed, activationPointUsed);
                            attackObjectivePlannificationChoice.SetParameter<string>(ParamType.AttackingSubgroup, kvpStacksBySubGroup.Key);
                            attackObjectivePlannificationChoice.SetParameter<MapCoordinate>(ParamType.AttackingObjective, objective.m_coordinate);
                        }

                        // Set once any subgroup keeps a stack; this suppresses the per objective
                        // setup children below.
                        isEngagementMandatory = true;
                    }
                }
            }

            // objective attack
            if (!isEngagementMandatory)
            {
                // The parallel execution limit equals the number of objectives, so every setup
                // child added below can run.
                SetParameter<int>(ParamType.ParallelNodeExecutionLimit, attackingStacksByObjective.Count);

                foreach (KeyValuePair<MapCoordinate, List<StackLogic>> kvpStacksByObjective in attackingStacksByObjective)
                {
                    // Each setup child's action receives the objective coordinate and the stacks
                    // already assigned to that objective.
                    ArtificialIntelligenceConditionCustomValue attackObjectiveSetup = AddChild<ArtificialIntelligenceConditionCustomValue, AIA_AttackObjectiveSetup, AIG_AttackObjectiveSetup>();
                    attackObjectiveSetup.ChildAction.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, kvpStacksByObjective.Key);
                    attackObjectiveSetup.ChildAction.SetParameter<List<StackLogic>>(ParamType.AttackingStacks, kvpStacksByObjective.Value);
                }
            }
        }
    }
}
