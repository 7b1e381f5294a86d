/*
 * Keeps a flattened form of a ScenarioData. The copy constructor and UpdateData both go through
 * SpecificCopy, which turns each unit, hexagon-index, score and replenishment list into a byte
 * array with BinaryTools.ListToBinary. SpecificCopy copies the per-faction TBP integers and enum
 * values as plain ints. The base class ScenarioDataParent gets its share first, through its
 * constructor or through UpdateCoreData, and only then are the specific fields filled in. As a
 * result, the BattleId parse reads whatever ExcelId the base step left. Every property is a
 * virtual get/set over a private field with no checks, so any value, null arrays included, can be
 * assigned directly.
 */
using System;


using GameRules;

namespace GameRules
{
    /// <summary>
    /// The Red and Blue TBP fields mirror each other one for one. Adding or removing one on a side
    /// needs the matching field, property, -1 default in the parameterless constructor and copy
    /// line in SpecificCopy, on both sides, to keep the two factions symmetrical.
    /// </summary>
    public class ScenarioDataDB : ScenarioDataParent
    {
        /// <summary>
        /// Neither constructor nor SpecificCopy sets this reference, so it stays null until
        /// something assigns it through MultiplayerGameReference.
        /// </summary>
        private MultiplayerGame multiplayerGameReference;

        /// <summary>
        /// Holds the faction as its integer enum value, cast to int in SpecificCopy. Reading it
        /// back as a faction needs the reverse cast.
        /// </summary>
        private int activeFaction;

        /// <summary>
        /// Each of these four arrays holds a UnitData list serialized by
        /// ListToBinary&lt;UnitData&gt;: the main units list, units to spawn, units in the
        /// reinforcement box and lost units.
        /// </summary>
        private byte[] binaryUnits;
        private byte[] binaryUnitsToSpawn;
        private byte[] binaryUnitsInReinforcementBox;
        private byte[] binaryLostUnits;
        /// <summary>
        /// Int lists copied from BlueHexagonIndexControledZone and RedHexagonIndexControledZone,
        /// serialized with ListToBinary&lt;int&gt;.
        /// </summary>
        private byte[] binaryBlueIndex;
        private byte[] binaryRedIndex;

        /// <summary>
        /// Whole per-faction score lists are kept, each serialized as an int list, not just one
        /// current score.
        /// </summary>
        private byte[] bluePlayerScoreBinary;
        private byte[] redPlayerScoreBinary;

        /// <summary>
        /// Only Blue's G1 and Red's G3 replenishment lists are stored, each from the ScenarioData
        /// int list of the same name.
        /// </summary>
        private byte[] blueG1ReplenishmentPoints;

        private byte[] redG3ReplenishmentPoints;

        /// <summary>
        /// The TBP unit lists are UnitData arrays like the unit fields above. The TBP integers that
        /// follow start at -1 in the parameterless constructor, not at 0.
        /// </summary>
        private byte[] tbpLostedUnits;
        private byte[] tbpUnitsListToRemove;
        private int tbpRedControledZoneCountDifference;
        private int tbpRedPlayerVictoryPointsLastTurn;
        private int tbpRedEnemyVictoryPointsLastTurn;
        private int tbpRedUnitCountSupplyHigh;
        private int tbpRedUnitCountSupplyMedium;
        private int tbpRedUnitCountSupplyLow;
        private int tbpRedDiffPoints;
        /// <summary>
        /// Holds the int value of scenarioData.TBPRedVictoryType, cast from its enum type in
        /// SpecificCopy.
        /// </summary>
        private int tbpRedVictoryType;
        private int tbpRedPlayerScore;
        private int tbpRedEnemyScore;
        /// <summary>
        /// Red replenishment points by type, serialized from an int list. Blue's counterpart is the
        /// last TBP field below.
        /// </summary>
        private byte[] tbpRedReplenishmentByTypePoints;


