/*
 * Holds one unit: its identifier key into WBParametersData, position and orientation,
 * reinforcement data, supply and status enums, and per-impulsion data. Fixed values (asset names,
 * faction, base attack and defence, equipment) are not stored but read from WBParametersData each
 * time, by ExcelId and a column index. Changing turn and condition values are packed four bytes at
 * a time into the integers TurnInfo and UnitInfo; each property masks out its own byte and clamps
 * writes to 0–255, so values never spill into a neighbour.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    [Serializable]
    public class UnitData
    {

        /// <summary>
        /// Per-impulsion data read by GetMovementPoints; the constructors and
        /// CreateUnitImpulsionData each replace it with a fresh instance.
        /// </summary>
        public UnitImpulsionData m_unitImpulsionData;

        /// <summary>
        /// Fatigue and NbTurnsWithoutSupply write zero into the packed integers, which already
        /// start at zero.
        /// </summary>
        public UnitData()
        {
            Coordinates = new MapCoordinate();

            PossibleReinforcementZones = new List<char>();
            UnitState = ScenarioConstants.UnitState.Ok;
            SupplyLevel = ScenarioConstants.SupplyLevel.Ok;

            Fatigue = 0.0f;

            NbTurnsWithoutSupply = 0;

            NextImpulsionVisibility = StackVisibility.Invalid;

            m_unitImpulsionData = new UnitImpulsionData();
        }

        /// <summary>
        /// The packed TurnInfo and UnitInfo values are copied, so fatigue, life points, flags and
        /// turn numbers carry over. The reinforcement zone list is shared with the source, so
        /// changes to it show in both units. Impulsion data is not copied; the new unit gets an
        /// empty instance.
        /// </summary>
        public UnitData(UnitData data)
        {
            ExcelId = data.ExcelId;
            Orientation = data.Orientation;
            Coordinates = data.Coordinates;

            PossibleReinforcementZones = data.PossibleReinforcementZones;
            ReinforcementSpawnCoordinates = data.ReinforcementSpawnCoordinates;

            UnitState = data.UnitState;
            SupplyLevel = data.SupplyLevel;
            Status = data.Status;

            NextImpulsionVisibility = data.NextImpulsionVisibility;

            TurnInfo = data.TurnInfo;
            UnitInfo = data.UnitInfo;
            m_unitImpulsionData = new UnitImpulsionData();
        }

        /// <summary>
        /// Discards the current impulsion data and starts a fresh one.
        /// </summary>
        public void CreateUnitImpulsionData()
        {
            m_unitImpulsionData = new UnitImpulsionData();
        }


        /// <summary>
        /// Reads column 8, or column 12 when ExcelId contains "GRU".
        /// </summary>
        public string GetPieceAssetName(WBParametersData parametersData)
        {
            int idColumn = 8;

            if (ExcelId.Contains("GRU"))
                idColumn = 12;

            return parametersData.GetParameterString(ExcelId, idColumn);
        }


        /// <summary>
        /// A main equipment whose column 2 holds "H" takes its name from column 3; every other
        /// value takes column 4.
        /// </summary>
        public string Get2DProfileName(WBParametersData parametersData, UnitData unit, int mainEquipmentNumber, bool isHorizontalNeeded = false)
        {
            string mainEquipmentExcelId = GetMainEquipmentExcelId(parametersData, unit, mainEquipmentNumber);
            string orientationValue = parametersData.GetParameterString(mainEquipmentExcelId, 2);

            // If it is a horizontal FAMILY
            if (orientationValue.Equals("H"))
            {
                // Return the name of the horizontal struct value
                return parametersData.GetParameterString(mainEquipmentExcelId, 3);
            }

            // Otherwise, return the name of the vertical struct value
            return parametersData.GetParameterString(mainEquipmentExcelId, 4);
        }

        /// <summary>
        /// Equipment 1 is read from column 15 and equipment 2 from column 16 of the given unit's
        /// row; any other number returns an empty string without a lookup.
        /// </summary>
        public string GetMainEquipmentExcelId(WBParametersData parametersData, UnitData unit, int mainEquipmentNumber)
        {
            string mainEquipmentExcelId;

            switch (mainEquipmentNumber)
            {
                case 1:
                    mainEquipmentExcelId = parametersData.GetParameterString(unit.ExcelId, 15);
                    break;
                case 2:
                    mainEquipmentExcelId = parametersData.GetParameterString(unit.ExcelId, 16);
                    break;
                default:
                    return "";

            }

            return mainEquipmentExcelId;
        }


        /// <summary>
        /// Column 0 holds the faction letter: "B" gives Blue, "R" gives Red, and anything else
        /// gives Invalid.
        /// </summary>
        public ScenarioConstants.Faction GetUnitFaction(WBParametersData parametersData)
        {
            string faction = parametersData.GetParameterString(ExcelId, 0);

            if (faction.Equals("B"))
                return ScenarioConstants.Faction.Blue;
            else if (faction.Equals("R"))
                return ScenarioConstants.Faction.Red;

            return ScenarioConstants.Faction.Invalid;
        }


        
        public int GetUnitBaseAttack(WBParametersData parametersData)
        {
            return parametersData.GetParameterInt(ExcelId, 45);
        }
        

        

        public int GetUnitBaseDefense(WBParametersData parametersData)
        {
            return parametersData.GetParameterInt(ExcelId, 55);
        }



        /// <summary>
        /// The impulsion value is used only when it lies strictly between -1 and 200; otherwise 200
        /// is returned, e.g. 150 gives 150 while -1 or 250 gives 200.
        /// </summary>
        public float GetMovementPoints()
        {
            float baseValue = 200f;

            float tmp = m_unitImpulsionData.MovementPoints;
            if ( tmp > -1f && tmp < baseValue)
            {
                baseValue = tmp;
            }
            


            return baseValue;
        }


        /// <summary>
        /// ExcelId must be at least 14 characters long; the result is its first five characters, a
        /// fixed six-letter tag, then characters 11 to 13, e.g. "AAAAA______XYZ" gives
        /// "AAAAATRAGUNXYZ".
        /// </summary>
        public string GetFullNameLocalId()
        {
            return ExcelId.Substring(0, 5) + "TRAGUN" + ExcelId.Substring(11, 3); ;
        }

        /// <summary>
        /// Same slicing as GetFullNameLocalId with a different fixed tag.
        /// </summary>
        public string GetNameLocalId()
        {
            return ExcelId.Substring(0, 5) + "TRAGNS" + ExcelId.Substring(11, 3); ;
        }

        /// <summary>
        /// True only when column 5 of main equipment 1 holds exactly 1.
        /// </summary>
        public bool CanFireSamMissile(WBParametersData parametersData)
        {

            string mainEquipmentExcelId = GetMainEquipmentExcelId(parametersData, this, 1);
            return parametersData.GetParameterInt(mainEquipmentExcelId, 5) == 1;

        }


        /// <summary>
        /// Key for every parameter lookup in this class; the name-id methods also need it to be at
        /// least 14 characters long.
        /// </summary>
        public string ExcelId { get; set; }
        public MapOrientation Orientation { get; set; }
        public MapCoordinate Coordinates { get; set; }



        public MapCoordinate ReinforcementSpawnCoordinates { get; set; }
        public List<char> PossibleReinforcementZones { get; set; }
        public ScenarioConstants.UnitState UnitState { get; set; }
        public ScenarioConstants.SupplyLevel SupplyLevel { get; set; }
        public ScenarioConstants.UnitStatus Status { get; set; }

        public StackVisibility NextImpulsionVisibility { get; set; }

        /// <summary>
        /// Low byte of TurnInfo; writes are clamped to 0–255, e.g. 300 is stored as 255.
        /// </summary>
        public int NbTurnsWithoutSupply
        {
            get
            {
                return TurnInfo & (int)MultipleParamInfos.FirstParam;
            }
            set
            {
                int clampValue = WBMath.Clamp(value, 0, (int)MultipleParamInfos.FirstParam);
                TurnInfo &= ~(int)MultipleParamInfos.FirstParam;
                TurnInfo |= (clampValue << 0x0000);
            }
        }


        /// <summary>
        /// Second byte of TurnInfo, e.g. setting 3 stores 0x0300 within TurnInfo while the other
        /// bytes stay unchanged.
        /// </summary>
        public int StartingTurn
        {
            get
            {
                return (TurnInfo & (int)MultipleParamInfos.SecondParam) >> 0x0008;
            }
            set
            {
                int clampValue = WBMath.Clamp(value, 0, (int)MultipleParamInfos.FirstParam);
                TurnInfo &= ~(int)MultipleParamInfos.SecondParam;
                TurnInfo |= (clampValue << 0x0008);
            }
        }


        /// <summary>
        /// Third byte of TurnInfo, clamped to 0–255 like the others.
        /// </summary>
        public int LastUsedTurn
        {
            get
            {
                return (TurnInfo & (int)MultipleParamInfos.ThirdParam) >> 0x0010;
            }
            set
            {
                int clampValue = WBMath.Clamp(value, 0, (int)MultipleParamInfos.FirstParam);
                TurnInfo &= ~(int)MultipleParamInfos.ThirdParam;
                TurnInfo |= (clampValue << 0x0010);
            }
        }

        /// <summary>
        /// Top byte of TurnInfo. The getter shifts before masking because a value of 128 or more
        /// makes TurnInfo negative and the arithmetic shift fills with ones, which the mask then
        /// clears.
        /// </summary>
        public int AvailableTurn
        {
            get
            {
                return (TurnInfo >> 0x0018) & (int)MultipleParamInfos.FirstParam;
            }
            set
            {
                int clampValue = WBMath.Clamp(value, 0, (int)MultipleParamInfos.FirstParam);
                TurnInfo &= ~(int)MultipleParamInfos.FourthParam;
                TurnInfo |= (clampValue << 0x0018);
            }
        }



        /// <summary>
        /// Stored as whole hundredths in the low byte of UnitInfo, so the range is 0.00–2.55: 0.37
        /// is stored as 37, and 3.0 is clamped to 255 and reads back as 2.55.
        /// </summary>
        public float Fatigue
        {
            get
            {
                int tmp = UnitInfo & (int)MultipleParamInfos.FirstParam;
                return tmp / 100.0f;
            }
            set
            {

                int tmp = WBMath.Round(value * 100.0f);
                int clampValue = WBMath.Clamp(tmp, 0, (int)MultipleParamInfos.FirstParam);
                UnitInfo &= ~(int)MultipleParamInfos.FirstParam;
                UnitInfo |= (clampValue << 0x0000);
            }
        }


        /// <summary>
        /// Second byte of UnitInfo, whole values 0–255.
        /// </summary>
        public int CurrentLifePoint
        {
            get
            {
                return (UnitInfo & (int)MultipleParamInfos.SecondParam) >> 0x0008;
            }
            set
            {
                int clampValue = WBMath.Clamp(value, 0, (int)MultipleParamInfos.FirstParam);
                UnitInfo &= ~(int)MultipleParamInfos.SecondParam;
                UnitInfo |= (clampValue << 0x0008);
            }
        }

        /// <summary>
        /// Third byte of UnitInfo is used as a flag: the setter stores 0 or 1 and the getter treats
        /// any nonzero byte as true.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return ((UnitInfo & (int)MultipleParamInfos.ThirdParam) >> 0x0010) != 0;
            }
            set
            {
                int tmp = (value == true) ? 0x0001 : 0x0000;

                UnitInfo &= ~(int)MultipleParamInfos.ThirdParam;
                UnitInfo |= (tmp << 0x0010);
            }
        }

        /// <summary>
        /// Top byte of UnitInfo, the same 0-or-1 flag scheme as IsAvailable.
        /// </summary>
        public bool HasReplenished
        {
            get
            {
                return ((UnitInfo & (int)MultipleParamInfos.FourthParam) >> 0x0018) != 0;
            }
            set
            {
                int tmp = (value == true) ? 0x0001 : 0x0000;

                UnitInfo &= ~(int)MultipleParamInfos.FourthParam;
                UnitInfo |= (tmp << 0x0018);
            }
        }



        // Multiple parameters
        public int TurnInfo = 0x0000;
        /// <summary>
        /// Public fields, so direct writes bypass the per-byte clamping of the properties; both are
        /// copied by the copy constructor and serialized with the unit.
        /// </summary>
        public int UnitInfo = 0x0000;




        // Enums having multiple values in the same block
        private enum MultipleParamInfos
        {
            Zero = 0x00000000,      // 8-bit 0
            FirstParam = 0x000000FF,      // 8-bit mask
            SecondParam = 0x0000FF00,      // 8-bit mask
            ThirdParam = 0x00FF0000,      // 8-bit mask
            /// <summary>
            /// The top-byte mask exceeds int.MaxValue, so it needs an unchecked cast and is a
            /// negative int.
            /// </summary>
            FourthParam = unchecked((int)0xFF000000)       // 8-bit mask
        }
    }
}
