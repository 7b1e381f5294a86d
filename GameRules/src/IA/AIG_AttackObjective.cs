/*
 * Builds the children of an attack-objective planning node from parameters shared on MasterMind.
 * When ContinueGeneration is set, each objective with a positive interest ratio gets one
 * take-objective child per attacking stack and per still-usable stack, and each targeted enemy
 * stack gets an attack child aimed at the objective coordinate read from the parent condition. If
 * none of that produced a child, it falls back to movement: it stores the movable stacks on
 * MasterMind and adds a move generation node for the same objective.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    // force attaquer l'objectif
    public class AIG_AttackObjective : ArtificialIntelligenceGeneration
    {

        public override NodeType GetNodeType()
        {
            return NodeType.GenerationAttackObjective;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {

            int me = 2;
            LogIa((ArtificialIntelligenceNode.DebugLogType)me, "Generation - AIG_AttackObjective");

            List<StackLogic> destroyableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.TargetedStacks);
            List<StackLogic> friendlyStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.AttackingStacks);
            List<StackLogic> unusedStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.StillUsableStacks);
            // Read from the parent condition, not from this node; AIG_AttackObjectiveSetup is one
            // node that sets ObjectiveCoord on the condition it creates above an
            // AIG_AttackObjective.
            MapCoordinate objectiveCoord = ParentAction.ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);

            Dictionary<MapCoordinate, float> objectiveInterestRations = MasterMind.GetParameter<Dictionary<MapCoordinate, float>>(ParamType.AttackDefendTakeObjectiveInterestRatio);
            bool continueGeneration = GetParameter<bool>(ParamType.ContinueGeneration);
            bool hasCreatedChild = false;

            if (continueGeneration)
            {
                // Example: ratios A = 0.5 and B = 0 with three attacking stacks and one
                // still-usable stack give four children, all for A; a stack present in both lists
                // gets two.
                foreach (KeyValuePair<MapCoordinate, float> objectivesRatio in objectiveInterestRations)
                {
                    // Any positive ratio marks a child as created even when both stack lists are
                    // empty, which also suppresses the move fallback below.
                    if (objectivesRatio.Value > 0f)
                    {
                        foreach (StackLogic friendlyStack in friendlyStacks)
                        {

                            AIC_AttackTakeDefendObjective AICAttackDefendTakeObjective = AddChild<AIC_AttackTakeDefendObjective, AIA_AttackDefendTakeObjective, AIG_AttackObjective>();
                            AICAttackDefendTakeObjective.SetParameter(ParamType.DefendingStack, friendlyStack);
                            AICAttackDefendTakeObjective.SetParameter(ParamType.ObjectiveCoord, objectivesRatio.Key);
                        }

                        foreach (StackLogic unusedStack in unusedStacks)
                        {

                            AIC_AttackTakeDefendObjective AICAttackDefendTakeObjective = AddChild<AIC_AttackTakeDefendObjective, AIA_AttackDefendTakeObjective, AIG_AttackObjective>();
                            AICAttackDefendTakeObjective.SetParameter(ParamType.DefendingStack, unusedStack);
                            AICAttackDefendTakeObjective.SetParameter(ParamType.ObjectiveCoord, objectivesRatio.Key);
                        }
                        hasCreatedChild = true;
                    }
                }
                // Targets are all aimed at the single objectiveCoord, regardless of the ratios
                // above, whenever the targeted list is not empty.
                if (destroyableStacks.Count != 0)
                {
                    foreach (StackLogic destroyableStack in destroyableStacks)
                    {
                        int logType = 4;
                        LogIa((ArtificialIntelligenceNode.DebugLogType)logType, "enemy stack to destroy for objective found : ", destroyableStack.GetStackTopUnitId().ExcelId);

                        AIC_AttackStackObjective ObjectiveAction = AddChild<AIC_AttackStackObjective, AIA_AttackStackObjective, AIG_AttackObjective>();
                        ObjectiveAction.SetParameter(ParamType.TargetStack, destroyableStack);
                        ObjectiveAction.SetParameter(ParamType.ObjectiveCoord, objectiveCoord);
                    }

                    hasCreatedChild = true;
                }
            }
                
            // Fallback, reached when generation was not continued or when no objective and no
            // target produced a child.
            if (hasCreatedChild == false)
            {
                // The candidates are MasterMind stacks matching all three flags, filtered with the
                // ignore-until table, then passed through ListHelper.Intersect with the attacking
                // stacks and stored as MovableStacks on MasterMind, the same store this node reads
                // its inputs from.
                Dictionary<string, int> ignoreUnitsUntil = GetExcelParameterIgnoreUnits(ParamExcelType.PlannificationUnitIgnoreUntilTurn);
                List<StackLogic> unusedUnits = MasterMind.GetStacks(StackGetterFlags.Friendly | StackGetterFlags.Available | StackGetterFlags.CanMove, ignoreUnitsUntil);
                List<StackLogic> movableUnusedStacks = ListHelper.Intersect(unusedUnits, friendlyStacks);
                MasterMind.SetParameter<List<StackLogic>>(ParamType.MovableStacks, movableUnusedStacks);

                // The move node gets the same objective coordinate on its condition and
                // ContinueGeneration true on its generation, the same handoff
                // AIG_AttackObjectiveSetup uses to start this node.
                var moveResult = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_AttackObjectiveMove>();
                moveResult.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, objectiveCoord);

                moveResult.ChildAction.ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, true);
            }
        }
    }
}
