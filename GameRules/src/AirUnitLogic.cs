/*
 * Wraps one air unit's data and answers gameplay and display questions about it by reading the
 * unit's row, and its main equipment's row, from the scenario's parameter tables through
 * ScenarioLogic.ParametersData. The faction is looked up on first use and then cached.
 * Availability is recomputed by ComputeStartTurnAvailability, which writes the result into the
 * UnitData flag that IsAvailable reads back. Localisation and sound ids are built by splicing
 * fixed category codes into the unit's or equipment's 14-character Excel id.
 */
namespace GameRules
{
	using System;

	public class AirUnitLogic
	{
		private UnitData m_airUnitData;
		private ScenarioLogic m_scenarioLogic;

		private bool m_selected;
		
		/// <summary>
		/// Filled in lazily by Faction; the table lookup runs again on every read while this still
		/// equals Invalid.
		/// </summary>
		private ScenarioConstants.Faction m_faction;

		
		public AirUnitLogic(ScenarioLogic scenarioLogic, UnitData unitData)
		{
			m_scenarioLogic = scenarioLogic;
			m_airUnitData = unitData;
		}

		public UnitData AirUnitData
		{
			get
			{
				return m_airUnitData;
			}

			set
			{
				m_airUnitData = value;
			}
		}

		public WBParametersData ParametersData
		{
			get
			{
				if (m_scenarioLogic != null)
				{
					return m_scenarioLogic.ParametersData;
				}
				return null;
			}
		}
		
		/// <summary>
		/// Reads the Faction column of the unit's row and maps "B" to Blue and "R" to Red. Any
		/// other text leaves the cached value unchanged, so the lookup repeats on the next read.
		/// Throws when no unit data is set.
		/// </summary>
		public ScenarioConstants.Faction Faction
		{
			get
			{
				if(m_faction == ScenarioConstants.Faction.Invalid)
				{
					if (m_airUnitData == null)
					{
						throw new Exception("StackLogic> Error can't get stack faction when there is no unit in the stack");
					}
					
					string faction = this.ParametersData.GetParameterString(m_airUnitData.ExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.Faction);

					if (faction.Equals("B")) // Blue
					{
						m_faction = ScenarioConstants.Faction.Blue;
					}
					else if (faction.Equals("R")) // Red
					{
						m_faction = ScenarioConstants.Faction.Red;
					}					
				}
				return m_faction;
			}
		}

		public ScenarioLogic ScenarioLogic
		{
			get
			{
				return m_scenarioLogic;
			}
		}

		public bool Selected
		{
			get
			{
				return m_selected;
			}

			set
			{
				m_selected = value;
			}
		}

		/// <summary>
		/// A unit is an enemy whenever its faction differs from the faction currently active in the
		/// scenario.
		/// </summary>
		public bool IsEnemy()
		{
			return Faction != m_scenarioLogic.ScenarioDatas.ActiveFaction;
		}

		/// <summary>
		/// Starts from available and lets each later check only clear the flag, so a unit ends up
		/// available only if it passes every test. Both random draws below run on every call,
		/// whatever the earlier checks decided, so each call takes exactly two values from the
		/// scenario's random source.
		/// </summary>
		public void ComputeStartTurnAvailability()
		{
			m_airUnitData.IsAvailable = true;
			if (m_scenarioLogic.ScenarioDatas.CurrentTurn < this.AirUnitData.StartingTurn)
			{
				// Before its starting turn a unit stays unavailable, except when the displayed
				// turn is 1, where this check is waived.
				if (m_scenarioLogic.GetCurrentTurnDisplayed() != 1) // For game result
				{
					m_airUnitData.IsAvailable = false;
				}
			}

            // Check unit recovery namely number of avaiable turn between flight.
            int nbOfTurnBetweenFlight = this.GetNumberOfTurnBetweenFlight(this.m_airUnitData);
            // A LastUsedTurn of 0 counts as never flown. Example with 2 turns between flights and
            // LastUsedTurn 5: turn 7 gives 7 - 5 = 2 <= 2, so the unit is unavailable; turn 8
            // gives 3, so this check passes.
            if ((m_scenarioLogic.ScenarioDatas.CurrentTurn - this.AirUnitData.LastUsedTurn <= nbOfTurnBetweenFlight
                && this.AirUnitData.LastUsedTurn != 0)
                )
			{
                m_airUnitData.IsAvailable = false;
            }
            else if (m_airUnitData.CurrentLifePoint == 0)
            {
                // Only a unit that is not recovering and has zero life points is restored here,
                // and it gets its full LifePointMax.
                int nbLifeUnit = this.ParametersData.GetParameterInt(m_airUnitData.ExcelId,
                                              (int)WBParameterTemplate.EquipmentAircraftLines.LifePointMax);
                m_airUnitData.CurrentLifePoint = nbLifeUnit;                
            }

            // Weather Limitation

            float flightProbability = this.ParametersData.GetParameterFloat(m_airUnitData.ExcelId,
                                          (int)WBParameterTemplate.EquipmentAircraftLines.ProbabilityOf30A40A50Level + m_scenarioLogic.CurrentWeather - 1);
            // The column is offset by the weather: weather 1 reads ProbabilityOf30A40A50Level
            // itself, weather 2 the next column, and so on. A draw above that probability grounds
            // the unit.
            float random = m_scenarioLogic.GetRandom.NextSingle(true);
            if (random > flightProbability)
            {
                m_airUnitData.IsAvailable = false;
            }

            // Destruction Limitation
            float destructionProbability = this.ParametersData.GetParameterFloat(m_airUnitData.ExcelId,
                (int)WBParameterTemplate.EquipmentAircraftLines.DestructionProbability);

            // A draw below the destruction probability also marks the unit unavailable for this
            // turn.
            float destructionRandom = m_scenarioLogic.GetRandom.NextSingle(true);
            if (destructionRandom < destructionProbability)
            {
                m_airUnitData.IsAvailable = false;
            }            
		}
		
