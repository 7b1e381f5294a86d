
namespace GameRules.IA
{
    /// <summary>
    /// Used by IA (and PlayerHints) to describe objectives on the map 
    /// </summary>
    public class IAObjective
    {
        /// <summary>
        /// Constructor..
        /// </summary>
        /// <param name="objectiveType"> can be Main or secondary..</param>
        /// <param name="coordinate"> coordinates of an objective.</param>
        /// <param name="interest"> the interest value assigned to this objective</param>
        public IAObjective(ObjectiveType objectiveType, MapCoordinate coordinate, float interest)
        {
            m_objectiveType = objectiveType;
            m_coordinate = coordinate;
            m_interestValue = interest;
        }

        /// <summary>
        /// Tells whether this objective is a main objective of the scenario,
        /// that is AttackObjectiveScenario or DefenseObjectiveScenario.
        /// </summary>
        /// <returns>
        /// True if the objective is a main objective.
        /// </returns>  
        public bool IsMainObjective()
        {
            // Only the two scenario-level types count as main; every other type, including
            // Invalid, is secondary.
            return m_objectiveType == ObjectiveType.AttackObjectiveScenario || m_objectiveType == ObjectiveType.DefenseObjectiveScenario;
        }

        /// <summary>
        /// Type of the objective
        /// </summary>
        public ObjectiveType m_objectiveType = ObjectiveType.Invalid;
        /// <summary>
        /// Coordinates of the objective
        /// </summary>
        public MapCoordinate m_coordinate = null;
        /// <summary>
        /// Interest value: helps the IA to prioritize objectives
        /// </summary>
        public float m_interestValue = 0;
    }
}