        private int tbpBlueControledZoneCountDifference;
        private int tbpBluePlayerVictoryPointsLastTurn;
        private int tbpBlueEnemyVictoryPointsLastTurn;
        private int tbpBlueUnitCountSupplyHigh;
        private int tbpBlueUnitCountSupplyMedium;
        private int tbpBlueUnitCountSupplyLow;
        private int tbpBlueDiffPoints;
        /// <summary>
        /// Holds the int value of scenarioData.TBPBlueVictoryType, cast from its enum type in
        /// SpecificCopy.
        /// </summary>
        private int tbpBlueVictoryType;
        private int tbpBluePlayerScore;
        private int tbpBlueEnemyScore;
        private byte[] tbpBlueReplenishmentByTypePoints;

        /// <summary>
        /// Not copied from ScenarioData but parsed from ExcelId. It keeps its earlier value, 0 on a
        /// new object, whenever ExcelId is null at parse time.
        /// </summary>
        private int battleId;

        #region Properties
        /// <summary>
        /// None of these accessors copy or validate. A byte array read or assigned through them is
        /// the same array object, so changing its contents changes this instance's data.
        /// </summary>
        public virtual MultiplayerGame MultiplayerGameReference
        {
            get { return this.multiplayerGameReference; }
            set { this.multiplayerGameReference = value; }
        }
        public virtual int ActiveFaction
        {
            get { return this.activeFaction; }
            set { this.activeFaction = value; }
        }
        public virtual byte[] BinaryUnits
        {
            get { return this.binaryUnits; }
            set { this.binaryUnits = value; }
        }

        public virtual byte[] BinaryUnitsToSpawn
        {
            get { return this.binaryUnitsToSpawn; }
            set { this.binaryUnitsToSpawn = value; }
        }

        public virtual byte[] BinaryUnitsInReinforcementBox
        {
            get { return this.binaryUnitsInReinforcementBox; }
            set { this.binaryUnitsInReinforcementBox = value; }
        }

        public virtual byte[] BinaryLostUnits
        {
            get { return this.binaryLostUnits; }
            set { this.binaryLostUnits = value; }
        }

        public virtual byte[] BinaryBlueIndex
        {
            get { return this.binaryBlueIndex; }
            set { this.binaryBlueIndex = value; }
        }

        public virtual byte[] BinaryRedIndex
        {
            get { return this.binaryRedIndex; }
            set { this.binaryRedIndex = value; }
        }
        public virtual byte[] BluePlayerScoreBinary
        {
            get { return this.bluePlayerScoreBinary; }
            set { this.bluePlayerScoreBinary = value; }
        }
        public virtual byte[] RedPlayerScoreBinary
        {
            get { return this.redPlayerScoreBinary; }
            set { this.redPlayerScoreBinary = value; }
        }
        public virtual byte[] BlueG1ReplenishmentPoints
        {
            get { return this.blueG1ReplenishmentPoints; }
            set { this.blueG1ReplenishmentPoints = value; }
        }
        public virtual byte[] RedG3ReplenishmentPoints
        {
            get { return this.redG3ReplenishmentPoints; }
            set { this.redG3ReplenishmentPoints = value; }
        }
        public virtual byte[] TBPLostedUnits
        {
            get { return this.tbpLostedUnits; }
            set { this.tbpLostedUnits = value; }
        }

