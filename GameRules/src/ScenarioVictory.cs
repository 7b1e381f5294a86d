namespace GameRules
{
    /// <summary>
    /// A profile's best result in one scenario and camp: the key is the scenario's ExcelId followed
    /// by the faction key, such as "WB001S01B".
    /// </summary>
    public class ScenarioVictory
    {
        private string m_scenarioName;
        private int m_score;
        private ScenarioLogic.EndGameType m_victoryType;

        public string ScenarioName { get { return m_scenarioName; } }
        public int Score { get { return m_score; } }
        public ScenarioLogic.EndGameType VictoryType { get { return m_victoryType; } }

        public ScenarioVictory(string scenarioName, int score, ScenarioLogic.EndGameType victoryType)
        {
            m_scenarioName = scenarioName;
            m_score = score;
            m_victoryType = victoryType;
        }
    }
}
