using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Root of reinforcement planning, run before the decision tree: it submits the reinforcements
    /// that the scenario logic chooses for the AI faction and adds no children.
    /// </summary>
    public class AIG_ReinforcementRootNode : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationReinforcementRoot;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_ReinforcementRootNode");

            List<ReinforcementAction> reinforcementActions = ScenarioLogicAi.GetIAReinforcementAction(MasterMind.IaFaction);

            LogIa(DebugLogType.IaDetail, "Reinforcement actions : ", reinforcementActions.Count);

            foreach (ReinforcementAction reinforcementAction in reinforcementActions)
            {
                // Each reinforced unit costs one activation point and the action fails as a whole
                // when they run out, so an action that no longer fits is skipped; a smaller one
                // further down may still fit.
                if (reinforcementAction.ActorsList.Count > ScenarioLogicAi.ActivationPoints)
                {
                    LogIa(DebugLogType.IaDetail, "Not enough activation points left : ", ScenarioLogicAi.ActivationPoints);
                    continue;
                }

                // Reinforcements are not ranked against each other, so each gets the same
                // positive interest; AddWBAction runs it on the copy, which spends the points.
                MasterMind.AddWBAction(reinforcementAction, 1.0f, m_nodeId, GetNodeType());
            }
        }
    }
}
