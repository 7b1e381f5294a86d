/*
 * Builds bombing branches of the AI tree. It collects the stack on each hex that GetBombableHexs
 * returns. If activation points remain, at least one stack was found and ContinueGeneration is
 * true, it adds one child per stack and stores that stack as the child condition's TargetStack,
 * which AIA_StackBombing reads when it runs.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    public class AIG_StackBombing : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationStackBombing;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaDetail, "Generation - AIG_StackBombing");

            List<StackLogic> candidates = new List<StackLogic>();

            List<HexagonLogic> bombableHexs = ScenarioLogicAi.GetBombableHexs();

            foreach (HexagonLogic hex in bombableHexs)
            {
                // Null entries and hexes without a stack are skipped, so candidates only ever
                // holds real stacks.
                if (hex != null && hex.StackLogic != null)
                {
                    StackLogic stack = hex.StackLogic;

                    LogIa(DebugLogType.IaDetail,
                            "Found enemy : " + stack.GetAllStackTopUnit().ExcelId + " with visiblity : " +
                            stack.Visibility);

                    candidates.Add(stack);
                }
            }

            LogIa(DebugLogType.IaDetail, "Activation points left : ", ScenarioLogicAi.ActivationPoints);

            // ContinueGeneration is the flag that the bombing action sets on its child generation.
            // When it is false, the chain ends here even if targets remain.
            if (ScenarioLogicAi.ActivationPoints > 0 && candidates.Count > 0 &&
                GetParameter<bool>(ParamType.ContinueGeneration))
            {
                foreach (StackLogic stack in candidates)
                {
                    AIC_StackBombing childCondition = AddChild<AIC_StackBombing, AIA_StackBombing, AIG_StackBombing>();

                    childCondition.SetParameter(ParamType.TargetStack, stack);
                }
            }
        }
    }
}
