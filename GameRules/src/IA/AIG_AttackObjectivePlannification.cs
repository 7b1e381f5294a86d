/*
 * Starts attack objective planning by adding a custom-value condition child that wraps an empty
 * action and an attack-choice generation. The condition is seeded with the MasterMind's count of
 * activation points used, and with no attacking subgroup or objective chosen yet.
 */
namespace GameRules.IA
{
    public class AIG_AttackObjectivePlannification : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationAttackObjectivePlannification;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Generation - ArtificialIntelligenceAttackObjectivePlannification");

            ArtificialIntelligenceConditionCustomValue startAttackObjectivePlannification = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_AttackObjectivePlannificationChoice>();
            int activationPointUsed = MasterMind.GetParameter<int>(ParamType.ActivationPointUsed);
            startAttackObjectivePlannification.SetParameter<int>(ParamType.ActivationPointUsed, activationPointUsed);
            // Both selections start as null, so the choice subtree begins with no subgroup and no
            // objective picked.
            startAttackObjectivePlannification.SetParameter<string>(ParamType.AttackingSubgroup, null);
            startAttackObjectivePlannification.SetParameter<MapCoordinate>(ParamType.AttackingObjective, null);
        }
    }
}
