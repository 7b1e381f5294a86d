/*
 * Scores with the CustomConditionValue parameter when one is set and with 1.0 otherwise, so a
 * generation can be attached without a real evaluation.
 */
namespace GameRules.IA
{
    class ArtificialIntelligenceConditionCustomValue : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionCustomValue;
        }

        public override void ComputeConditionValueInternal()
        {
            LogIa(DebugLogType.IaTitleCondition, "Condition - ArtificialIntelligenceConditionAlwaysTrue");

            if (NodeParameters.ContainsKey(ParamType.CustomConditionValue))
            {
                m_conditionValue = GetParameter<float>(ParamType.CustomConditionValue);
            }
            else
            {
                // 1.0 clears the 0.1 thresholds, so the attached branch always proceeds.
                m_conditionValue = 1.0f;
            }

            LogIa(DebugLogType.IaDetail, "Test Condition with m_conditionValue : ", m_conditionValue);
        }
    }
}
