using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GameRules
{
    /// <summary>
    /// The fields a scenario shares in every form (play, XML save, multiplayer database): turn,
    /// impulsion, seed, scores and the counters of the last turn.
    /// </summary>
    [Serializable]
    public class ScenarioDataParent
    {
        public virtual int Id { get; set; }
        public virtual string ExcelId { get; set; }
        public virtual int IdCamp { get; set; }
        public virtual int PlayerMax { get; set; }
        public virtual ScenarioConstants.GameStates GameState { get; set; }

        public virtual int CurrentTurn { get; set; }
        public virtual int CurrentImpulsion { get; set; }
        public virtual int RandomSeed { get; set; }

        public virtual int PreviousBlueControledZoneCount { get; set; }
        public virtual int PreviousRedControledZoneCount { get; set; }
        public virtual int BlueControledZoneCountDifference { get; set; }
        public virtual int RedControledZoneCountDifference { get; set; }
        public virtual int LostUnitsCountBlue { get; set; }
        public virtual int LostUnitsCountRed { get; set; }
        public virtual int VictoryPointsLastTurnBlue { get; set; }
        public virtual int VictoryPointsLastTurnRed { get; set; }

        /// <summary>
        /// One score per side. Not saved in the XML form: it is rebuilt from the score lists.
        /// </summary>
        [XmlIgnore]
        public Dictionary<ScenarioConstants.Faction, Score> Scores { get; set; }

        public ScenarioDataParent()
        {
            Scores = new Dictionary<ScenarioConstants.Faction, Score>();
            Scores.Add(ScenarioConstants.Faction.Blue, new Score());
            Scores.Add(ScenarioConstants.Faction.Red, new Score());
        }

        public ScenarioDataParent(ScenarioDataParent scenarioData)
            : this()
        {
            UpdateCoreData(scenarioData);
        }

        /// <summary>
        /// The scores start from the scenario's inflicted damage ratio, which the XML form does
        /// not hold.
        /// </summary>
        public ScenarioDataParent(ScenarioDataXML scenarioDataXML)
            : this((ScenarioDataParent)scenarioDataXML)
        {
            foreach (Score score in Scores.Values)
            {
                score.SetInflictedDamageRatioValue(ExcelId);
            }
        }

        /// <summary>
        /// Copies the shared fields; the scores are copied, not shared.
        /// </summary>
        public void UpdateCoreData(ScenarioDataParent scenarioData)
        {
            Id = scenarioData.Id;
            ExcelId = scenarioData.ExcelId;
            IdCamp = scenarioData.IdCamp;
            PlayerMax = scenarioData.PlayerMax;
            GameState = scenarioData.GameState;
            CurrentTurn = scenarioData.CurrentTurn;
            CurrentImpulsion = scenarioData.CurrentImpulsion;
            RandomSeed = scenarioData.RandomSeed;
            PreviousBlueControledZoneCount = scenarioData.PreviousBlueControledZoneCount;
            PreviousRedControledZoneCount = scenarioData.PreviousRedControledZoneCount;
            BlueControledZoneCountDifference = scenarioData.BlueControledZoneCountDifference;
            RedControledZoneCountDifference = scenarioData.RedControledZoneCountDifference;
            LostUnitsCountBlue = scenarioData.LostUnitsCountBlue;
            LostUnitsCountRed = scenarioData.LostUnitsCountRed;
            VictoryPointsLastTurnBlue = scenarioData.VictoryPointsLastTurnBlue;
            VictoryPointsLastTurnRed = scenarioData.VictoryPointsLastTurnRed;

            Scores = new Dictionary<ScenarioConstants.Faction, Score>();
            foreach (KeyValuePair<ScenarioConstants.Faction, Score> score in scenarioData.Scores)
            {
                Scores.Add(score.Key, new Score(score.Value));
            }
        }
    }
}
