/*
 * Root node of the AI generation tree; it logs its title and registers one child from a
 * custom-value condition, AIA_StrategyChoice and AIG_StrategyChoice.
 */
namespace GameRules.IA
{
    public class AIG_RootNode : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationRoot;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {

            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_RootNode");

            //New conditions and generations added
            AddChild<ArtificialIntelligenceConditionCustomValue, AIA_StrategyChoice, AIG_StrategyChoice>();
        }

    }
}
