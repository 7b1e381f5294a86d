/*
 * Holds the mutable state of one scenario for both factions on top of the ScenarioDataParent base:
 * unit lists, controlled hexagon indices, per-turn score histories, replenishment points and the
 * TBP-prefixed per-side counters. Instances are built in four ways: empty (optionally with an Id),
 * as a copy of another ScenarioData, from an XML-serializable ScenarioDataXML whose arrays become
 * lists, or from a ScenarioDataDB whose byte arrays are decoded through BinaryTools.
 * UpdateScenarioDB reverses the DB path, encoding every list back with BinaryTools.ListToBinary
 * and casting enums to int. A field added to the class therefore needs matching lines in the DB
 * constructor and in UpdateScenarioDB. Among these constructors, only the XML one recomputes the
 * Scores totals from the score lists, and only the DB path runs CreateUnitImpulsionData on the
 * decoded units.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    //Séparé en deux classes hérité pour utiliser les class sérialisable dans .xml
    [Serializable]
    public class ScenarioData : ScenarioDataParent
    {
        //Données joueur
        public virtual ScenarioConstants.Faction ActiveFaction { get; set; }

        public virtual List<GameRules.UnitData> UnitsList { get; set; } //Our holder of units data
        public virtual List<GameRules.UnitData> UnitsToSpawn { get; set; } //Our holder for our spawn position

        public virtual List<GameRules.UnitData> UnitsInReinforcementBox { get; set; }  //Our holder for units that must reinforce.

        public virtual List<GameRules.UnitData> LostUnits { get; set; } //Our holder of broken units data

        /// <summary>
        /// Hexagon indices of the zones each side controls. They are stored as plain ints, copied
        /// by value in the copy constructor and encoded as BinaryBlueIndex and BinaryRedIndex in
        /// the DB.
        /// </summary>
        public List<int> BlueHexagonIndexControledZone { get; set; }
        public List<int> RedHexagonIndexControledZone { get; set; }

        /// <summary>
        /// Per-turn score history of each side. The XML constructor sums every entry except the
        /// last into Scores AllTurnVictoryPoints and uses only the last entry to derive
        /// InflictedDamagePoints, so the final element plays a different role from the rest.
        /// </summary>
        public List<int> BluePlayerScoreList { get; set; }
        public List<int> RedPlayerScoreList { get; set; }

        /// <summary>
        /// Replenishment point lists for Blue and Red. They are kept as int lists and round-tripped
        /// through the DB blobs of the same names.
        /// </summary>
        public List<int> BlueG1ReplenishmentPoints { get; set; }
        public List<int> RedG3ReplenishmentPoints { get; set; }

        /// <summary>
        /// TBP-prefixed unit lists. Like the main unit lists, they are rebuilt with new UnitData
        /// objects in the copy constructor and decoded through UnitBinaryToList from the DB.
        /// </summary>
        public virtual List<UnitData> TBPLostedUnits { get; set; }
        public virtual List<UnitData> TBPUnitsListToRemove { get; set; }

        /// <summary>
        /// Red's TBP counters are copied field by field in the copy, XML and DB constructors and in
        /// UpdateScenarioDB. A new Red field must be added in all four places, along with its Blue
        /// twin.
        /// </summary>
        public virtual int TBPRedControledZoneCountDifference { get; set; }
        public virtual int TBPRedPlayerVictoryPointsLastTurn { get; set; }
        public virtual int TBPRedEnemyVictoryPointsLastTurn { get; set; }

        //Logique de victoire / points actuels
        public virtual int TBPRedUnitCountSupplyHigh { get; set; }
        public virtual int TBPRedUnitCountSupplyMedium { get; set; }
        public virtual int TBPRedUnitCountSupplyLow { get; set; }
        public virtual int TBPRedDiffPoints { get; set; }
        /// <summary>
        /// Stored in the DB as an int and cast back by the DB constructor. C# does not reject an
        /// int with no matching EndGameType member, so such a value comes back as an unnamed enum
        /// value.
        /// </summary>
        public virtual ScenarioLogic.EndGameType TBPRedVictoryType { get; set; }
        public virtual int TBPRedPlayerScore { get; set; }
        public virtual int TBPRedEnemyScore { get; set; }

        /// <summary>
        /// Per-side replenishment list. The copy constructor gives the copy its own new list, so
        /// editing the copy's list leaves the source's list untouched.
        /// </summary>
        public virtual List<int> TBPRedReplenishmentByTypePoints { get; set; }

        /// <summary>
        /// Blue's TBP fields mirror Red's above and go through the same field-by-field copies and
        /// DB writes.
        /// </summary>
        public virtual int TBPBlueControledZoneCountDifference { get; set; }
        public virtual int TBPBluePlayerVictoryPointsLastTurn { get; set; }
        public virtual int TBPBlueEnemyVictoryPointsLastTurn { get; set; }

        //Logique de victoire / points actuels
        public virtual int TBPBlueUnitCountSupplyHigh { get; set; }
        public virtual int TBPBlueUnitCountSupplyMedium { get; set; }
        public virtual int TBPBlueUnitCountSupplyLow { get; set; }
        public virtual int TBPBlueDiffPoints { get; set; }
        public virtual ScenarioLogic.EndGameType TBPBlueVictoryType { get; set; }
        public virtual int TBPBluePlayerScore { get; set; }
        public virtual int TBPBlueEnemyScore { get; set; }

        public virtual List<int> TBPBlueReplenishmentByTypePoints { get; set; }

        /// <summary>
        /// Faction of the player this object is built for, and the value GetEnemyFaction derives
        /// from. The DB constructor takes it from its faction argument rather than from the stored
        /// row, and UpdateScenarioDB does not write it back.
        /// </summary>
        public virtual ScenarioConstants.Faction PlayerFaction { get; set; }


        /// <summary>
        /// Starts with every list empty but non-null, so callers can Add without null checks. Both
        /// factions stay at the enum's default value and all counters at zero until set.
        /// </summary>
        public ScenarioData()
        {
            this.UnitsList = new List<UnitData>();
            this.UnitsToSpawn = new List<UnitData>();
            this.UnitsInReinforcementBox = new List<UnitData>();
            this.LostUnits = new List<UnitData>();
            BlueHexagonIndexControledZone = new List<int>();
            RedHexagonIndexControledZone = new List<int>();

            BluePlayerScoreList = new List<int>();
            RedPlayerScoreList = new List<int>();

            BlueG1ReplenishmentPoints = new List<int>();
            RedG3ReplenishmentPoints = new List<int>();

            TBPLostedUnits = new List<UnitData>();
            TBPUnitsListToRemove = new List<UnitData>();

            TBPRedReplenishmentByTypePoints = new List<int>();
            TBPBlueReplenishmentByTypePoints = new List<int>();

        }

        /// <summary>
        /// Gives the same empty state as the parameterless constructor plus the given Id. The two
        /// list blocks are separate, so a new list property needs initialising in both.
        /// </summary>
        public ScenarioData(int id)
        {
            this.Id = id;
            this.UnitsList = new List<UnitData>();
            this.UnitsToSpawn = new List<UnitData>();
            this.UnitsInReinforcementBox = new List<UnitData>();
            this.LostUnits = new List<UnitData>();

            BlueHexagonIndexControledZone = new List<int>();
            RedHexagonIndexControledZone = new List<int>();

            BluePlayerScoreList = new List<int>();
            RedPlayerScoreList = new List<int>();

            BlueG1ReplenishmentPoints = new List<int>();
            RedG3ReplenishmentPoints = new List<int>();

            TBPLostedUnits = new List<UnitData>();
            TBPUnitsListToRemove = new List<UnitData>();

            TBPRedReplenishmentByTypePoints = new List<int>();
            TBPBlueReplenishmentByTypePoints = new List<int>();
        }

        /// <summary>
        /// Builds a separate copy: PlayerFaction and ActiveFaction are copied here, and the rest of
        /// the base state goes through base(scenarioData). A null list in the source throws here,
        /// because each source list is either enumerated or passed to a List constructor.
        /// </summary>
        public ScenarioData(ScenarioData scenarioData)
            : base(scenarioData)
        {
            this.PlayerFaction = scenarioData.PlayerFaction;
            this.ActiveFaction = scenarioData.ActiveFaction;

            UnitsList = new List<UnitData>();
            UnitsToSpawn = new List<UnitData>();
            UnitsInReinforcementBox = new List<UnitData>();
            LostUnits = new List<UnitData>();

            // Each unit goes through the UnitData copy constructor, so the new list holds new
            // UnitData objects rather than the source's references. Adding or removing units on
            // one object does not change the other's lists.
            foreach ( UnitData unitData in scenarioData.UnitsList)
            {
                UnitData toCopyUnitData = unitData;
                UnitsList.Add(new UnitData(toCopyUnitData));
            }

            foreach (UnitData unitToSpawn in scenarioData.UnitsToSpawn)
            {
                UnitData toCopyUnitData = unitToSpawn;
                UnitsToSpawn.Add(new UnitData(toCopyUnitData));
            }

            foreach (UnitData reinforcementUnit in scenarioData.UnitsInReinforcementBox)
            {
                UnitData toCopyUnitData = reinforcementUnit;
                UnitsInReinforcementBox.Add(new UnitData(toCopyUnitData));
            }

            foreach (UnitData lostUnit in scenarioData.LostUnits)
            {
                UnitData toCopyUnitData = lostUnit;
                LostUnits.Add(new UnitData(toCopyUnitData));
            }


            // The int lists are copied with the List<int> constructor. Ints are values, so the
            // copy and the source can then be edited independently.
            BlueHexagonIndexControledZone = new List<int>(scenarioData.BlueHexagonIndexControledZone);
            RedHexagonIndexControledZone = new List<int>(scenarioData.RedHexagonIndexControledZone);

            BluePlayerScoreList = new List<int>(scenarioData.BluePlayerScoreList);
            RedPlayerScoreList = new List<int>(scenarioData.RedPlayerScoreList);

            BlueG1ReplenishmentPoints = new List<int>(scenarioData.BlueG1ReplenishmentPoints);
            RedG3ReplenishmentPoints = new List<int>(scenarioData.RedG3ReplenishmentPoints);

            TBPLostedUnits = new List<UnitData>();
            foreach (UnitData unitToSpawn in scenarioData.TBPLostedUnits)
            {
                UnitData toCopyUnitData = unitToSpawn;
                TBPLostedUnits.Add(new UnitData(toCopyUnitData));
            }

            TBPUnitsListToRemove = new List<UnitData>();
            foreach (UnitData unit in scenarioData.TBPUnitsListToRemove)
            {
                UnitData toCopyUnitData = unit;
                TBPUnitsListToRemove.Add(new UnitData(toCopyUnitData));
            }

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

            TBPRedReplenishmentByTypePoints = new List<int>(scenarioData.TBPRedReplenishmentByTypePoints);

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

            TBPBlueReplenishmentByTypePoints = new List<int>(scenarioData.TBPBlueReplenishmentByTypePoints);

        }

        /// <summary>
        /// Converts the XML form: the factions are read from the XML object, every array becomes a
        /// List through ListXmlToData, and then the Scores entries for both sides are recomputed
        /// from the score lists. Any null array in the XML throws NullReferenceException inside
        /// ListXmlToData.
        /// </summary>
        public ScenarioData(ScenarioDataXML scenarioDataXML)
            : base(scenarioDataXML)
        {
            //On garde en mémoire la faction du joueur.
            this.PlayerFaction = scenarioDataXML.PlayerFaction;
            this.ActiveFaction = scenarioDataXML.ActiveFaction;

            UnitsList = ListXmlToData(scenarioDataXML.UnitsList);
            UnitsToSpawn = ListXmlToData(scenarioDataXML.UnitsToSpawn);
            UnitsInReinforcementBox = ListXmlToData(scenarioDataXML.UnitsInReinforcementBox);
            LostUnits = ListXmlToData(scenarioDataXML.LostUnits);

            BlueHexagonIndexControledZone = ListXmlToData(scenarioDataXML.BlueHexagonIndexControledZone);
            RedHexagonIndexControledZone = ListXmlToData(scenarioDataXML.RedHexagonIndexControledZone);

            BluePlayerScoreList = ListXmlToData(scenarioDataXML.BluePlayerScoreList);
            RedPlayerScoreList = ListXmlToData(scenarioDataXML.RedPlayerScoreList);

            BlueG1ReplenishmentPoints = ListXmlToData(scenarioDataXML.BlueG1ReplenishmentPoints);
            RedG3ReplenishmentPoints = ListXmlToData(scenarioDataXML.RedG3ReplenishmentPoints);

            int index;
            // Sums all but the last entry of each score list onto AllTurnVictoryPoints, adding to
            // whatever Scores already holds. Blue's count bounds the loop and Red is read at the
            // same indices, so Red needs at least Count - 1 entries. With Blue [5, 7, 40], the
            // loop runs for indexes 0 and 1, adds 12 and leaves index at 2. With an empty list the
            // bound is -1, the body never runs and index stays 0.
            for (index = 0; index < BluePlayerScoreList.Count - 1; index++)
            {
                this.Scores[ScenarioConstants.Faction.Blue].AllTurnVictoryPoints += BluePlayerScoreList[index];
                this.Scores[ScenarioConstants.Faction.Red].AllTurnVictoryPoints += RedPlayerScoreList[index];
            }

            // After the loop, index is Count - 1, which is the last entry. If a score list is
            // empty, its inflicted-damage points are left as they are. Integer
            // division truncates, and a ratio of zero throws DivideByZeroException. With a last
            // entry of 40 and a ratio of 10 the result is 4, and 45 would also give 4.
            if (BluePlayerScoreList.Count > 0)
                this.Scores[ScenarioConstants.Faction.Blue].InflictedDamagePoints = BluePlayerScoreList[index] / this.Scores[ScenarioConstants.Faction.Blue].InflictedDamageRatioValue;
            // The same last-index rule applies to Red, using Blue's count as the index, so a
            // shorter non-empty Red list fails here.
            if (RedPlayerScoreList.Count > 0)
                this.Scores[ScenarioConstants.Faction.Red].InflictedDamagePoints = RedPlayerScoreList[index] / this.Scores[ScenarioConstants.Faction.Red].InflictedDamageRatioValue;

            // The TBP lists are converted after the Scores step, which reads only the score lists
            // and Scores, so this order does not affect those totals.
            TBPLostedUnits = ListXmlToData(scenarioDataXML.TBPLostedUnits);
            TBPUnitsListToRemove = ListXmlToData(scenarioDataXML.TBPUnitsListToRemove);

            TBPRedControledZoneCountDifference = scenarioDataXML.TBPRedControledZoneCountDifference;
            TBPRedPlayerVictoryPointsLastTurn = scenarioDataXML.TBPRedPlayerVictoryPointsLastTurn;
            TBPRedEnemyVictoryPointsLastTurn = scenarioDataXML.TBPRedEnemyVictoryPointsLastTurn;

            TBPRedUnitCountSupplyHigh = scenarioDataXML.TBPRedUnitCountSupplyHigh;
            TBPRedUnitCountSupplyMedium = scenarioDataXML.TBPRedUnitCountSupplyMedium;
            TBPRedUnitCountSupplyLow = scenarioDataXML.TBPRedUnitCountSupplyLow;
            TBPRedDiffPoints = scenarioDataXML.TBPRedDiffPoints;
            TBPRedVictoryType = scenarioDataXML.TBPRedVictoryType;
            TBPRedPlayerScore = scenarioDataXML.TBPRedPlayerScore;
            TBPRedEnemyScore = scenarioDataXML.TBPRedEnemyScore;

            TBPRedReplenishmentByTypePoints = ListXmlToData(scenarioDataXML.TBPRedReplenishmentByTypePoints);

            TBPBlueControledZoneCountDifference = scenarioDataXML.TBPBlueControledZoneCountDifference;
            TBPBluePlayerVictoryPointsLastTurn = scenarioDataXML.TBPBluePlayerVictoryPointsLastTurn;
            TBPBlueEnemyVictoryPointsLastTurn = scenarioDataXML.TBPBlueEnemyVictoryPointsLastTurn;

            TBPBlueUnitCountSupplyHigh = scenarioDataXML.TBPBlueUnitCountSupplyHigh;
            TBPBlueUnitCountSupplyMedium = scenarioDataXML.TBPBlueUnitCountSupplyMedium;
            TBPBlueUnitCountSupplyLow = scenarioDataXML.TBPBlueUnitCountSupplyLow;
            TBPBlueDiffPoints = scenarioDataXML.TBPBlueDiffPoints;
            TBPBlueVictoryType = scenarioDataXML.TBPBlueVictoryType;
            TBPBluePlayerScore = scenarioDataXML.TBPBluePlayerScore;
            TBPBlueEnemyScore = scenarioDataXML.TBPBlueEnemyScore;

            TBPBlueReplenishmentByTypePoints = ListXmlToData(scenarioDataXML.TBPBlueReplenishmentByTypePoints);


        }

        /// <summary>
        /// Builds from a stored DB row: unit lists are decoded with UnitBinaryToList, int lists
        /// with ListDbToData&lt;int&gt;, and integer columns are cast back to Faction and
        /// EndGameType. It mirrors UpdateScenarioDB field for field, except PlayerFaction, which
        /// comes from the faction argument.
        /// </summary>
        public ScenarioData(ScenarioDataDB scenarioDataDB, int currentUserId, ScenarioConstants.Faction faction)
            : base(scenarioDataDB)
        {
            //On garde en mémoire la faction du joueur.
            this.PlayerFaction = faction;

            this.ActiveFaction = (ScenarioConstants.Faction)scenarioDataDB.ActiveFaction;

            // Unit lists go through UnitBinaryToList rather than ListDbToData<UnitData>, so that
            // each decoded unit also gets CreateUnitImpulsionData.
            UnitsList = UnitBinaryToList(scenarioDataDB.BinaryUnits);
            UnitsToSpawn = UnitBinaryToList(scenarioDataDB.BinaryUnitsToSpawn);
            UnitsInReinforcementBox = UnitBinaryToList(scenarioDataDB.BinaryUnitsInReinforcementBox);
            LostUnits = UnitBinaryToList(scenarioDataDB.BinaryLostUnits);

            BlueHexagonIndexControledZone = ListDbToData<int>(scenarioDataDB.BinaryBlueIndex);
            RedHexagonIndexControledZone = ListDbToData<int>(scenarioDataDB.BinaryRedIndex);

            BluePlayerScoreList = ListDbToData<int>(scenarioDataDB.BluePlayerScoreBinary);
            RedPlayerScoreList = ListDbToData<int>(scenarioDataDB.RedPlayerScoreBinary);

            BlueG1ReplenishmentPoints = ListDbToData<int>(scenarioDataDB.BlueG1ReplenishmentPoints);
            RedG3ReplenishmentPoints = ListDbToData<int>(scenarioDataDB.RedG3ReplenishmentPoints);

            TBPLostedUnits = UnitBinaryToList(scenarioDataDB.TBPLostedUnits);
            TBPUnitsListToRemove = UnitBinaryToList(scenarioDataDB.TBPUnitsListToRemove);

            TBPRedControledZoneCountDifference = scenarioDataDB.TBPRedControledZoneCountDifference;
            TBPRedPlayerVictoryPointsLastTurn = scenarioDataDB.TBPRedPlayerVictoryPointsLastTurn;
            TBPRedEnemyVictoryPointsLastTurn = scenarioDataDB.TBPRedEnemyVictoryPointsLastTurn;

            TBPRedUnitCountSupplyHigh = scenarioDataDB.TBPRedUnitCountSupplyHigh;
            TBPRedUnitCountSupplyMedium = scenarioDataDB.TBPRedUnitCountSupplyMedium;
            TBPRedUnitCountSupplyLow = scenarioDataDB.TBPRedUnitCountSupplyLow;
            TBPRedDiffPoints = scenarioDataDB.TBPRedDiffPoints;
            TBPRedVictoryType = (ScenarioLogic.EndGameType)scenarioDataDB.TBPRedVictoryType;
            TBPRedPlayerScore = scenarioDataDB.TBPRedPlayerScore;
            TBPRedEnemyScore = scenarioDataDB.TBPRedEnemyScore;

            TBPRedReplenishmentByTypePoints = ListDbToData<int>(scenarioDataDB.TBPRedReplenishmentByTypePoints);

            TBPBlueControledZoneCountDifference = scenarioDataDB.TBPBlueControledZoneCountDifference;
            TBPBluePlayerVictoryPointsLastTurn = scenarioDataDB.TBPBluePlayerVictoryPointsLastTurn;
            TBPBlueEnemyVictoryPointsLastTurn = scenarioDataDB.TBPBlueEnemyVictoryPointsLastTurn;

            TBPBlueUnitCountSupplyHigh = scenarioDataDB.TBPBlueUnitCountSupplyHigh;
            TBPBlueUnitCountSupplyMedium = scenarioDataDB.TBPBlueUnitCountSupplyMedium;
            TBPBlueUnitCountSupplyLow = scenarioDataDB.TBPBlueUnitCountSupplyLow;
            TBPBlueDiffPoints = scenarioDataDB.TBPBlueDiffPoints;
            TBPBlueVictoryType = (ScenarioLogic.EndGameType)scenarioDataDB.TBPBlueVictoryType;
            TBPBluePlayerScore = scenarioDataDB.TBPBluePlayerScore;
            TBPBlueEnemyScore = scenarioDataDB.TBPBlueEnemyScore;

            TBPBlueReplenishmentByTypePoints = ListDbToData<int>(scenarioDataDB.TBPBlueReplenishmentByTypePoints);


        }

        //Fonction permettant de mettre à jour les données du ScenarioDataDB
        public void UpdateScenarioDB(ScenarioDataDB scenarioDB)
        {
            // Writes every list back as a byte array with BinaryTools.ListToBinary, the
            // counterpart of the BinaryToList calls in the DB constructor. The scenarioDB object
            // is changed in place and nothing is returned.
            scenarioDB.BinaryUnits = BinaryTools.ListToBinary(UnitsList);
            scenarioDB.BinaryUnitsToSpawn = BinaryTools.ListToBinary(UnitsToSpawn);
            scenarioDB.BinaryUnitsInReinforcementBox = BinaryTools.ListToBinary(UnitsInReinforcementBox);
            scenarioDB.BinaryLostUnits = BinaryTools.ListToBinary(LostUnits);
            scenarioDB.BinaryBlueIndex = BinaryTools.ListToBinary(BlueHexagonIndexControledZone);
            scenarioDB.BinaryRedIndex = BinaryTools.ListToBinary(RedHexagonIndexControledZone);

            scenarioDB.BluePlayerScoreBinary = BinaryTools.ListToBinary(BluePlayerScoreList);
            scenarioDB.RedPlayerScoreBinary = BinaryTools.ListToBinary(RedPlayerScoreList);

            scenarioDB.BlueG1ReplenishmentPoints = BinaryTools.ListToBinary(BlueG1ReplenishmentPoints);
            scenarioDB.RedG3ReplenishmentPoints = BinaryTools.ListToBinary(RedG3ReplenishmentPoints);

            // Enums are stored as their int values, which the DB constructor casts back.
            // Renumbering Faction or EndGameType members would change how existing rows are read.
            scenarioDB.ActiveFaction = (int)ActiveFaction;

            // Passes this object to the DB object's own UpdateCoreData. The TBP columns are
            // written after it returns, so any value it puts in them is overwritten by the writes
            // that follow.
            scenarioDB.UpdateCoreData(this);

            scenarioDB.TBPLostedUnits = BinaryTools.ListToBinary(TBPLostedUnits);
            scenarioDB.TBPUnitsListToRemove = BinaryTools.ListToBinary(TBPUnitsListToRemove);

            scenarioDB.TBPRedControledZoneCountDifference = TBPRedControledZoneCountDifference;
            scenarioDB.TBPRedPlayerVictoryPointsLastTurn = TBPRedPlayerVictoryPointsLastTurn;
            scenarioDB.TBPRedEnemyVictoryPointsLastTurn = TBPRedEnemyVictoryPointsLastTurn;

            scenarioDB.TBPRedUnitCountSupplyHigh = TBPRedUnitCountSupplyHigh;
            scenarioDB.TBPRedUnitCountSupplyMedium = TBPRedUnitCountSupplyMedium;
            scenarioDB.TBPRedUnitCountSupplyLow = TBPRedUnitCountSupplyLow;
            scenarioDB.TBPRedDiffPoints = TBPRedDiffPoints;
            scenarioDB.TBPRedVictoryType = (int)TBPRedVictoryType;
            scenarioDB.TBPRedPlayerScore = TBPRedPlayerScore;
            scenarioDB.TBPRedEnemyScore = TBPRedEnemyScore;

            scenarioDB.TBPRedReplenishmentByTypePoints = BinaryTools.ListToBinary(TBPRedReplenishmentByTypePoints);

            scenarioDB.TBPBlueControledZoneCountDifference = TBPBlueControledZoneCountDifference;
            scenarioDB.TBPBluePlayerVictoryPointsLastTurn = TBPBluePlayerVictoryPointsLastTurn;
            scenarioDB.TBPBlueEnemyVictoryPointsLastTurn = TBPBlueEnemyVictoryPointsLastTurn;

            scenarioDB.TBPBlueUnitCountSupplyHigh = TBPBlueUnitCountSupplyHigh;
            scenarioDB.TBPBlueUnitCountSupplyMedium = TBPBlueUnitCountSupplyMedium;
            scenarioDB.TBPBlueUnitCountSupplyLow = TBPBlueUnitCountSupplyLow;
            scenarioDB.TBPBlueDiffPoints = TBPBlueDiffPoints;
            scenarioDB.TBPBlueVictoryType = (int)TBPBlueVictoryType;
            scenarioDB.TBPBluePlayerScore = TBPBluePlayerScore;
            scenarioDB.TBPBlueEnemyScore = TBPBlueEnemyScore;

            scenarioDB.TBPBlueReplenishmentByTypePoints = BinaryTools.ListToBinary(TBPBlueReplenishmentByTypePoints);
        }

        /// <summary>
        /// Decodes a unit blob into a new list through BinaryTools.BinaryToList, then calls
        /// CreateUnitImpulsionData on each unit before returning. Within this class it is the only
        /// place that call is made, and the DB constructor uses it for all six unit lists.
        /// </summary>
        public List<UnitData> UnitBinaryToList(byte[] BinaryUnitsToConvert)
        {
            var UnitDatas = new List<UnitData>();
            BinaryTools.BinaryToList(UnitDatas, BinaryUnitsToConvert);

            foreach (var UnitData in UnitDatas)
            {
                UnitData.CreateUnitImpulsionData();
            }

            return UnitDatas;
        }

        /// <summary>
        /// Returns Red when PlayerFaction is Blue and Blue in every other case. A PlayerFaction of
        /// Red, or any other Faction value, therefore gives Blue.
        /// </summary>
        public ScenarioConstants.Faction GetEnemyFaction()
        {
            if (PlayerFaction == ScenarioConstants.Faction.Blue)
                return ScenarioConstants.Faction.Red;
            return ScenarioConstants.Faction.Blue;
        }

        /// <summary>
        /// Copies an array into a new list element by element. An empty array gives an empty list,
        /// and a null array throws NullReferenceException at arrayData.Length. For reference types
        /// such as UnitData, the list holds the same objects as the array, not copies.
        /// </summary>
        public List<T> ListXmlToData<T>(T[] arrayData)
        {
            List<T> returnList = new List<T>();


            for (int index = 0; index < arrayData.Length; index++)
            {
                returnList.Add(arrayData[index]);
            }

            return returnList;
        }

        /// <summary>
        /// Creates an empty list of T and lets BinaryTools.BinaryToList fill it from the bytes. It
        /// is the reverse of the BinaryTools.ListToBinary calls in UpdateScenarioDB, so the element
        /// type must match the one used when the bytes were written.
        /// </summary>
        public List<T> ListDbToData<T>(byte[] arrayData)
        {
            List<T> returnList = new List<T>();

            BinaryTools.BinaryToList(returnList, arrayData);

            return returnList;
        }
    }
}
