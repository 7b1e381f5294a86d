/*
 * Holds a snapshot of a ScenarioData in a shape XmlSerializer can write. The shared fields come
 * from ScenarioDataParent, each list becomes an array, and the per-side TBP values are copied one
 * by one. ScenarioDataHelper serializes it to save a game, and to load one it passes the
 * deserialized object to a ScenarioData constructor. Building from a ScenarioLogic also keeps the
 * activation points left to the active side, which a bare ScenarioData cannot supply.
 */
using System;

namespace GameRules
{
    /// <summary>
    /// XML form of a ScenarioData for local saves: the lists become arrays.
    /// </summary>
    [Serializable]
    public class ScenarioDataXML : ScenarioDataParent
    {
        public ScenarioConstants.Faction PlayerFaction { get; set; }
        public ScenarioConstants.Faction ActiveFaction { get; set; }

        /// <summary>
        /// The three unit groups that CreateScenarioData fills: units on the map, units whose
        /// starting turn has not come yet, and units waiting in the reinforcement box.
        /// </summary>
        public UnitData[] UnitsList { get; set; }
        public UnitData[] UnitsToSpawn { get; set; }
        public UnitData[] UnitsInReinforcementBox { get; set; }
        public UnitData[] LostUnits { get; set; }

        public int[] BlueHexagonIndexControledZone { get; set; }
        public int[] RedHexagonIndexControledZone { get; set; }
        /// <summary>
        /// As built for a new game, each score list holds one slot per objective row of VI2,
        /// followed by one slot for the loss points.
        /// </summary>
        public int[] BluePlayerScoreList { get; set; }
        public int[] RedPlayerScoreList { get; set; }
        /// <summary>
        /// As created for a new game, these hold four entries each, one per unit type from Type1 to
        /// Type4.
        /// </summary>
        public int[] BlueG1ReplenishmentPoints { get; set; }
        public int[] RedG3ReplenishmentPoints { get; set; }

        /// <summary>
        /// TBP values come in matching red and blue groups. Each one must also be copied in the
        /// ScenarioData constructor below, or the save writes its default instead.
        /// </summary>
        public UnitData[] TBPLostedUnits { get; set; }
        public UnitData[] TBPUnitsListToRemove { get; set; }

        public int TBPRedControledZoneCountDifference { get; set; }
        public int TBPRedPlayerVictoryPointsLastTurn { get; set; }
        public int TBPRedEnemyVictoryPointsLastTurn { get; set; }
        public int TBPRedUnitCountSupplyHigh { get; set; }
        public int TBPRedUnitCountSupplyMedium { get; set; }
        public int TBPRedUnitCountSupplyLow { get; set; }
        public int TBPRedDiffPoints { get; set; }
        public ScenarioLogic.EndGameType TBPRedVictoryType { get; set; }
        public int TBPRedPlayerScore { get; set; }
        public int TBPRedEnemyScore { get; set; }
        public int[] TBPRedReplenishmentByTypePoints { get; set; }

        public int TBPBlueControledZoneCountDifference { get; set; }
        public int TBPBluePlayerVictoryPointsLastTurn { get; set; }
        public int TBPBlueEnemyVictoryPointsLastTurn { get; set; }
        public int TBPBlueUnitCountSupplyHigh { get; set; }
        public int TBPBlueUnitCountSupplyMedium { get; set; }
        public int TBPBlueUnitCountSupplyLow { get; set; }
        public int TBPBlueDiffPoints { get; set; }
        public ScenarioLogic.EndGameType TBPBlueVictoryType { get; set; }
        public int TBPBluePlayerScore { get; set; }
        public int TBPBlueEnemyScore { get; set; }
        public int[] TBPBlueReplenishmentByTypePoints { get; set; }