        public virtual byte[] TBPUnitsListToRemove
        {
            get { return this.tbpUnitsListToRemove; }
            set { this.tbpUnitsListToRemove = value; }
        }
        public virtual Int32 TBPRedControledZoneCountDifference
        {
            get { return this.tbpRedControledZoneCountDifference; }
            set { this.tbpRedControledZoneCountDifference = value; }
        }
        public virtual Int32 TBPRedPlayerVictoryPointsLastTurn
        {
            get { return this.tbpRedPlayerVictoryPointsLastTurn; }
            set { this.tbpRedPlayerVictoryPointsLastTurn = value; }
        }
        public virtual Int32 TBPRedEnemyVictoryPointsLastTurn
        {
            get { return this.tbpRedEnemyVictoryPointsLastTurn; }
            set { this.tbpRedEnemyVictoryPointsLastTurn = value; }
        }
        public virtual Int32 TBPRedUnitCountSupplyHigh
        {
            get { return this.tbpRedUnitCountSupplyHigh; }
            set { this.tbpRedUnitCountSupplyHigh = value; }
        }
        public virtual Int32 TBPRedUnitCountSupplyMedium
        {
            get { return this.tbpRedUnitCountSupplyMedium; }
            set { this.tbpRedUnitCountSupplyMedium = value; }
        }
        public virtual Int32 TBPRedUnitCountSupplyLow
        {
            get { return this.tbpRedUnitCountSupplyLow; }
            set { this.tbpRedUnitCountSupplyLow = value; }
        }
        public virtual Int32 TBPRedDiffPoints
        {
            get { return this.tbpRedDiffPoints; }
            set { this.tbpRedDiffPoints = value; }
        }
        public virtual Int32 TBPRedVictoryType
        {
            get { return this.tbpRedVictoryType; }
            set { this.tbpRedVictoryType = value; }
        }
        public virtual Int32 TBPRedPlayerScore
        {
            get { return this.tbpRedPlayerScore; }
            set { this.tbpRedPlayerScore = value; }
        }
        public virtual Int32 TBPRedEnemyScore
        {
            get { return this.tbpRedEnemyScore; }
            set { this.tbpRedEnemyScore = value; }
        }
        public virtual byte[] TBPRedReplenishmentByTypePoints
        {
            get { return this.tbpRedReplenishmentByTypePoints; }
            set { this.tbpRedReplenishmentByTypePoints = value; }
        }

        public virtual Int32 TBPBlueControledZoneCountDifference
        {
            get { return this.tbpBlueControledZoneCountDifference; }
            set { this.tbpBlueControledZoneCountDifference = value; }
        }
        public virtual Int32 TBPBluePlayerVictoryPointsLastTurn
        {
            get { return this.tbpBluePlayerVictoryPointsLastTurn; }
            set { this.tbpBluePlayerVictoryPointsLastTurn = value; }
        }
        public virtual Int32 TBPBlueEnemyVictoryPointsLastTurn
        {
            get { return this.tbpBlueEnemyVictoryPointsLastTurn; }
            set { this.tbpBlueEnemyVictoryPointsLastTurn = value; }
        }
        public virtual Int32 TBPBlueUnitCountSupplyHigh
        {
            get { return this.tbpBlueUnitCountSupplyHigh; }
            set { this.tbpBlueUnitCountSupplyHigh = value; }
        }
        public virtual Int32 TBPBlueUnitCountSupplyMedium
        {
            get { return this.tbpBlueUnitCountSupplyMedium; }
            set { this.tbpBlueUnitCountSupplyMedium = value; }
        }
        public virtual Int32 TBPBlueUnitCountSupplyLow
        {
            get { return this.tbpBlueUnitCountSupplyLow; }
            set { this.tbpBlueUnitCountSupplyLow = value; }
        }
        public virtual Int32 TBPBlueDiffPoints
        {
            get { return this.tbpBlueDiffPoints; }
            set { this.tbpBlueDiffPoints = value; }
        }
        public virtual Int32 TBPBlueVictoryType
        {
            get { return this.tbpBlueVictoryType; }
            set { this.tbpBlueVictoryType = value; }
        }
        public virtual Int32 TBPBluePlayerScore
        {
            get { return this.tbpBluePlayerScore; }
            set { this.tbpBluePlayerScore = value; }
        }
        public virtual Int32 TBPBlueEnemyScore
        {
            get { return this.tbpBlueEnemyScore; }
            set { this.tbpBlueEnemyScore = value; }
        }
        public virtual byte[] TBPBlueReplenishmentByTypePoints
        {
            get { return this.tbpBlueReplenishmentByTypePoints; }
            set { this.tbpBlueReplenishmentByTypePoints = value; }
        }

