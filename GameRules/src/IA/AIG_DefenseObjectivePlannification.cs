/*
 * Builds the defense-planning branch: while defending stacks exist and a pass counter stored on
 * MasterMind is not negative, it adds one choice subtree and one copy of itself as children. Each
 * run lowers that counter by one, so if every copy runs, the chain ends once the counter drops
 * below zero. A starting value of 2 therefore produces three choice subtrees.
 */
using System.Collections.Generic;


namespace GameRules.IA
{
	public class AIG_DefenseObjectivePlannification : ArtificialIntelligenceGeneration
	{
		
		public override NodeType GetNodeType()
		{
			return NodeType.ActionDefenseObjectivePlannification;
		}
				
		public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - ArtificialIntelligenceDefenseObjectivePlannification");
            List<StackLogic> defendingStacks = ParentAction.GetParameter<List<StackLogic>>(ParamType.DefendingStacks);

            int defenseDivisionSplitPassNumber = MasterMind.GetParameter<int>(ParamType.DefenseDivisionSplitPassNumber);
            if (defendingStacks.Count > 0 && defenseDivisionSplitPassNumber >= 0)
            {
                ArtificialIntelligenceConditionCustomValue condition = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_DefenseObjectivePlannificationChoice>();
                int activationPoints = MasterMind.GetParameter<int>(ParamType.ActivationPointUsed);
                // The choice condition starts with the activation points already used and with the
                // subgroup and objective entries stored as null, meaning that neither has been
                // chosen yet.
                condition.SetParameter<int>(ParamType.ActivationPointUsed, activationPoints);
                condition.SetParameter<string>(ParamType.DefendingSubgroup, null);
                condition.SetParameter<MapCoordinate>(ParamType.DefendingObjective, null);
                MasterMind.SetParameter<int>(ParamType.DefenseDivisionSplitPassNumber, defenseDivisionSplitPassNumber - 1);

                ArtificialIntelligenceConditionCustomValue condition2 = AddChild<ArtificialIntelligenceConditionCustomValue, AIA_DefenseObjectivePlannification, AIG_DefenseObjectivePlannification>();
                condition2.SetParameter<float>(ParamType.CustomConditionValue, 0.1f);

                // Raised from the default of 1 so that both children added above fall within the
                // cut in GetConditionsToExecute, not just the top-ranked one.
                SetParameter<int>(ParamType.ParallelNodeExecutionLimit, 2);
            }
        }
	}
}
