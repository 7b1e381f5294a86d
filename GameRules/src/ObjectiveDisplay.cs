/*
 * Carries what is needed to display one objective entry: its text and sub-text, index, points,
 * per-turn and per-scenario point rates, active flag, and optionally its occupation objective,
 * type and map coordinates.
 */
namespace GameRules
{
    public class ObjectiveDisplay
    {
        public string m_objText;
        public int m_objIndex;
        public string m_objSubText;
        public int m_points;
        public bool m_active;
        public int m_hexCount;
        public float m_pointByTurn;
        public float m_pointsByScenario;
        public ScenarioLogic.ObjectifType m_type;
        public ScenarioLogic.OccupationObjectif m_objective;
        public MapCoordinate m_coords;

        /// <summary>
        /// The last three arguments are optional and default to null, Invalid and null, so
        /// text-only entries need no objective, type or coordinates.
        /// </summary>
        public ObjectiveDisplay(string objText, int objIndex, string objSubText, int points, float pointByTurn, float pointsByScenario, bool active,
            ScenarioLogic.OccupationObjectif objective = null, ScenarioLogic.ObjectifType type = ScenarioLogic.ObjectifType.Invalid, MapCoordinate coords = null)
        {
            m_objText = objText;
            m_objIndex = objIndex;
            m_objSubText = objSubText;
            m_points = points;
            m_pointByTurn = pointByTurn;
            m_pointsByScenario = pointsByScenario;
            m_active = active;
            m_objective = objective;
            // The hex count is not a constructor argument and always starts at 1.
            m_hexCount = 1;
            m_type = type;
            m_coords = coords;
        }
    }
}