        public virtual int BattleId
        {
            get { return this.battleId; }
            set { this.battleId = value; }
        }
        #endregion

        /// <summary>
        /// Sets every TBP integer to -1 instead of the default 0, which keeps a value never filled
        /// from a ScenarioData apart from a real zero count or score. All byte arrays stay null
        /// here.
        /// </summary>
        public ScenarioDataDB()
        {
            TBPRedControledZoneCountDifference = -1;
            TBPRedPlayerVictoryPointsLastTurn = -1;
            TBPRedEnemyVictoryPointsLastTurn = -1;
            TBPRedUnitCountSupplyHigh = -1;
            TBPRedUnitCountSupplyMedium = -1;
            TBPRedUnitCountSupplyLow = -1;
            TBPRedDiffPoints = -1;
            TBPRedVictoryType = -1;
            TBPRedPlayerScore = -1;
            TBPRedEnemyScore = -1;
            TBPBlueControledZoneCountDifference = -1;
            TBPBluePlayerVictoryPointsLastTurn = -1;
            TBPBlueEnemyVictoryPointsLastTurn = -1;
            TBPBlueUnitCountSupplyHigh = -1;
            TBPBlueUnitCountSupplyMedium = -1;
            TBPBlueUnitCountSupplyLow = -1;
            TBPBlueDiffPoints = -1;
            TBPBlueVictoryType = -1;
            TBPBluePlayerScore = -1;
            TBPBlueEnemyScore = -1;
            // ExcelId is inherited from the base class. When it is set, the three characters from
            // index 2 are parsed as BattleId: for example, "042" at positions 2 to 4 gives 42.
            // Int32.Parse throws if ExcelId is shorter than five characters or those characters
            // are not an integer.
            if (ExcelId != null)
            {
                BattleId = Int32.Parse(this.ExcelId.Substring(2, 3));
            }

        }

        /// <summary>
        /// The base constructor runs before this body, so everything it sets is already in place
        /// when SpecificCopy reads ExcelId for BattleId.
        /// </summary>
        public ScenarioDataDB(ScenarioData scenarioData)
            : base(scenarioData)
        {
            SpecificCopy(scenarioData);
        }

        #region Methods

