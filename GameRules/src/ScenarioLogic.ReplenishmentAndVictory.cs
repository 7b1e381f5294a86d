/*
 * Decides which of a faction's units may be replenished and by how many life points, keeps the
 * per-type replenishment pools, and turns scenario scores into victory levels and turn-beginning
 * panel data. Eligibility is layered: IsUnitBaseReplenishable runs the shared checks, and
 * IsUnitAutoReplenishable or IsUnitManualReplenishable add the rules for each mode.
 * LaunchAutomaticReplenishment and GetIAManualReplenishmentActions walk m_stacks through these
 * checks to build ReplenishmentAction results. InitializeTurnReplenishment resets the Blue and Red
 * pools in m_scenarioData, UseReplenishmentPoint draws them down, and
 * ComputeTurnBeginningPanelInfos snapshots them. LoadTurnBeginningPanelInfos only copies what the
 * last snapshot stored into m_TBPinfos, and victory thresholds and objectives come from parameters
 * keyed by the scenario's ExcelId.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    public partial class ScenarioLogic
    {
        //Replenishment

        /// <summary>
        /// Get current list of UnitType that can be autorefurbished
        /// </summary>
        /// <returns>List of UnitType</returns>
        public List<ScenarioConstants.UnitType> GetUnitTypesToAutoReplenishByFaction(ScenarioConstants.Faction faction)
        {
            // Starts empty and stays empty for a faction other than Blue or Red, because neither
            // branch below runs and the loop has nothing to cast.
            List<ScenarioConstants.UnitType> unitTypesToAutoRefurbish = new List<ScenarioConstants.UnitType>();
            List<int> parameterIntList = new List<int>();

            if (faction == ScenarioConstants.Faction.Blue)
            {
                parameterIntList = m_parametersData.GetParameterIntList(m_scenarioData.ExcelId + "REP007", 1);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                parameterIntList = m_parametersData.GetParameterIntList(m_scenarioData.ExcelId + "REP017", 1);
            }

            // Each integer is cast straight to UnitType by its numeric value, so the order and any
            // repeats in the parameter list carry through to the result.
            foreach (int unitTypeID in parameterIntList)
            {
                unitTypesToAutoRefurbish.Add((ScenarioConstants.UnitType)unitTypeID);
            }

            return unitTypesToAutoRefurbish;
        }

        /// <summary>
        /// Reads one integer flag for the faction. Any non-zero value counts as activated, and a
        /// faction other than Blue or Red returns false.
        /// </summary>
        public bool IsUnitReplenishedActivatedByFaction(ScenarioConstants.Faction faction)
        {
            bool value = false;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                value = (m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "REP008", 1) != 0 ? true : false);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                value = (m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "REP018", 1) != 0 ? true : false);
            }

            return value;
        }

        /// <summary>
        /// Launch the automatic replenishment system for the current scenario
        /// </summary>
        public List<ReplenishmentAction> LaunchAutomaticReplenishment(ScenarioConstants.Faction faction)
        {
            // Outside Automatic mode this empty list is returned, so callers can iterate the
            // result without checking the mode first.
            List<ReplenishmentAction> currentScenarioReplenishment = new List<ReplenishmentAction>();

            if (GetReplenishmentModeForFaction(faction) == ScenarioConstants.ReplenishmentMode.Automatic)
            {
                // The percentage is read once and applied to each eligible unit's base life points
                // from its stack. For example, 0.25 × 12 gives 3 points, rounded by WBMath.Round.
                // Unlike manual mode, the amount is not capped by the life points the unit is
                // actually missing.
                float maxLPReplenishedPercentageByTurn = GetMaxLPReplenishedPercentageByTurnForFaction(faction);

                foreach (StackLogic stack in m_stacks)
                {
                    if (stack.GetStackFaction() == faction)
                    {
                        foreach (UnitData unit in stack.Units)
                        {
                            if (IsUnitAutoReplenishable(unit, faction) == ScenarioConstants.NoReplenishmentReason.OkToReplenish)
                            {
                                // Each action names exactly one unit by its ExcelId. It is built
                                // with a new, default MapCoordinate rather than the unit's
                                // coordinates.
                                List<string> unitIds = new List<string>();
                                unitIds.Add(unit.ExcelId);

                                ReplenishmentAction currentUnitReplenishment = new ReplenishmentAction(new MapCoordinate(), unitIds, WBMath.Round(maxLPReplenishedPercentageByTurn * stack.GetBaseLifePoints(unit)));
                                currentScenarioReplenishment.Add(currentUnitReplenishment);
                            }
                        }
                    }
                }
            }

            return currentScenarioReplenishment;
        }

        public Dictionary<string, ReplenishmentAction> GetIAManualReplenishmentActions(ScenarioConstants.Faction faction)
        {
            // Keyed by unit ExcelId. Dictionary.Add throws if the same ExcelId turns up twice
            // among the faction's stacks.
            Dictionary<string, ReplenishmentAction> actions = new Dictionary<string, ReplenishmentAction>();

            // Only ManualUnitTypes mode produces actions; in any other mode the empty dictionary
            // is returned.
            if (GetReplenishmentModeForFaction(faction) == ScenarioConstants.ReplenishmentMode.ManualUnitTypes)
            {
                List<int> replenishmentPointsByType;

                // Any faction other than Blue reads the Red pool. The pool is copied and never
                // decremented here, so every eligible unit is sized against the full remaining
                // points of its type. Deducting points is done separately by
                // UseReplenishmentPoint.
                if (faction == ScenarioConstants.Faction.Blue)
                {
                    replenishmentPointsByType = new List<int>(m_scenarioData.BlueG1ReplenishmentPoints);
                }
                else
                {
                    replenishmentPointsByType = new List<int>(m_scenarioData.RedG3ReplenishmentPoints);
                }

                WBDebug.Log("*** REPLENISHMENT ", false);

                foreach (int value in replenishmentPointsByType)
                {
                    WBDebug.Log("*** replenishmentPointsByType " + value, false);
                }

                float maxLPReplenishedPercentageByTurn = GetMaxLPReplenishedPercentageByTurnForFaction(faction);

                foreach (StackLogic stack in m_stacks)
                {
                    if (stack.GetStackFaction() == faction)
                    {
                        foreach (UnitData unit in stack.Units)
                        {
                            // The pool index is the UnitType value minus one, so type values 1 to
                            // 4 map to slots 0 to 3. A slot that InitializeTurnReplenishment set
                            // to -1 fails the > 0 test in the same way as an exhausted slot.
                            if (IsUnitManualReplenishable(unit, faction) == ScenarioConstants.NoReplenishmentReason.OkToReplenish)
                            {
                                // Get the type of the current unit and check if we still have replenishment points available for that type
                                if (replenishmentPointsByType[(int)stack.GetUnitType(unit) - 1] > 0)
                                {
                                    // Get the smallest value between remaining replenishment points and needed life points
                                    int valueToReplenish = Math.Min(replenishmentPointsByType[(int)stack.GetUnitType(unit) - 1], ((stack.GetBaseLifePoints(unit)) - (int)unit.CurrentLifePoint));

                                    List<string> unitIds = new List<string>();
                                    unitIds.Add(unit.ExcelId);

                                    // With pool 5, base 10 and current life 7, the action carries
                                    // min(5, 3) = 3 points; with pool 2 it carries 2.
                                    // CurrentLifePoint is cast to int before the subtraction.
                                    ReplenishmentAction currentUnitReplenishment = new ReplenishmentAction(new MapCoordinate(), unitIds, valueToReplenish);

                                    actions.Add(unit.ExcelId, currentUnitReplenishment);

                                    WBDebug.Log("**** replenishment IA action created : " + unit.ExcelId + " replenishment points : " + valueToReplenish, true);
                                }
                            }
                        }
                    }
                }
            }

            return actions;
        }

        /// <summary>
        /// Shared eligibility test behind both the automatic and manual checks. It returns the
        /// first failing reason in a fixed order: availability, already replenished, unit flag,
        /// supply, enemy zone of control, then the life-point ceiling. OkToReplenish comes back
        /// only when every check passes.
        /// </summary>
        public ScenarioConstants.NoReplenishmentReason IsUnitBaseReplenishable(UnitData unit, ScenarioConstants.Faction faction)
        {
            ScenarioConstants.NoReplenishmentReason returnValue = ScenarioConstants.NoReplenishmentReason.Invalid;

            if (unit.IsAvailable == false)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.NotAvailable;
                return returnValue;
            }

            if (unit.HasReplenished == true)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.HasReplenished;
                return returnValue;
            }

            // IsUnitReplenishable reads a per-unit parameter flag, and zero means the unit can
            // never be replenished.
            if (IsUnitReplenishable(unit) == false)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.UnableToReplenish;
                return returnValue;
            }

            // Supply is only checked while a supply mode is active. A unit at NoSupply, or a
            // faction whose minimum is Invalid, yields Invalid rather than SupplyLevelToLow.
            if (m_supplyMode != ScenarioConstants.SupplyMode.NoSupplyMode)
            {
                ScenarioConstants.SupplyLevel currentMinSupply = GetMinSupplyForReplenishForFaction(faction);

                if (unit.SupplyLevel != ScenarioConstants.SupplyLevel.NoSupply && currentMinSupply != ScenarioConstants.SupplyLevel.Invalid)
                {
                    // The enum's underlying values are compared. A SupplyLevel value above the
                    // faction's minimum is rejected, and an equal value passes.
                    if (unit.SupplyLevel > currentMinSupply)
                    {
                        returnValue = ScenarioConstants.NoReplenishmentReason.SupplyLevelToLow;
                        return returnValue;
                    }
                }
                else
                {
                    returnValue = ScenarioConstants.NoReplenishmentReason.Invalid;
                    return returnValue;
                }
            }

            // When the faction may not replenish inside an enemy zone of control, the unit's hex
            // is looked up and any enemy ZoC owner blocks it. Red checks Blue owners and Blue
            // checks Red owners; && binds tighter than ||, so each faction is paired with its own
            // test.
            if (CanReplenishInZoCByFaction(faction) == false)
            {
                if (faction == ScenarioConstants.Faction.Red && LogicMap.GetHexagonByGridCoord(unit.Coordinates).stackLogicZocOwnerBlue.Count > 0 ||
                    faction == ScenarioConstants.Faction.Blue && LogicMap.GetHexagonByGridCoord(unit.Coordinates).stackLogicZocOwnerRed.Count > 0)
                {
                    returnValue = ScenarioConstants.NoReplenishmentReason.EnemyZoC;
                    return returnValue;
                }
            }

            // Ceiling check: with a 0.75 maximum and 10 base life points, Floor(7.5) = 7. A unit
            // at 7 or more life points is TooMuchLP, and one at 6 passes. Base life points come
            // from the unit's own parameter row here.
            float maximumLPPercentToReplenish = GetMaximumLPPercentToReplenishByFaction(faction);
            int baseLifePoints = ParametersData.GetParameterInt(unit.ExcelId, 25);

            if (Math.Floor(maximumLPPercentToReplenish * baseLifePoints) <= unit.CurrentLifePoint)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.TooMuchLP;
                return returnValue;
            }

            returnValue = ScenarioConstants.NoReplenishmentReason.OkToReplenish;

            return returnValue;
        }

        /// <summary>
        /// Adds the automatic-mode rule on top of the base checks: the unit's type, read from its
        /// parameter row and cast to UnitType, must appear in the faction's auto-replenish list.
        /// </summary>
        public ScenarioConstants.NoReplenishmentReason IsUnitAutoReplenishable(UnitData unit, ScenarioConstants.Faction faction)
        {
            ScenarioConstants.NoReplenishmentReason returnValue = IsUnitBaseReplenishable(unit, faction);

            if (returnValue != ScenarioConstants.NoReplenishmentReason.OkToReplenish)
            {
                return returnValue;
            }

            switch (GetReplenishmentConstraintsForFaction(faction))
            {
                case ScenarioConstants.ReplenishmentConstraints.NoConstraints:
                    break;
                case ScenarioConstants.ReplenishmentConstraints.NoAttack:
                    break;
                case ScenarioConstants.ReplenishmentConstraints.NoAttackNoMove:
                    break;
            }

            // The type list is rebuilt from parameters on every call, which means once per unit
            // during LaunchAutomaticReplenishment.
            List<ScenarioConstants.UnitType> unitTypesToAutoReplenish = GetUnitTypesToAutoReplenishByFaction(faction);
            ScenarioConstants.UnitType unitType = (ScenarioConstants.UnitType)ParametersData.GetParameterInt(unit.ExcelId, 4);

            if (unitTypesToAutoReplenish.Contains(unitType) == false)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.UnitTypeNotAutoReplenished;
                return returnValue;
            }


            return returnValue;
        }

        /// <summary>
        /// Adds the manual-mode rules to the base checks. A unit whose impulsion data records an
        /// attack is rejected under any constraint, while one that has moved is rejected only under
        /// NoAttackNoMove.
        /// </summary>
        public ScenarioConstants.NoReplenishmentReason IsUnitManualReplenishable(UnitData unit, ScenarioConstants.Faction faction)
        {
            ScenarioConstants.NoReplenishmentReason returnValue = IsUnitBaseReplenishable(unit, faction);

            if (returnValue != ScenarioConstants.NoReplenishmentReason.OkToReplenish)
            {
                return returnValue;
            }

            if (unit.m_unitImpulsionData.HasAlreadyAttack == true)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.HasAttack;
                return returnValue;
            }

            if (GetReplenishmentConstraintsForFaction(faction) == ScenarioConstants.ReplenishmentConstraints.NoAttackNoMove && unit.m_unitImpulsionData.HasMove == true)
            {
                returnValue = ScenarioConstants.NoReplenishmentReason.HasMove;
                return returnValue;
            }

            return returnValue;
        }

        /// <summary>
        /// A zero parameter value means the unit cannot be replenished, and any other value means
        /// it can.
        /// </summary>
        public bool IsUnitReplenishable(UnitData unit)
        {
            return 0 == m_parametersData.GetParameterInt(unit.ExcelId, 26) ? false : true;
        }

        /// <summary>
        /// Clears every unit's HasReplenished flag across all stacks, then rebuilds both factions'
        /// four per-type pools from the current turn's plan row. GetIAManualReplenishmentActions
        /// and UseReplenishmentPoint read these pools afterward.
        /// </summary>
        public void InitializeTurnReplenishment()
        {
            foreach (StackLogic stack in Stacks)
            {
                foreach (UnitData unit in stack.Units)
                {
                    unit.HasReplenished = false;
                }
            }

            // The plan key joins the battle and scenario name, a fixed infix and the displayed
            // turn padded to three digits; turn 7 gives a key ending in DPT007.
            string planCode = ScenarioDataHelper.GetBattleAndScenarioName(m_scenarioData.ExcelId) + "DPT" + GetCurrentTurnDisplayed().ToString("D3");

            // Blue slot i is column i plus column i + 4, covering columns 0 to 7. For example,
            // column 0 = 3 and column 4 = 2 give Blue slot 0 five points.
            m_scenarioData.BlueG1ReplenishmentPoints[0] = m_parametersData.GetParameterInt(planCode, 0) + m_parametersData.GetParameterInt(planCode, 4);
            m_scenarioData.BlueG1ReplenishmentPoints[1] = m_parametersData.GetParameterInt(planCode, 1) + m_parametersData.GetParameterInt(planCode, 5);
            m_scenarioData.BlueG1ReplenishmentPoints[2] = m_parametersData.GetParameterInt(planCode, 2) + m_parametersData.GetParameterInt(planCode, 6);
            m_scenarioData.BlueG1ReplenishmentPoints[3] = m_parametersData.GetParameterInt(planCode, 3) + m_parametersData.GetParameterInt(planCode, 7);

            // A zero total is stored as -1. Such a slot then fails both the > 0 test in
            // GetIAManualReplenishmentActions and the >= test in UseReplenishmentPoint for any
            // non-negative request.
            for (int i = 0; i < 4; i++)
            {
                if (m_scenarioData.BlueG1ReplenishmentPoints[i] == 0)
                    m_scenarioData.BlueG1ReplenishmentPoints[i] = -1;
            }

            // Red slot i is column i + 8 plus column i + 12, covering columns 8 to 15.
            m_scenarioData.RedG3ReplenishmentPoints[0] = m_parametersData.GetParameterInt(planCode, 8) + m_parametersData.GetParameterInt(planCode, 12);
            m_scenarioData.RedG3ReplenishmentPoints[1] = m_parametersData.GetParameterInt(planCode, 9) + m_parametersData.GetParameterInt(planCode, 13);
            m_scenarioData.RedG3ReplenishmentPoints[2] = m_parametersData.GetParameterInt(planCode, 10) + m_parametersData.GetParameterInt(planCode, 14);
            m_scenarioData.RedG3ReplenishmentPoints[3] = m_parametersData.GetParameterInt(planCode, 11) + m_parametersData.GetParameterInt(planCode, 15);

            for (int i = 0; i < 4; i++)
            {
                if (m_scenarioData.RedG3ReplenishmentPoints[i] == 0)
                    m_scenarioData.RedG3ReplenishmentPoints[i] = -1;
            }
        }

        /// <summary>
        /// Deducts nbPoints from the faction's slot for unitType (the UnitType value minus one),
        /// but only if the slot holds at least that many. Otherwise the slot is left unchanged and
        /// false is returned, and any faction other than Blue uses the Red pool. For example, slot
        /// 5 with a request of 3 leaves 2 and returns true, while a request of 6 returns false.
        /// </summary>
        public bool UseReplenishmentPoint(ScenarioConstants.UnitType unitType, ScenarioConstants.Faction faction, int nbPoints)
        {
            if (faction == ScenarioConstants.Faction.Blue)
            {
                if (m_scenarioData.BlueG1ReplenishmentPoints[(int)unitType - 1] >= nbPoints)
                    m_scenarioData.BlueG1ReplenishmentPoints[(int)unitType - 1] = m_scenarioData.BlueG1ReplenishmentPoints[(int)unitType - 1] - nbPoints;
                else
                    return false;
            }
            else
            {
                if (m_scenarioData.RedG3ReplenishmentPoints[(int)unitType - 1] >= nbPoints)
                    m_scenarioData.RedG3ReplenishmentPoints[(int)unitType - 1] = m_scenarioData.RedG3ReplenishmentPoints[(int)unitType - 1] - nbPoints;
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Maps each of the four unit types to a localization key prefixed with BattleName; any
        /// other value returns null.
        /// </summary>
        public string GetUnitTypeLocalId(ScenarioConstants.UnitType type)
        {
            switch (type)
            {
                case ScenarioConstants.UnitType.Type1:
                    return BattleName + "TRAGEN008";
                case ScenarioConstants.UnitType.Type2:
                    return BattleName + "TRAGEN009";
                case ScenarioConstants.UnitType.Type3:
                    return BattleName + "TRAGEN010";
                case ScenarioConstants.UnitType.Type4:
                    return BattleName + "TRAGEN011";
            }

            return null;
        }

        public TBPInfos TBPinfos
        {
            get { return m_TBPinfos; }
        }

        /// <summary>
        /// Builds a per-turn key from BattleName, a fixed infix and CurrentTurn padded to three
        /// digits, so turn 12 ends in 012.
        /// </summary>
        public string GetTurnDateAndHourExcelId()
        {
            return BattleName + "TRATDH" + ScenarioDatas.CurrentTurn.ToString("000");
        }

        /// <summary>
        /// Returns only the key string built from the battle and scenario name; no parameter value
        /// is looked up here.
        /// </summary>
        public string GetMaxDisplayedVictoryPoints()
        {
            return ScenarioDataHelper.GetBattleAndScenarioName(m_scenarioData.ExcelId) + "VIC008";
        }

        /// <summary>
        /// Gives, as text, the points the player still needs for the next level: that level's
        /// threshold minus the current player-minus-enemy difference. Draw and Loose both measure
        /// against the VIC007 threshold, and Decisive or any unlisted type returns an empty string.
        /// For example, a threshold of 20 with a difference of 12 gives "8".
        /// </summary>
        public string PointsDifferenceWithNextLevel()
        {
            string victoryPointsDifference;

            switch (GetVictoryType())
            {
                case EndGameType.Decisive_victory:
                    victoryPointsDifference = ""; ;
                    break;

                case EndGameType.Tactical_victory:
                    victoryPointsDifference = ((m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1)) - GetVictoryPointsDifference()).ToString();
                    break;

                case EndGameType.Minor_victory:
                    victoryPointsDifference = ((m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC006", 1)) - GetVictoryPointsDifference()).ToString();
                    break;

                case EndGameType.Loose:
                    victoryPointsDifference = ((m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC007", 1)) - GetVictoryPointsDifference()).ToString();
                    break;

                case EndGameType.Draw:
                    victoryPointsDifference = ((m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC007", 1)) - GetVictoryPointsDifference()).ToString();
                    break;

                default:
                    victoryPointsDifference = "";
                    break;
            }

            return victoryPointsDifference;
        }

        /// <summary>
        /// Steps one level up the ladder used by GetVictoryType. Loose and Draw both lead to
        /// Minor_victory, and Decisive or any unlisted type yields Invalid.
        /// </summary>
        public EndGameType NextVictoryType()
        {
            EndGameType current;
            switch (GetVictoryType())
            {
                case EndGameType.Decisive_victory:
                    current = EndGameType.Invalid;
                    break;
                case EndGameType.Tactical_victory:
                    current = EndGameType.Decisive_victory;
                    break;
                case EndGameType.Minor_victory:
                    current = EndGameType.Tactical_victory;
                    break;
                case EndGameType.Loose:
                    current = EndGameType.Minor_victory;
                    break;
                case EndGameType.Draw:
                    current = EndGameType.Minor_victory;
                    break;

                default:
                    current = EndGameType.Invalid;
                    break;
            }

            return current;
        }

        /// <summary>
        /// Counts units in the given faction's stacks whose SupplyLevel equals the argument
        /// exactly; each call scans all stacks once.
        /// </summary>
        public int GetUnitCountWithSupplyLevel(ScenarioConstants.Faction faction, ScenarioConstants.SupplyLevel supplyLevel)
        {
            // Get unit count for current faction with a supply level equal to supplyLevel parameter
            int count = 0;

            foreach (StackLogic stack in m_stacks)
            {
                if (stack.GetStackFaction() == faction)
                {
                    foreach (UnitData unit in stack.Units)
                    {
                        if (unit.SupplyLevel == supplyLevel)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        public int GetUnitCountSupplyHigh(ScenarioConstants.Faction faction)
        {
            int countSupplyLevelHigh = 0;

            countSupplyLevelHigh += GetUnitCountWithSupplyLevel(faction, ScenarioConstants.SupplyLevel.Ok);

            return countSupplyLevelHigh;
        }

        public int GetUnitCountSupplyMedium(ScenarioConstants.Faction faction)
        {
            int countSupplyLevelMedium = 0;

            countSupplyLevelMedium += GetUnitCountWithSupplyLevel(faction, ScenarioConstants.SupplyLevel.Medium);

            return countSupplyLevelMedium;
        }

        /// <summary>
        /// The low count groups three levels (Low, VeryLow and NoSupply), so the faction is scanned
        /// three times. A unit at any level outside the high, medium and low groups is counted by
        /// none of the three totals.
        /// </summary>
        public int GetUnitCountSupplyLow(ScenarioConstants.Faction faction)
        {
            int countSupplyLevelLow = 0;

            countSupplyLevelLow += GetUnitCountWithSupplyLevel(faction, ScenarioConstants.SupplyLevel.Low);
            countSupplyLevelLow += GetUnitCountWithSupplyLevel(faction, ScenarioConstants.SupplyLevel.VeryLow);
            countSupplyLevelLow += GetUnitCountWithSupplyLevel(faction, ScenarioConstants.SupplyLevel.NoSupply);

            return countSupplyLevelLow;
        }

        /// <summary>
        /// Snapshots both factions at once, each with player and enemy swapped. The lost-unit and
        /// to-remove lists are copied into new lists, so later changes to the source lists don't
        /// alter the snapshot.
        /// </summary>
        public void ComputeTurnBeginningPanelInfos()
        {
            // Compute all variables needed for TBP
            m_scenarioData.TBPLostedUnits = new List<UnitData>(ScenarioDatas.LostUnits);
            m_scenarioData.TBPUnitsListToRemove = new List<UnitData>(UnitsListToRemove);

            m_scenarioData.TBPRedControledZoneCountDifference = ControledZoneCountDifference(ScenarioConstants.Faction.Red);
            m_scenarioData.TBPRedPlayerVictoryPointsLastTurn = ScenarioDatas.VictoryPointsLastTurnRed;
            m_scenarioData.TBPRedEnemyVictoryPointsLastTurn = ScenarioDatas.VictoryPointsLastTurnBlue;
            m_scenarioData.TBPRedUnitCountSupplyHigh = GetUnitCountSupplyHigh(ScenarioConstants.Faction.Red);
            m_scenarioData.TBPRedUnitCountSupplyMedium = GetUnitCountSupplyMedium(ScenarioConstants.Faction.Red);
            m_scenarioData.TBPRedUnitCountSupplyLow = GetUnitCountSupplyLow(ScenarioConstants.Faction.Red);
            // GetVictoryPointsDifference and GetVictoryType work relative to
            // m_scenarioData.PlayerFaction. The int cast truncates toward zero, so 4.9 becomes 4
            // and -4.9 becomes -4.
            m_scenarioData.TBPRedDiffPoints = (int)GetVictoryPointsDifference();
            m_scenarioData.TBPRedVictoryType = GetVictoryType();
            m_scenarioData.TBPRedPlayerScore = ScenarioDatas.Scores[ScenarioConstants.Faction.Red].TotalVictoryPoint;
            m_scenarioData.TBPRedEnemyScore = ScenarioDatas.Scores[ScenarioConstants.Faction.Blue].TotalVictoryPoint;
            // The pool is copied by value, so deductions made after this call leave the snapshot
            // unchanged.
            m_scenarioData.TBPRedReplenishmentByTypePoints = new List<int>(ScenarioDatas.RedG3ReplenishmentPoints);

            m_scenarioData.TBPBlueControledZoneCountDifference = ControledZoneCountDifference(ScenarioConstants.Faction.Blue);
            m_scenarioData.TBPBluePlayerVictoryPointsLastTurn = ScenarioDatas.VictoryPointsLastTurnBlue;
            m_scenarioData.TBPBlueEnemyVictoryPointsLastTurn = ScenarioDatas.VictoryPointsLastTurnRed;
            m_scenarioData.TBPBlueUnitCountSupplyHigh = GetUnitCountSupplyHigh(ScenarioConstants.Faction.Blue);
            m_scenarioData.TBPBlueUnitCountSupplyMedium = GetUnitCountSupplyMedium(ScenarioConstants.Faction.Blue);
            m_scenarioData.TBPBlueUnitCountSupplyLow = GetUnitCountSupplyLow(ScenarioConstants.Faction.Blue);
            m_scenarioData.TBPBlueDiffPoints = (int)GetVictoryPointsDifference();
            m_scenarioData.TBPBlueVictoryType = GetVictoryType();
            m_scenarioData.TBPBluePlayerScore = ScenarioDatas.Scores[ScenarioConstants.Faction.Blue].TotalVictoryPoint;
            m_scenarioData.TBPBlueEnemyScore = ScenarioDatas.Scores[ScenarioConstants.Faction.Red].TotalVictoryPoint;
            m_scenarioData.TBPBlueReplenishmentByTypePoints = new List<int>(ScenarioDatas.BlueG1ReplenishmentPoints);
        }

        /// <summary>
        /// Copies the stored snapshot for one faction into m_TBPinfos, and any faction other than
        /// Red gets the Blue values. The lost-unit and to-remove lists are assigned by reference,
        /// so both factions' views share the same list objects.
        /// </summary>
        public void LoadTurnBeginningPanelInfos(ScenarioConstants.Faction faction)
        {
            // Load in TBPinfos all the variables for TBP
            if (faction == ScenarioConstants.Faction.Red)
            {
                m_TBPinfos.ControledZoneCountDifference = m_scenarioData.TBPRedControledZoneCountDifference;
                m_TBPinfos.LostedUnits = m_scenarioData.TBPLostedUnits;
                m_TBPinfos.PlayerVictoryPointsLastTurn = m_scenarioData.TBPRedPlayerVictoryPointsLastTurn;
                m_TBPinfos.EnemyVictoryPointsLastTurn = m_scenarioData.TBPRedEnemyVictoryPointsLastTurn;
                m_TBPinfos.UnitCountSupplyHigh = m_scenarioData.TBPRedUnitCountSupplyHigh;
                m_TBPinfos.UnitCountSupplyMedium = m_scenarioData.TBPRedUnitCountSupplyMedium;
                m_TBPinfos.UnitCountSupplyLow = m_scenarioData.TBPRedUnitCountSupplyLow;
                m_TBPinfos.UnitsListToRemove = m_scenarioData.TBPUnitsListToRemove;
                m_TBPinfos.DiffPoints = m_scenarioData.TBPRedDiffPoints;
                m_TBPinfos.VictoryType = m_scenarioData.TBPRedVictoryType;
                m_TBPinfos.PlayerScore = m_scenarioData.TBPRedPlayerScore;
                m_TBPinfos.EnemyScore = m_scenarioData.TBPRedEnemyScore;
                m_TBPinfos.ReplenishmentByTypePoints = m_scenarioData.TBPRedReplenishmentByTypePoints;

            }
            else
            {
                m_TBPinfos.ControledZoneCountDifference = m_scenarioData.TBPBlueControledZoneCountDifference;
                m_TBPinfos.LostedUnits = m_scenarioData.TBPLostedUnits;
                m_TBPinfos.PlayerVictoryPointsLastTurn = m_scenarioData.TBPBluePlayerVictoryPointsLastTurn;
                m_TBPinfos.EnemyVictoryPointsLastTurn = m_scenarioData.TBPBlueEnemyVictoryPointsLastTurn;
                m_TBPinfos.UnitCountSupplyHigh = m_scenarioData.TBPBlueUnitCountSupplyHigh;
                m_TBPinfos.UnitCountSupplyMedium = m_scenarioData.TBPBlueUnitCountSupplyMedium;
                m_TBPinfos.UnitCountSupplyLow = m_scenarioData.TBPBlueUnitCountSupplyLow;
                m_TBPinfos.UnitsListToRemove = m_scenarioData.TBPUnitsListToRemove;
                m_TBPinfos.DiffPoints = m_scenarioData.TBPBlueDiffPoints;
                m_TBPinfos.VictoryType = m_scenarioData.TBPBlueVictoryType;
                m_TBPinfos.PlayerScore = m_scenarioData.TBPBluePlayerScore;
                m_TBPinfos.EnemyScore = m_scenarioData.TBPBlueEnemyScore;
                m_TBPinfos.ReplenishmentByTypePoints = m_scenarioData.TBPBlueReplenishmentByTypePoints;
            }
        }

        /// <summary>
        /// A non-null stack that the last ComputeStackLogicCode did not code makes the dictionary
        /// indexer throw KeyNotFoundException. A null stack returns the fixed code "AIU".
        /// </summary>
        public string GetStackLogicCode(StackLogic stackLogic)
        {
            if (stackLogic != null)
                return m_stackLogicCode[stackLogic];
            return "AIU";
        }

        /// <summary>
        /// Rebuilds the code table for one combat display. The left stack gets "A", stacks with a
        /// qualifying non-support unit get B1, B2 and so on, and stacks with a qualifying support
        /// unit get S1, S2 and so on, each numbered in possibleAttackingStacks order. A stack keeps
        /// the first code it receives, so a stack in both groups is coded only as B.
        /// </summary>
        public void ComputeStackLogicCode(StackLogic stackToDisplayLeft, List<StackLogic> possibleAttackingStacks, StackLogic defendingStack)
        {
            m_stackLogicCode.Clear();

            if (stackToDisplayLeft != null)
            {
                if (!m_stackLogicCode.ContainsKey(stackToDisplayLeft))
                {
                    m_stackLogicCode.Add(stackToDisplayLeft, "A");
                }
            }

           Dictionary<UnitData, StackLogic> rangeAttackUnits = new Dictionary<UnitData, StackLogic>(); // attaque à distance
           Dictionary<UnitData, StackLogic> meleeAttackUnits = new Dictionary<UnitData, StackLogic>(); // attaque au corps à corps

            // IsUnitSupport sorts each unit into one of the two maps, and Dictionary.Add throws if
            // the same unit appears twice. defendingStack is dereferenced for every unit checked.
            foreach (StackLogic pLTemp in possibleAttackingStacks)
            {
                StackLogic pL = pLTemp;

                foreach (UnitData unit in pL.Units)
                {
                    if (pL.IsUnitSupport(unit))
                    {
                        if (pL.CanUnitRangeAttackHex(unit, defendingStack.CurrentOccupiedHexagon))
                        {
                            rangeAttackUnits.Add(unit, pL);
                        }
                    }
                    else
                    {
                        if (pL.CanUnitRangeAttackHex(unit, defendingStack.CurrentOccupiedHexagon))
                        {
                            meleeAttackUnits.Add(unit, pL);
                        }
                    }
                }
            }

            // The counter only advances when a code is actually added, so numbering has no gaps.
            // For attackers X, Y and Z where only X and Z qualify, the codes are B1 and B2.
            if (meleeAttackUnits.Count > 0)
            {
                int cpt = 0;
                foreach (StackLogic pLTemp in possibleAttackingStacks)
                {
                    StackLogic pL = pLTemp;

                    if (meleeAttackUnits.ContainsValue(pL))
                    {
                        if (!m_stackLogicCode.ContainsKey(pL))
                        {
                            m_stackLogicCode.Add(pL, "B" + ++cpt); //Dictinnaire[cleDePackLogic]= B1 (csa on ajoute code à packLogic)
                        }
                    }
                }
            }

            if (rangeAttackUnits.Count > 0)
            {
                int cpt = 0;
                foreach (StackLogic pLTemp in possibleAttackingStacks)
                {
                    StackLogic pL = pLTemp;
                    if (rangeAttackUnits.ContainsValue(pL))
                    {
                        if (!m_stackLogicCode.ContainsKey(pL))
                        {
                            m_stackLogicCode.Add(pL, "S" + ++cpt);
                        }

                    }
                }
            }
        }

    #region OC1 & CV5

    /// <summary>
    /// View fonctions to get count for immediate victory objectif
    /// </summary>
    /// 
	public List<MapCoordinate> ImmediateObjectifBlue
    {
        get => m_immediateObjectifBlue;
        set => m_immediateObjectifBlue = value;
    }
	public List<MapCoordinate> ImmediateObjectifRed
    {
        get => m_immediateObjectifRed;
        set => m_immediateObjectifRed = value;
    }

	public List<OccupationObjectif> OccupationObjectifs
    {
        get => m_occupationObjectives;
        set => m_occupationObjectives = value;
    }

	/// <summary>
	/// Immediate victory is on only when the flag equals exactly 1; any other value, including 2,
	/// counts as off.
	/// </summary>
	private bool ImmediateVictoryIsPossible()
	{
		return m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "IMV001", 1) == 1;
	}

	private int ImmediateVictoryConditionBlue()
	{
		return m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "IMV002", 1);
	}

	private int ImmediateVictoryConditionRed()
	{
		return m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "IMV006", 1);
	}

	/// <summary>
	/// Replaces all three objective lists with new ones on each call, so repeated calls don't pile
	/// up entries. Up to three immediate objectives per faction are read, and each is skipped when
	/// its parameter string is "0".
	/// </summary>
	public void InitVictoryConditions()
	{
        ImmediateObjectifBlue = new List<MapCoordinate>();
        ImmediateObjectifRed = new List<MapCoordinate>();
        OccupationObjectifs = new List<OccupationObjectif>();

		if (ImmediateVictoryIsPossible())
		{
			if (!m_parametersData.GetParameterString(m_scenarioData.ExcelId + "IMV003", 1).Equals("0"))
                ImmediateObjectifBlue.Add(m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "IMV003", 1));
			
			if (!m_parametersData.GetParameterString(m_scenarioData.ExcelId + "IMV004", 1).Equals("0"))
                ImmediateObjectifBlue.Add(m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "IMV004", 1));
			
			if (!m_parametersData.GetParameterString(m_scenarioData.ExcelId + "IMV005", 1).Equals("0"))
                ImmediateObjectifBlue.Add(m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "IMV005", 1));
			
			if (!m_parametersData.GetParameterString(m_scenarioData.ExcelId + "IMV007", 1).Equals("0"))
                ImmediateObjectifRed.Add(m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "IMV007", 1));
			
			if (!m_parametersData.GetParameterString(m_scenarioData.ExcelId + "IMV008", 1).Equals("0"))
                ImmediateObjectifRed.Add(m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "IMV008", 1));
			
			if (!m_parametersData.GetParameterString(m_scenarioData.ExcelId + "IMV009", 1).Equals("0"))
				ImmediateObjectifRed.Add(m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "IMV009", 1));
		}

		OccupationObjectif objectif;
		// Occupation rows are probed at keys ending VI2001 through VI2100, for i from 1 to 100
		// padded to three digits. A row whose column 0 reads "0" is skipped, and gaps don't stop
		// the scan.
		for (int i = 1; i < 101; i++)
		{
			if (m_parametersData.GetParameterString(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 0) != "0")
			{
				objectif = new OccupationObjectif();
				objectif.coordinate = m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 0);
				// The columns alternate by faction: 1 and 2 hold Blue's end points and per-turn
				// points, and 3 and 4 hold Red's.
				objectif.VPBlueEndPoints = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 1);
				objectif.VPRedEndPoints = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 3);
				objectif.VPBluePerTurn = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 2);
				objectif.VPRedPerTurn = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 4);
				objectif.type = (ObjectifType)m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 5);
				objectif.objectifDecriptionIndex = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "VI2" + i.ToString("000"), 6);
                OccupationObjectifs.Add(objectif);
			}
		}

        // m_endTurn takes the scenario's end turn only once this method has run.
        m_endTurn = GetScenarioEndTurn();
	}

	/// <summary>
	/// View fonctions to get count for victory type
	/// </summary>
	public EndGameType GetVictoryType(bool forEnemy = false)
	{
		// The difference is tested against a symmetric Draw band of ±VIC007, then against rising
		// thresholds. With VIC007 = 10, VIC006 = 20 and VIC005 = 30, a difference of -10 is Loose,
		// 9.5 is Draw, 10 is Minor_victory, 25 is Tactical_victory and 30 is Decisive_victory. The
		// ladder only works if the thresholds increase in that order.
		float c = GetVictoryPointsDifference(forEnemy);

		if (c <= -m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC007", 1))
			return EndGameType.Loose;
		else if (c < m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC007", 1))
			return EndGameType.Draw;
		else if (c < m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC006", 1))
			return EndGameType.Minor_victory;
		else if (c < m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1))
			return EndGameType.Tactical_victory;
		return EndGameType.Decisive_victory;
	}

	/// <summary>
	/// forEnemy flips the sign, giving the enemy's lead instead of the player's.
	/// </summary>
	public float GetVictoryPointsDifference(bool forEnemy = false)
	{
		if (forEnemy)
			return GetEnemyScore() - GetPlayerScore();
		return GetPlayerScore() - GetEnemyScore();
	}

	public float GetPlayerScore()
	{
		return m_scenarioData.Scores[m_scenarioData.PlayerFaction].TotalVictoryPoint;
	}

	/// <summary>
	/// The enemy faction is derived from PlayerFaction through GetEnemyFaction, so both scores
	/// follow whichever side the player controls.
	/// </summary>
	public float GetEnemyScore()
	{
		return m_scenarioData.Scores[GetEnemyFaction(m_scenarioData.PlayerFaction)].TotalVictoryPoint;
	}

	/// <summary>
	/// Any faction other than Blue or Red returns 0.
	/// </summary>
	public int GetVictoryPointsLastTurn(ScenarioConstants.Faction faction)
	{
		if (faction == ScenarioConstants.Faction.Blue)
			return m_scenarioData.VictoryPointsLastTurnBlue;
		else if (faction == ScenarioConstants.Faction.Red)
			return m_scenarioData.VictoryPointsLastTurnRed;
		return 0;
	}

    #endregion
}

}