        /// <summary>
        /// When the save was made and the turn it shows ("current/end"), for the save's card.
        /// </summary>
        public int Hour { get; set; }
        public int Minute { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        /// <summary>
        /// None of the constructors here fills the card fields, so they stay at 0 and null until
        /// they are set on the object.
        /// </summary>
        public string CurrentAndEndTurns { get; set; }

        /// <summary>
        /// The activation points the active side had left when the save was made, which the
        /// scenario data does not hold: a saved impulsion goes on with them. -1 in a save that does
        /// not keep them (read from a file without them, or made from the scenario data alone);
        /// the game then gives the side its full points.
        /// </summary>
        public int ActivationPoints { get; set; } = -1;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to read a save. The base
        /// constructor still creates a fresh Score per side, since scores are not in the XML.
        /// </summary>
        public ScenarioDataXML()
        {
        }

        /// <summary>
        /// The game as it stands in the rules: its scenario data and the activation points left
        /// to the active side.
        /// </summary>
        public ScenarioDataXML(ScenarioLogic scenarioLogic)
            : this(scenarioLogic.ScenarioDatas)
        {
            // Overwrites the -1 left by the chained constructor, so a save made through
            // ScenarioLogic resumes the impulsion with the same points.
            ActivationPoints = scenarioLogic.ActivationPoints;
        }

        /// <summary>
        /// base(scenarioData) runs UpdateCoreData, which copies the shared counters and gives this
        /// object its own Score copies; the lines below copy the remaining fields.
        /// </summary>
        public ScenarioDataXML(ScenarioData scenarioData)
            : base(scenarioData)
        {
            PlayerFaction = scenarioData.PlayerFaction;
            ActiveFaction = scenarioData.ActiveFaction;

            // ToArray builds new arrays, so units added to or removed from the live lists after
            // this point do not change the snapshot.
            UnitsList = scenarioData.UnitsList.ToArray();
            UnitsToSpawn = scenarioData.UnitsToSpawn.ToArray();
            UnitsInReinforcementBox = scenarioData.UnitsInReinforcementBox.ToArray();
            LostUnits = scenarioData.LostUnits.ToArray();

            BlueHexagonIndexControledZone = scenarioData.BlueHexagonIndexControledZone.ToArray();
            RedHexagonIndexControledZone = scenarioData.RedHexagonIndexControledZone.ToArray();
            BluePlayerScoreList = scenarioData.BluePlayerScoreList.ToArray();
            RedPlayerScoreList = scenarioData.RedPlayerScoreList.ToArray();
            BlueG1ReplenishmentPoints = scenarioData.BlueG1ReplenishmentPoints.ToArray();
            RedG3ReplenishmentPoints = scenarioData.RedG3ReplenishmentPoints.ToArray();

            TBPLostedUnits = scenarioData.TBPLostedUnits.ToArray();
            TBPUnitsListToRemove = scenarioData.TBPUnitsListToRemove.ToArray();

            TBPRedControledZoneCountDifference = scenarioData.TBPRedControledZoneCountDifference;
            TBPRedPlayerVictoryPointsLastTurn = scenarioData.TBPRedPlayerVictoryPointsLastTurn;
            TBPRedEnemyVictoryPointsLastTurn = scenarioData.TBPRedEnemyVictoryPointsLastTurn;
            TBPRedUnitCountSupplyHigh = scenarioData.TBPRedUnitCountSupplyHigh;
            TBPRedUnitCountSupplyMedium = scenarioData.TBPRedUnitCountSupplyMedium;
            TBPRedUnitCountSupplyLow = scenarioData.TBPRedUnitCountSupplyLow;
            TBPRedDiffPoints = scenarioData.TBPRedDiffPoints;
            TBPRedVictoryType = scenarioData.TBPRedVictoryType;
            TBPRedPlayerScore = scenarioData.TBPRedPlayerScore;
            TBPRedEnemyScore = scenarioData.TBPRedEnemyScore;
            // The per-type replenishment points are the only array in each side's TBP group; the
            // other TBP values are scalars copied directly.
            TBPRedReplenishmentByTypePoints = scenarioData.TBPRedReplenishmentByTypePoints.ToArray();

            TBPBlueControledZoneCountDifference = scenarioData.TBPBlueControledZoneCountDifference;
            TBPBluePlayerVictoryPointsLastTurn = scenarioData.TBPBluePlayerVictoryPointsLastTurn;
            TBPBlueEnemyVictoryPointsLastTurn = scenarioData.TBPBlueEnemyVictoryPointsLastTurn;
            TBPBlueUnitCountSupplyHigh = scenarioData.TBPBlueUnitCountSupplyHigh;
            TBPBlueUnitCountSupplyMedium = scenarioData.TBPBlueUnitCountSupplyMedium;
            TBPBlueUnitCountSupplyLow = scenarioData.TBPBlueUnitCountSupplyLow;
            TBPBlueDiffPoints = scenarioData.TBPBlueDiffPoints;
            TBPBlueVictoryType = scenarioData.TBPBlueVictoryType;
            TBPBluePlayerScore = scenarioData.TBPBluePlayerScore;
            TBPBlueEnemyScore = scenarioData.TBPBlueEnemyScore;
            TBPBlueReplenishmentByTypePoints = scenarioData.TBPBlueReplenishmentByTypePoints.ToArray();
        }
    }
}
