/*
 * Plans the AI's defense. It loads the configured defense objectives and filters them against the
 * scenario, applying optional per-objective ignore-until-turn tables. The result is published on
 * the MasterMind under both the defense and the attack objective keys. It then collects friendly
 * available stacks, skipping configured units, and removes the stacks that have already moved.
 * When any stacks remain and the split pass number is non-negative, it also publishes them grouped
 * by subgroup, along with an empty objective-to-stacks map.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    public class AIA_DefenseObjectivePlannification : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionDefenseObjectivePlannification;
        }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - ArtificialIntelligenceDefenseObjectivePlannification");
            
            List<IAObjective> objectives = MasterMind.GetExcelObjectives(ParamExcelType.DefenseObjectives, GetNodeType());

            // Stays null when the parameter is absent, so GetScenarioObjectives receives null
            // rather than an empty table; the same holds for the always-ignore table below.
            Dictionary<MapCoordinate, int> objectivesToIgnoreUntilTurn = null;
            if (ContainsExcelParameter(ParamExcelType.PlannificationObjectiveIgnoreUntilTurn))
            {
                objectivesToIgnoreUntilTurn = GetExcelParameterIgnoreObjectives(ParamExcelType.PlannificationObjectiveIgnoreUntilTurn);
            }

            Dictionary<MapCoordinate, int> alwaysIgnoreObjectivesUntilTurn = null;
            if (ContainsExcelParameter(ParamExcelType.PlannificationObjectiveAlwaysIgnoreUntilTurn))
            {
                alwaysIgnoreObjectivesUntilTurn = GetExcelParameterIgnoreObjectives(ParamExcelType.PlannificationObjectiveAlwaysIgnoreUntilTurn);
            }

            List<IAObjective> scenarioDefenseObjectives = IAObjectiveHelper.GetScenarioObjectives(ScenarioLogicAi, objectives, ObjectiveType.DefenseObjectiveScenario, objectivesToIgnoreUntilTurn, alwaysIgnoreObjectivesUntilTurn);
            MasterMind.SetParameter<List<IAObjective>>(ParamType.DefenseObjectives, scenarioDefenseObjectives);
            // The same list instance is stored under both keys, so the attack objectives are
            // exactly the filtered defense objectives.
            MasterMind.SetParameter<List<IAObjective>>(ParamType.AttackObjectives, scenarioDefenseObjectives);
            List<IAObjective> defenseObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.DefenseObjectives);

            Dictionary<string, int> unitsToIgnoreUntilTurn = GetExcelParameterIgnoreUnits(ParamExcelType.PlannificationUnitIgnoreUntilTurn);
            // Only stacks that are both friendly and available are returned, excluding the units
            // named in the ignore table.
            List<StackLogic> stacks = MasterMind.GetStacks(StackGetterFlags.Friendly | StackGetterFlags.Available, unitsToIgnoreUntilTurn);
            
            SetParameter<List<StackLogic>>(ParamType.DefendingStacks, stacks);
            // The stacks are stored as a node parameter and read back, so the list used from here
            // on is the one held under DefendingStacks.
            stacks = GetParameter<List<StackLogic>>(ParamType.DefendingStacks);

            // Works on the list read back from DefendingStacks, so any stacks that already moved
            // this turn drop out of the rest of the method.
            IAUtility.RemoveAlreadyMovedStacks(stacks);

            int splitPassNumber = MasterMind.GetParameter<int>(ParamType.DefenseDivisionSplitPassNumber);

            if (stacks.Count > 0)
            {
                // A negative split pass number skips the grouping, and the subgroup and objective
                // maps are then not published by this action.
                if (splitPassNumber >= 0)
                {
                    Dictionary<string, List<StackLogic>> stacksBySubgroup = StackLogic.GetStacksBySubgroup(stacks);
                    MasterMind.SetParameter<Dictionary<string, List<StackLogic>>>(ParamType.DefendingStacksBySubGroup, stacksBySubgroup);
                    // The objective-to-stacks map is published empty here; no stack is assigned to
                    // an objective in this method.
                    Dictionary<MapCoordinate, List<StackLogic>> stacksByObjectives = new Dictionary<MapCoordinate, List<StackLogic>>();
                    MasterMind.SetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.DefendingStacksByObjective, stacksByObjectives);
                }
            }
        }
    }
}
