namespace GameRules.IA {
  public class AIG_ReinforcementRootNode : ArtificialIntelligenceGeneration { public override NodeType GetNodeType(){return 0;} public override void ExecuteBeginnerGenerationInternal(){} }
  public class AIC_StackBombing : ArtificialIntelligenceCondition { public override NodeType GetNodeType(){return 0;} public override void ComputeConditionValueInternal(){} }
  public class AIC_DefenseObjectiveStackPositionChoice : ArtificialIntelligenceCondition { public override NodeType GetNodeType(){return 0;} public override void ComputeConditionValueInternal(){} }
  public class AIG_DefenseObjectivePositioning : ArtificialIntelligenceGeneration { public override NodeType GetNodeType(){return 0;} public override void ExecuteBeginnerGenerationInternal(){} }
  public class AIG_DefenseAttackOpportunityObjective : ArtificialIntelligenceGeneration { public override NodeType GetNodeType(){return 0;} public override void ExecuteBeginnerGenerationInternal(){} }
  public class AIA_AttackDefendTakeObjective : ArtificialIntelligenceAction { public override NodeType GetNodeType(){return 0;} public override void ExecuteActionInternal(){} }
}