		public bool IsAvailable()
        {
            return m_airUnitData.IsAvailable;
        }


        public float GetGroundAttack()
        {
            float result = ParametersData.GetParameterFloat(m_airUnitData.ExcelId,
                (int)WBParameterTemplate.EquipmentAircraftLines.GroundAttack);
                
            return result;
        }

		public bool CanGroundAttack()
		{
			// Any positive GroundAttack value counts as the capability; zero or negative means
			// none. CanBombing applies the same rule to Bombing.
			return GetGroundAttack() > 0;
		}
        
        public float GetBombingValue()
        {
            float result = ParametersData.GetParameterFloat(m_airUnitData.ExcelId,
                                          (int)WBParameterTemplate.EquipmentAircraftLines.Bombing);            
            return result;
        }

		public bool CanBombing()
		{
			return GetBombingValue() > 0;
		}
		
		#region Unit Infos
        public string GetNameLocalId()
        {
            // Keeps the first five and the last three characters, which are the battle and line
            // parts under Parameter.PATTERN, and puts "TRAAUN" in place of the sheet and category.
            // For example, "WB001ABCDEF012" becomes "WB001TRAAUN012". An Excel id shorter than 14
            // characters throws.
            return AirUnitData.ExcelId.Substring(0,5) + "TRAAUN" + AirUnitData.ExcelId.Substring(11, 3);
        }        

        // unit parameters
        public string GetFullNameLocalId(UnitData unit)
        {
            return AirUnitData.ExcelId.Substring(0, 5) + "TRAAUN" + AirUnitData.ExcelId.Substring(11, 3);            
        }

        public string GetUnitDescriptionLocalId(UnitData unit)
		{
			// Same splice as the name id, with "TRAAUD" as the description category.
			return AirUnitData.ExcelId.Substring(0, 5) + "TRAAUD" + AirUnitData.ExcelId.Substring(11, 3);			
        }

        public string GetUnitMotherFormationLocalId(UnitData unit)
        {
            return null;            
        }

        public string GetMainEquipmentExcelId(UnitData unit)
        {
            // The unit row stores its main equipment's Excel id. The equipment lookups below use
            // that id as the row key for EquipmentAircraftLines columns.
            string mainEquipmentExcelId = ParametersData.GetParameterString(unit.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.NumberMaterielAircraft);            
            return mainEquipmentExcelId;
        }        

        public string Get3DAssetsName(UnitData unitData)
        {
            string mainEquipmentExcelId = GetMainEquipmentExcelId(unitData);
			return ParametersData.GetParameterString(mainEquipmentExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.Assets3DName);            
        }

        public string Get2DProfileName(bool isHorizontalNeeded = false)
        {            
            string mainEquipmentExcelId = GetMainEquipmentExcelId(m_airUnitData);
            string horizontal = ParametersData.GetParameterString(mainEquipmentExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.SilhouetteOrientation);            
			// Orientation "H" selects Silhouette1; any other value, including an empty cell,
			// selects Silhouette2.
			if (horizontal.Equals("H"))
            {
                return ParametersData.GetParameterString(mainEquipmentExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.Silhouette1);
            }
            else
            {
                return ParametersData.GetParameterString(mainEquipmentExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.Silhouette2);
            }            
        }

        public int GetNbOfUnavailabilityTurn()
        {
            return ParametersData.GetParameterInt(m_airUnitData.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.LostTurnNumber);
        }

