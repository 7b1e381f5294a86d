/*
 * Chooses between attack and defense planning by adding a single condition, action and generation
 * child according to the StrategyChoice parameter.
 */
#region AIG_StrategyChoice

namespace GameRules.IA
{
    /// <summary>
    /// Generation de choix de plan de défense ou d'attaque<br/>
    /// </summary>
    public class AIG_StrategyChoice : ArtificialIntelligenceGeneration
    {
        /// <summary>Get NodeType</summary>
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationStrategyChoice;
        }


        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - ArtificialIntelligenceStrategyChoice" );
            int strategyChoice = GetParameter<int>(ParamType.StrategyChoice);

            // Only the value 1 selects attack; every other value, including 0, falls through to
            // defense.
            if (strategyChoice == 1)
            {
                AddChild<ArtificialIntelligenceConditionCustomValue, AIA_AttackObjectivePlannification, AIG_AttackObjectivePlannification>();
            }
            else
            {
				//0) init pass manager
				MasterMind.SetParameter<int>( ParamType.DefenseDivisionSplitPassNumber, 0 );

                // Defense runs with the division split pass counter reset to zero just above.
                AddChild<ArtificialIntelligenceConditionCustomValue, AIA_DefenseObjectivePlannification, AIG_DefenseObjectivePlannification>();
            }
        }
    }
}
#endregion