        /// <summary>
        /// Overwrites every field from scenarioData except MultiplayerGameReference, and except
        /// BattleId when ExcelId is null. A null scenarioData fails on the first property read.
        /// </summary>
        private void SpecificCopy(ScenarioData scenarioData)
        {
            // The enum faction is stored as its int value so the field type stays a plain integer.
            ActiveFaction = (int)scenarioData.ActiveFaction;
            // Each list goes through ListToBinary with its element type, UnitData for unit lists
            // and int for index, score and replenishment lists; reading them back needs the same
            // element type.
            BinaryUnits = BinaryTools.ListToBinary<UnitData>(scenarioData.UnitsList);
            BinaryUnitsToSpawn = BinaryTools.ListToBinary<UnitData>(scenarioData.UnitsToSpawn);
            BinaryUnitsInReinforcementBox = BinaryTools.ListToBinary<UnitData>(scenarioData.UnitsInReinforcementBox);
            BinaryLostUnits = BinaryTools.ListToBinary<UnitData>(scenarioData.LostUnits);
            BinaryBlueIndex = BinaryTools.ListToBinary<int>(scenarioData.BlueHexagonIndexControledZone);
            BinaryRedIndex = BinaryTools.ListToBinary<int>(scenarioData.RedHexagonIndexControledZone);

            // Score lists are serialized whole, so every entry ScenarioData holds is kept, not
            // only the latest.
            BluePlayerScoreBinary = BinaryTools.ListToBinary<int>(scenarioData.BluePlayerScoreList);
            RedPlayerScoreBinary = BinaryTools.ListToBinary<int>(scenarioData.RedPlayerScoreList);

            BlueG1ReplenishmentPoints = BinaryTools.ListToBinary<int>(scenarioData.BlueG1ReplenishmentPoints);
            RedG3ReplenishmentPoints = BinaryTools.ListToBinary<int>(scenarioData.RedG3ReplenishmentPoints);
            TBPLostedUnits = BinaryTools.ListToBinary<UnitData>(scenarioData.TBPLostedUnits);
            TBPUnitsListToRemove = BinaryTools.ListToBinary<UnitData>(scenarioData.TBPUnitsListToRemove);
            // The TBP integers are copied as they are, so source values replace the -1 defaults
            // from the parameterless constructor.
            TBPRedControledZoneCountDifference = scenarioData.TBPRedControledZoneCountDifference;
            TBPRedPlayerVictoryPointsLastTurn = scenarioData.TBPRedPlayerVictoryPointsLastTurn;
            TBPRedEnemyVictoryPointsLastTurn = scenarioData.TBPRedEnemyVictoryPointsLastTurn;
            TBPRedUnitCountSupplyHigh = scenarioData.TBPRedUnitCountSupplyHigh;
            TBPRedUnitCountSupplyMedium = scenarioData.TBPRedUnitCountSupplyMedium;
            TBPRedUnitCountSupplyLow = scenarioData.TBPRedUnitCountSupplyLow;
            TBPRedDiffPoints = scenarioData.TBPRedDiffPoints;
            // The victory type is an enum on ScenarioData and is cast to int here, as on the Blue
            // side below.
            TBPRedVictoryType = (int)scenarioData.TBPRedVictoryType;
            TBPRedPlayerScore = scenarioData.TBPRedPlayerScore;
            TBPRedEnemyScore = scenarioData.TBPRedEnemyScore;
            TBPRedReplenishmentByTypePoints = BinaryTools.ListToBinary<int>(scenarioData.TBPRedReplenishmentByTypePoints);


            TBPBlueControledZoneCountDifference = scenarioData.TBPBlueControledZoneCountDifference;
            TBPBluePlayerVictoryPointsLastTurn = scenarioData.TBPBluePlayerVictoryPointsLastTurn;
            TBPBlueEnemyVictoryPointsLastTurn = scenarioData.TBPBlueEnemyVictoryPointsLastTurn;
            TBPBlueUnitCountSupplyHigh = scenarioData.TBPBlueUnitCountSupplyHigh;
            TBPBlueUnitCountSupplyMedium = scenarioData.TBPBlueUnitCountSupplyMedium;
            TBPBlueUnitCountSupplyLow = scenarioData.TBPBlueUnitCountSupplyLow;
            TBPBlueDiffPoints = scenarioData.TBPBlueDiffPoints;
            TBPBlueVictoryType = (int)scenarioData.TBPBlueVictoryType;
            TBPBluePlayerScore = scenarioData.TBPBluePlayerScore;
            TBPBlueEnemyScore = scenarioData.TBPBlueEnemyScore;
            TBPBlueReplenishmentByTypePoints = BinaryTools.ListToBinary<int>(scenarioData.TBPBlueReplenishmentByTypePoints);

            // Same BattleId rule as in the parameterless constructor. If ExcelId is null, BattleId
            // is left alone, so on UpdateData it can keep a value parsed from an earlier ExcelId.
            if (ExcelId != null)
            {
                BattleId = Int32.Parse(this.ExcelId.Substring(2, 3));
            }
        }

        /// <summary>
        /// Refreshes an existing instance in place rather than building a new one, so references
        /// held to this object see the new data.
        /// </summary>
        public virtual void UpdateData(ScenarioData scenarioData)
        {
            // The base core data is updated before SpecificCopy so that the BattleId parse reads
            // the ExcelId that results from this update.
            base.UpdateCoreData(scenarioData);
            SpecificCopy(scenarioData);
        }

        #endregion Methods

    }
}