        public string GetUnitSoundName(UnitData unit, SOUSME soundType)
        {
            string mainEquipmentExcelId = GetMainEquipmentExcelId(unit);
            // "0" is taken as "no main equipment" and yields null. The sound key is the battle
            // name, "SOUSME" and the equipment's three-character line number, and the column is
            // the sound type's enum value.
            if(mainEquipmentExcelId == "0")
                return null;
            return ParametersData.GetParameterString(m_scenarioLogic.BattleName + "SOUSME" + mainEquipmentExcelId.Substring(11, 3), (int)soundType); 
        }

        public bool Is2DProfileHorizontal(UnitData unit)
        {
            string mainEquipmentExcelId = GetMainEquipmentExcelId(unit);
            string horizontal = ParametersData.GetParameterString(mainEquipmentExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.SilhouetteOrientation);                    
            return horizontal.Equals("H");
        }

        public string GetMainEquipmentLocalId(UnitData unit)
        {
            string mainEquipmentExcelId = GetMainEquipmentExcelId(unit);
            // Same "0" rule as the sound lookup; otherwise "TRAMEN" is spliced in the way the unit
            // name id is built.
            if(mainEquipmentExcelId == "0")            
				return null;
            
			return mainEquipmentExcelId.Substring(0, 5) + "TRAMEN" + mainEquipmentExcelId.Substring(11, 3);            
        }

        public int GetEquipmentYearOfCommissioning(UnitData unit)
        {
            string mainEquipmentExcelId = GetMainEquipmentExcelId(unit);            
            int yearOfCommissioning = ParametersData.GetParameterInt(mainEquipmentExcelId, (int)WBParameterTemplate.EquipmentAircraftLines.YearOfCommissioning);
            // A year of 0 is reported as -1.
            if (yearOfCommissioning == 0)
            {
                return -1; // The game play cannot depend on reality
            }
            return yearOfCommissioning;             
        }

        public System.Collections.Generic.List<float> GetEquipmentAllDataFirstPart(UnitData unit, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit);
			System.Collections.Generic.List<float> elements = new System.Collections.Generic.List<float>();
			int startIndex = 0;
			int endIndex = 0;
			// Both ranges are read inclusively, so the list holds end - start + 1 values. The
			// metric set runs ConstraintOfLiftOff..Cost and the US set runs
			// EquivalentEnglishSpeed..EquipmentUSNPosition.
			if (!isUSMeasures)
			{
                startIndex = (int)WBParameterTemplate.EquipmentAircraftLines.ConstraintOfLiftOff;
                endIndex = (int)WBParameterTemplate.EquipmentAircraftLines.Cost;
			}
			else
			{
                startIndex = (int)WBParameterTemplate.EquipmentAircraftLines.EquivalentEnglishSpeed;
                endIndex = (int)WBParameterTemplate.EquipmentAircraftLines.EquipmentUSNPosition;
			}
			
			for (int i = startIndex; i <= endIndex; i++)
			{
				elements.Add(ParametersData.GetParameterFloatUnsafe(equipmentExcelId, i));
			}
            return elements;
        }

        public System.Collections.Generic.List<string> GetEquipmentAllDataSecondPart(UnitData unit)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit);
            System.Collections.Generic.List<string> elements = new System.Collections.Generic.List<string>();

            // Starts right after EquipmentUSNPosition, the last column of the US float range, and
            // runs through EquipmentWebName inclusive, returning the cells as text.
            for (int i = (int)WBParameterTemplate.EquipmentAircraftLines.EquipmentUSNPosition + 1; i <= (int)WBParameterTemplate.EquipmentAircraftLines.EquipmentWebName; i++)
            {
                elements.Add(this.ParametersData.GetParameterString(equipmentExcelId, i));
            }
            return elements;
        }

        public string GetUnitCountryFlagName(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.CountryFlag);
        }

        public string GetUnitFlagName(UnitData unit)
        {
			return ParametersData.GetParameterString(unit.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.Cockade);
        }

        public int GetNumberOfTurnBetweenFlight(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.NumberOfTurnBetweenFlight);
        }

        /// <summary>
        /// Reads the same Cockade column as GetUnitFlagName.
        /// </summary>
        public string GetUnitInsigna(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.Cockade);
        }        
		#endregion

        public bool IsRestricted(MapCoordinate target)
        {
            string zone = ParametersData.GetParameterString(AirUnitData.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.Area);
            int threshold = ParametersData.GetParameterInt(AirUnitData.ExcelId, (int)WBParameterTemplate.UnitAircraftLines.Threshold);
            // "E" is tested first, so a zone containing both letters behaves as east. East
            // restricts targets with x above the threshold and west those below it. With threshold
            // 10, x = 12 is restricted in an east zone, while x = 10 is restricted in neither. A
            // zone with neither letter restricts nothing.
            if (zone.Contains("E"))
            {
                return target.m_x > threshold;
            }
            else if (zone.Contains("W"))
            {
                return target.m_x < threshold;
            }
            return false;
        }
    }
}
