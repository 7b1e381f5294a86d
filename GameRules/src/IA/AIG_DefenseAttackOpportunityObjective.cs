using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Once the stacks defending an objective are placed, builds one attack child per enemy stack
    /// next to the defenders, and carries on after each attack made.
    /// </summary>
    public class AIG_DefenseAttackOpportunityObjective : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationDefenseAttackOpportunityObjective;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_DefenseAttackOpportunityObjective");

            MapCoordinate objectiveCoord = ParentAction.ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
            List<StackLogic> targetedStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.TargetedStacks);

            // The attack action takes the stacks it commits out of the attacking pool. In defence
            // that pool is the list of stacks placed without moving, which are the ones left free
            // to strike, so they are not committed twice.
            MasterMind.SetParameter<List<StackLogic>>(ParamType.AttackingStacks, MasterMind.GetParameter<List<StackLogic>>(ParamType.DefendingAttackOpportunityStacks));

            // The attack action turns ContinueGeneration off when its best target is not worth
            // attacking, which ends the cascade.
            if (GetParameter<bool>(ParamType.ContinueGeneration))
            {
                foreach (StackLogic targetStack in targetedStacks)
                {
                    LogIa(DebugLogType.IaDetail, "enemy stack for attack opportunity found : ", targetStack.GetStackTopUnitId().ExcelId);

                    AIC_DefenseAttackOpportunityObjective attackOpportunity = AddChild<AIC_DefenseAttackOpportunityObjective, AIA_AttackStackObjective, AIG_DefenseAttackOpportunityObjective>();
                    attackOpportunity.SetParameter(ParamType.TargetStack, targetStack);
                    attackOpportunity.SetParameter(ParamType.ObjectiveCoord, objectiveCoord);
                }
            }
        }
    }
}
