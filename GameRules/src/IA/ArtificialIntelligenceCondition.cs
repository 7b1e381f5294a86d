/*
 * Base for the scoring nodes of the AI tree. Subclasses fill m_conditionValue in
 * ComputeConditionValueInternal, and ComputeConditionValue wraps that call in profiling and then
 * prints the node. Links to the child action and the parent generation are kept as node
 * parameters.
 */
namespace GameRules.IA
{
    /// <summary>
    /// This class is used to evaluate if an action or a set of action is relevant
    /// </summary>
    public abstract class ArtificialIntelligenceCondition : ArtificialIntelligenceNode
    {
        /// <summary>
        /// Stays at -1 until computed, which is below the 0.1 thresholds that generations and
        /// actions test.
        /// </summary>
        protected float m_conditionValue = -1.0f;

        public abstract void ComputeConditionValueInternal();

        public ArtificialIntelligenceAction ChildAction
        {
            get
            {
                return GetParameter<ArtificialIntelligenceAction>(ParamType.ChildActionType);
            }
        }

        public ArtificialIntelligenceGeneration ParentCreation
        {
            get
            {
                return GetParameter<ArtificialIntelligenceGeneration>(ParamType.ParentGenerationType);
            }
        }

        public override void InitializeInternal()
        {

        }
        //Non - Abstract
        public void ComputeConditionValue()
        {
            // Profiling covers only the subclass computation, not the printing.
            StartProfiling();
            ComputeConditionValueInternal();
            StopProfiling();
            PrintString();

        }

        public float GetConditionValue()
        {
            return m_conditionValue;
        }

        /// <summary>
        /// Builds, for example, "IAInfo;TypeCondition;TypeNameX;Id7;ParentId3", with ParentId left
        /// empty when there is no parent generation.
        /// </summary>
        public override string GetNodeInfo()
        {
            string result = "IAInfo;";

            string parentCreationId = "";
            if (ParentCreation != null)
                parentCreationId += ParentCreation.NodeId;

            result += "TypeCondition;" + "TypeName" + GetNodeType() +
                ";Id" + m_nodeId + ";ParentId" + parentCreationId;
            return result;
        }
    }
}
