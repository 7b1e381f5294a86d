/*
 * Roots the bombing subtree by adding a condition child that wraps an empty action and a
 * stack-bombing generation. That generation is then flagged to continue generating.
 */
namespace GameRules.IA
{
    public class AIG_BombingRootNode : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationBombingRoot;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_BombingRootNode");

            ArtificialIntelligenceConditionCustomValue bombingRoot = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_StackBombing>();
            bombingRoot.ChildAction.ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, true);
        }
    }
}
