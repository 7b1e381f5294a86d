/*
 * Starts attack planning for one objective: when its own ContinueGeneration is set, it adds a
 * condition, empty action and AIG_AttackObjective chain, puts this node's ObjectiveCoord on the
 * new condition and sets ContinueGeneration true on the new generation. AIG_AttackObjective reads
 * the coordinate back from that parent condition. When ContinueGeneration is false, nothing is
 * added.
 */
namespace GameRules.IA
{
    // initialiser pour chaque objectif l'attaque des objectif correspondant
    public class AIG_AttackObjectiveSetup : ArtificialIntelligenceGeneration
    {

        public override NodeType GetNodeType()
        {
            return NodeType.GenerationAttackObjectiveSetup;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaTitleAction, "Generation - ArtificialIntelligenceActionAttackObjectiveSetup");

            bool continueGeneration = GetParameter<bool>(ParamType.ContinueGeneration);

            if (continueGeneration)
            {
                MapCoordinate objectiveCoord = GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);

                var ObjectiveResult = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_AttackObjective>();
                ObjectiveResult.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, objectiveCoord);

                ObjectiveResult.ChildAction.ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, true);
            }
        }
    }
}
