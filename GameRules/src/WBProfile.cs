using System.Collections.Generic;
using GameRules.Entity;

namespace GameRules
{
    /// <summary>
    /// A player's profile: account, progress (best results, tutorials seen, experience, grade),
    /// preferences and achievement meters. WBCustomTypes writes it whole for saving and its account
    /// part alone for the network.
    /// </summary>
    public class WBProfile
    {
        /// <summary>
        /// Written as one byte.
        /// </summary>
        public enum WBProfileType : byte
        {
            Local = 0,
            Network = 1,
            ConnectedMulti = 2
        }

        /// <summary>
        /// Written as an int; the numbers must stay fixed for saved profiles.
        /// </summary>
        public enum WBAchievementsMeters
        {
            UnitsMovementMeters = 0,
            BordersExtended = 1,
            AircraftLaunched = 2
        }

        /// <summary>
        /// File name of the local profile, in the single player save folder.
        /// </summary>
        public const string LocalProfileName = "LocalProfile.wbp";

        private WBProfileType m_profileType;
        private Dictionary<string, ScenarioVictory> m_scoreList = new Dictionary<string, ScenarioVictory>();
        private List<string> m_tutorialsDone = new List<string>();
        private Dictionary<WBAchievementsMeters, int> m_achievementsMeters = new Dictionary<WBAchievementsMeters, int>();

        public WBProfileType ProfileType { get { return m_profileType; } set { m_profileType = value; } }
        public string Email { get; set; }
        public string ProfileName { get; set; }
        public int IdSave { get; set; }
        public int Country { get; set; }

        /// <summary>
        /// Best results, keyed by the scenario's ExcelId followed by the faction key.
        /// </summary>
        public Dictionary<string, ScenarioVictory> ScoreList { get { return m_scoreList; } }
        public List<string> TutorialsDone { get { return m_tutorialsDone; } }

        public bool Camera3D { get; set; }
        public bool Popup { get; set; }
        public bool WidgetTerrain { get; set; }
        public byte Grid { get; set; }
        public byte Objectives { get; set; }
        public int MusicVolume { get; set; }
        public int EffectVolume { get; set; }

        public int Xp { get; set; }
        public int Grade { get; set; }
        public bool ReviewAsked { get; set; }

        public Dictionary<WBAchievementsMeters, int> AchievementsMeters { get { return m_achievementsMeters; } }

        public WBProfile(WBProfileType profileType)
        {
            m_profileType = profileType;
            Email = "";
            ProfileName = "";
        }

        /// <summary>
        /// Keeps the better score: a result is stored when its key is new or its score beats the
        /// stored one.
        /// </summary>
        public void AddOrUpdateScenarioVictory(ScenarioVictory scenarioVictory)
        {
            ScenarioVictory stored;
            if (!m_scoreList.TryGetValue(scenarioVictory.ScenarioName, out stored) || stored.Score < scenarioVictory.Score)
            {
                m_scoreList[scenarioVictory.ScenarioName] = scenarioVictory;
            }
        }

        public void IncreaseAchievementMeter(WBAchievementsMeters meter, int amount)
        {
            int value;
            m_achievementsMeters.TryGetValue(meter, out value);
            m_achievementsMeters[meter] = value + amount;
        }

        /// <summary>
        /// Folds another profile's progress into this one: better results, tutorials seen and
        /// higher achievement meters. Account, experience, grade and preferences stay this
        /// profile's.
        /// </summary>
        public void MergeProfile(WBProfile other)
        {
            foreach (ScenarioVictory scenarioVictory in other.ScoreList.Values)
            {
                AddOrUpdateScenarioVictory(scenarioVictory);
            }
            foreach (string tutorial in other.TutorialsDone)
            {
                if (!m_tutorialsDone.Contains(tutorial))
                {
                    m_tutorialsDone.Add(tutorial);
                }
            }
            foreach (KeyValuePair<WBAchievementsMeters, int> meter in other.AchievementsMeters)
            {
                int value;
                if (!m_achievementsMeters.TryGetValue(meter.Key, out value) || value < meter.Value)
                {
                    m_achievementsMeters[meter.Key] = meter.Value;
                }
            }
        }

        /// <summary>
        /// The first scenario of a battle is open; each next one opens once the one before it was
        /// won in the same camp. Purchases are checked elsewhere.
        /// </summary>
        public bool IsScenarioUnlocked(Scenario scenario, ScenarioConstants.Faction faction)
        {
            if (scenario.UID <= 1)
            {
                return true;
            }

            string previousKey = scenario.ExcelId.Substring(0, 6) + (scenario.UID - 1).ToString("00") + ScenarioLogic.GetFactionKey(faction);
            ScenarioVictory previous;
            if (!m_scoreList.TryGetValue(previousKey, out previous))
            {
                return false;
            }
            switch (previous.VictoryType)
            {
                case ScenarioLogic.EndGameType.Decisive_victory:
                case ScenarioLogic.EndGameType.Tactical_victory:
                case ScenarioLogic.EndGameType.Minor_victory:
                    return true;
                default:
                    return false;
            }
        }
    }
}
