using System;
using System.Collections.Generic;
using System.Linq;


namespace GameRules
{
    /// <summary>
    /// Contains logic for each different part of the game
    /// Receives data about the game elements and serves as an API to manipulate them
    /// </summary>
    public partial class ScenarioLogic
    {
        #region Turns and Impulsions
        /// <summary>
        /// Must be called when starting a new impulsion
        /// </summary>
        public void StartNewImpulsion()
        {
            WBDebug.Log("ActiveFaction : " + ScenarioDatas.ActiveFaction);
            // The weather list holds one entry per turn counted from the starting turn, so index 0
            // is the starting turn's weather.
            CurrentWeather = m_weatherList[m_scenarioData.CurrentTurn - m_startingTurn];

            // Attention votre appel ici doit etre le premier car il permet de nettoyer les caches pour ne pas avoir de problèmes lors des calculs
            ClearStackLogicDataCaches();

            //
            // Initialize CS
            //
            InitializeSupplyZones();

            // Calculate unit conditions at beginning of impulsion
            foreach (StackLogic stackLogic in m_stacks)
            {
                foreach (UnitData unitData in stackLogic.Units)
                {
                    // Fatigue is settled per unit before the per-impulsion reset below, so it
                    // reads last impulsion's values before they are cleared.
                    stackLogic.ComputeEndTurnFatigueConditional(unitData);
                }

                // Per-impulsion unit data is reset here, before movement and activation points are
                // handed out later in this method.
                stackLogic.ResetAllUnitsImpulsionData();
                stackLogic.InitializeStartImpulsionVisibility();
            }

            // The controlled-zone update is skipped only for impulsion 1 of displayed turn 1. That
            // is the opening of the game, when no movement has changed control yet.
            if (m_scenarioData.CurrentImpulsion != 1 || GetCurrentTurnDisplayed() != 1)
            {
                UpdateControledZoneStartImpulsion();
            }

            // Turn-level work runs only on the first impulsion of a turn. It comes after supply
            // zones and unit resets and before the movement and visibility steps below.
            if (m_scenarioData.CurrentImpulsion == 1)
            {
                StartNewTurn();
            }

            // This runs after StartNewTurn, so it sees the stacks as they stand after the turn
            // start. It must come before anything that relies on m_minNeighborHexCost.
            ComputeNeighborMinHexCost();
            // Movement points come from each unit's normal movement and overwrite whatever was
            // left from the previous impulsion.
            InitializeImpulsionMovementPoints();
            InitializeReinforcementUnitsMovementPoints();

            UpdateZoc();
            // Activation points depend on ActiveFaction, which EndImpulsion has already switched
            // to the side now playing.
            ResetImpulseActivationPoints();
            // The anti-aircraft range and the visibility below are computed against the current
            // enemy set, which depends on the active side.
            ComputeMaxAntiAircraftRange();

            ComputeEnemyUnitsVisibility();

            //
            // Turn beginning panel
            //
            TurnBeginningPanelInfos();
        }

        /// <summary>
        /// Restores an impulsion from a save. Unlike StartNewImpulsion, it does not clear caches,
        /// settle fatigue, or reset movement, per-impulsion unit data or activation points, so the
        /// saved values are kept.
        /// </summary>
        public void StartSavedImpulsion()
        {
            InitializeSupplyZones();

            // Same skip rule as StartNewImpulsion: there is no control update at the very first
            // impulsion of the game.
            if (m_scenarioData.CurrentImpulsion != 1 || GetCurrentTurnDisplayed() != 1)
            {
                UpdateControledZoneStartImpulsion();
            }

            if (m_scenarioData.CurrentImpulsion == 1)
            {
                StartSavedTurn();
            }

            ComputeNeighborMinHexCost();

            UpdateZoc();
            ComputeMaxAntiAircraftRange();
            ComputeEnemyUnitsVisibility();
        }

        /// <summary>
        /// The panel data is built and its per-turn counters reset only on impulsion 1. It is
        /// reloaded for the player's faction on every impulsion.
        /// </summary>
        private void TurnBeginningPanelInfos()
        {
            if (ScenarioDatas.CurrentImpulsion == 1)
            {
                ComputeTurnBeginningPanelInfos();
                ResetTurnBeginningInfos();
            }

            LoadTurnBeginningPanelInfos(ScenarioDatas.PlayerFaction);
        }

        /// <summary>
        /// Calculate all units availability at current turn
        /// </summary>
        private void ComputeAllUnitsAvailability()
        {
            foreach (StackLogic myStack in m_stacks)
            {
                foreach (UnitData myUnit in myStack.Units)
                {
                    // The last argument is true only on displayed turn 1, the first playable turn
                    // of the scenario.
                    myStack.ComputeTurnAvailability(myUnit, m_impulsionRandom, ScenarioDatas.CurrentTurn, GetCurrentTurnDisplayed() == 1);
                }
            }
            // Air units keep their own availability rule, computed once per turn start.
            foreach(AirUnitLogic sAir in m_airUnits)
            {
                sAir.ComputeStartTurnAvailability();
            }
        }

        /// <summary>
        /// Init the lists of Controled Zone Logic for each Hexagon Data 
        /// </summary>
        private void InitControledZone()
        {
            // Each inner list is one polygon of territory corners. A row that yields no valid
            // corners adds an empty list.
            List<List<MapCoordinate>> blueTerritoryCorners = new List<List<MapCoordinate>>();
            List<List<MapCoordinate>> redTerritoryCorners = new List<List<MapCoordinate>>();

            // The end index is exclusive. Blue reads FOG rows 006 to 013 and red reads rows 014 to
            // 021.
            GetTerritoryCorner(blueTerritoryCorners, 6, 14);
            GetTerritoryCorner(redTerritoryCorners, 14, 22);

            ControledZoneInit(blueTerritoryCorners, redTerritoryCorners);
            // These counts are kept so a later update can compare against the zone sizes from
            // before it ran.
            m_scenarioData.PreviousBlueControledZoneCount = m_scenarioData.BlueHexagonIndexControledZone.Count;
            m_scenarioData.PreviousRedControledZoneCount = m_scenarioData.RedHexagonIndexControledZone.Count;
        }

        /// <summary>
        /// Compute all supply relations between units and LogisticCentersData
        /// </summary>
        /// <param name="notToCompute">List of unit to not compute</param>
        private void ComputeAllUnitsSupply(List<UnitData> notToCompute)
        {
            // In no-supply mode no unit's supply level is touched, whatever is passed in.
            if (m_supplyMode != ScenarioConstants.SupplyMode.NoSupplyMode)
            {
                foreach (StackLogic myStack in m_stacks)
                {
                    foreach (UnitData myUnit in myStack.Units)
                    {
                        // Units in notToCompute keep their current supply level. A null list
                        // throws here once supply mode is on and any unit exists.
                        if (!notToCompute.Contains(myUnit))
                        {
                            myStack.ComputeSupplyLevelStartTurn(myUnit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends the current impulsion and go to the next one
        /// </summary>
        public void EndImpulsion()
        {
            // End impulsion for unit
            foreach (StackLogic myStack in m_stacks)
            {
                // Each stack closes its impulsion before the turn and impulsion counters move on.
                myStack.ImpulsionEnded();
            }

            // Determine All player turns and impulsion finished for the Turn 
            int maxImpulsion = GetMaxImpulsion();

            // Set active player 
            if (m_scenarioData.CurrentImpulsion >= maxImpulsion)
            {
                m_scenarioData.CurrentTurn++;
                m_scenarioData.CurrentImpulsion = 1;
            }
            else
            {
                m_scenarioData.CurrentImpulsion++;
            }

            // The side switches on every impulsion, including across a turn boundary.
            m_scenarioData.ActiveFaction = GetNextActiveFaction();
            // Attack counts per hexagon only last one impulsion, so the OPT009 cap applies per
            // impulsion.
            HexagonAttacked.Clear();
        }

        /// <summary>
        /// Get the maximum impulsion of the current Turn
        /// </summary>
        public int GetMaxImpulsion()
        {
            int blueMaxImpulsion = m_parametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                (m_scenarioData.ExcelId) + "GEN013", 1);
            int redMaxImpulsion = m_parametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                (m_scenarioData.ExcelId) + "GEN014", 1);
            int blueMaxImpulsionReinforcement = m_parametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                (m_scenarioData.ExcelId) + "GEN015", 1);
            int redMaxImpulsionReinforcement = m_parametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                (m_scenarioData.ExcelId) + "GEN016", 1);

            // Both sides share one impulsion count per turn: the larger normal count plus the
            // larger reinforcement count. For example, blue 3, red 2, blue reinforcement 1 and red
            // reinforcement 0 give 3 + 1 = 4.
            int maxImpulsion = Math.Max(blueMaxImpulsion, redMaxImpulsion)
                + Math.Max(blueMaxImpulsionReinforcement, redMaxImpulsionReinforcement);
            return maxImpulsion;
        }

        /// <summary>
        /// Get the maximum stack limit for a faction
        /// </summary>
        public int GetMaxStackLimitForFaction(ScenarioConstants.Faction faction)
        {
            //
            // Mode Wargame Builder
            //
            if (!m_isStackingActivated)
            {
                // With stacking off, a hexagon holds a single unit.
                return 1;
            }

            //
            // Mode Wargame Standard
            //
            string parameterCode = ScenarioDataHelper.GetBattleAndScenarioName(m_scenarioData.ExcelId) + "OPT";
            if (faction == ScenarioConstants.Faction.Blue)
            {
                parameterCode += "013";

            }
            else
            {
                parameterCode += "014";
            }

            int stackingLimit = m_parametersData.GetParameterInt(parameterCode, 1);
            return stackingLimit;
        }

        public int GetMaxStackSpecialUnitsLimitForFaction(ScenarioConstants.Faction faction)
        {
            if (!m_isStackingActivated)
            {
                return 1;
            }

            // Special-unit stacking limits use their own option codes, 036 for blue and 037 for
            // red, separate from the general 013 and 014.
            string parameterCode = ScenarioDataHelper.GetBattleAndScenarioName(m_scenarioData.ExcelId) + "OPT";
            if (faction == ScenarioConstants.Faction.Blue)
            {
                parameterCode += "036";

            }
            else
            {
                parameterCode += "037";
            }

            int stackingLimit = m_parametersData.GetParameterInt(parameterCode, 1);
            return stackingLimit;
        }
        #endregion

        #region Unit Vision
        /// <summary>
        /// Update ZoC for each stack
        /// </summary>
        public void UpdateZoc()
        {
            foreach (StackLogic stackLogic in m_stacks)
            {
                stackLogic.UpdateZoc();
            }
        }
        #endregion

        #region Units
        /// <summary>
        /// Get stacks contained in ScenarioLogic
        /// </summary>
        /// <param name="stackGetterOptions">Parameters of the request</param>
        /// <returns>List of StackLogics</returns>
        public List<StackLogic> GetStacks(StackGetterFlags stackGetterOptions = StackGetterFlags.All)
        {
            List<StackLogic> result = new List<StackLogic>();

            foreach (StackLogic stackLogic in m_stacks)
            {
                // The flags form three groups: side, availability and movement. Flags within a
                // group are ORed, and the groups are ANDed. A group with no flag set does not
                // filter. For example, Friendly | Available returns friendly available stacks
                // whether or not they can move.
                bool areEnemyStacks = ((stackGetterOptions & StackGetterFlags.Enemy) != 0) &&
                    stackLogic.IsEnemyStack();
                bool areFriendlyStacks = ((stackGetterOptions & StackGetterFlags.Friendly) != 0) &&
                    !stackLogic.IsEnemyStack();
                bool arePlayerStacks = ((stackGetterOptions & StackGetterFlags.Player) != 0) &&
                    stackLogic.IsPlayerStack();
                bool areAllStacks = ( (stackGetterOptions & StackGetterFlags.Enemy) == 0 &&
                    (stackGetterOptions & StackGetterFlags.Friendly) == 0 &&
                    (stackGetterOptions & StackGetterFlags.Player) == 0); // Flag "all" = 0

                // Enemy and Friendly are exclusive per stack, but Player may also match a stack
                // that Friendly already matched. Each stack is added at most once.
                if (areEnemyStacks || areFriendlyStacks || arePlayerStacks || areAllStacks)
                {
                    bool areAvailableStacks = ((stackGetterOptions & StackGetterFlags.Available) != 0) &&
                        stackLogic.IsStackAvailable();
                    bool areNotAvailableStacks = ((stackGetterOptions & StackGetterFlags.NotAvailable) != 0) &&
                        !stackLogic.IsStackAvailable();
                    bool areOnAnyStacks = ((stackGetterOptions & StackGetterFlags.Available) == 0 &&
                        (stackGetterOptions & StackGetterFlags.NotAvailable) == 0); // Flag "all" = 0

                    if (areAvailableStacks || areNotAvailableStacks || areOnAnyStacks)
                    {
                        bool areStackThatCanMove = ((stackGetterOptions & StackGetterFlags.CanMove) != 0) &&
                            stackLogic.CanAllMove();
                        bool areStackThatCanNotMove = ((stackGetterOptions & StackGetterFlags.CanNotMove) != 0) &&
                             !stackLogic.CanAllMove();
                        bool areAllCanMoveAndNotStacks = ((stackGetterOptions & StackGetterFlags.CanMove) == 0 &&
                             ((stackGetterOptions & StackGetterFlags.CanNotMove) == 0)); // Flag "all" = 0
                        if (areStackThatCanMove || areStackThatCanNotMove || areAllCanMoveAndNotStacks)
                        {
                            // All Stacks with the correct parameters
                            result.Add(stackLogic);
                        }

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculate and update visibility level for each stack
        /// </summary>
        /// <param name="inverseStackComputation">Inverse visibility calcul (for testing)</param>
        public void ComputeEnemyUnitsVisibility(bool inverseStackComputation=false)
        {
            List<StackLogic> observers = GetStacks(StackGetterFlags.Friendly);
            List<StackLogic> observedStacks = GetStacks(StackGetterFlags.Enemy);

            if (inverseStackComputation)
            {
                observers = GetStacks(StackGetterFlags.Enemy);
                observedStacks = GetStacks(StackGetterFlags.Friendly);
            }

            ComputeUnitsVisibility(observers, observedStacks);
        }

        /// <summary>
        /// Compute visibility level for each observed stack
        /// </summary>
        /// <param name="observers">Stacks that can observe</param>
        /// <param name="observedStacks">Stacks that can be observed</param>
        public void ComputeUnitsVisibility(List<StackLogic> observers,
            List<StackLogic> observedStacks)
        {
            // First set all max distance of sight
            foreach (StackLogic myStack in observers)
            {
                // Sight range is set from each observer's current position before any distance
                // test below reads MaxDistanceOfSight.
                myStack.ComputeMaxDistanceOfSight(myStack.GetCoordinates());
            }

            // Sort observers by distance so the closest ones are checked first
            StackLogic.StackShortestDistanceComparer stackShortestDistanceComparer =
                new StackLogic.StackShortestDistanceComparer();

            // For each stack observed we calcul the visibility with friendly stacks
            foreach (StackLogic observedStackLogic in observedStacks)
            {
                // The comparer's target is changed and the shared observers list is re-sorted for
                // every observed stack. This reorders the caller's list.
                stackShortestDistanceComparer.m_destination = observedStackLogic.GetCoordinates();
                observers.Sort(stackShortestDistanceComparer);
                // A stack that no observer reaches stays Invisible.
                StackVisibility visibleStackLevel = StackVisibility.Invisible;
                foreach (StackLogic observerStackLogic in observers)
                {
                    // Stop when the observed stack is beyond the observer's sight
                    if (observerStackLogic.GetCoordinates().DistanceTo(observedStackLogic.GetCoordinates()) >
                        observerStackLogic.MaxDistanceOfSight)
                    {
                        break;
                    }

                    StackVisibility levelOfView = observerStackLogic.
                        ComputeVisibilityLevelOfTarget(observedStackLogic);
                    // Visibility levels are ordered as integers, with higher meaning better, so
                    // the best view among observers wins.
                    visibleStackLevel = (StackVisibility)Math.Max((int)visibleStackLevel,
                        (int)levelOfView);

                    // Perfect visibility, no need to go any further
                    if (visibleStackLevel == StackVisibility.Identified)
                        break;
                }
                // Update Level of view
                observedStackLogic.Visibility = visibleStackLevel;
            }
        }

        /// <summary>
        /// Prepare start impulsion visibility from enemy unit to friendly unit
        /// </summary>
        /// <param name="stackLogic">Stack that can observe</param>
        /// <param name="currentPosition">current position of stack</param>
        public void ComputeUnitImpulsionVisibility(StackLogic stackLogic,
            MapCoordinate currentPosition)
        {
            // This only raises ImpulsionVisibility and never lowers it. Calling it from several
            // positions keeps the best level reached so far during the impulsion.
            List<StackLogic> observedStacks = GetStacks(StackGetterFlags.Enemy);

            // For each stack observed we calcul the visibility with friendly stacks
            foreach (StackLogic observedStackLogic in observedStacks)
            {
                StackVisibility levelOfView = stackLogic.
                    ComputeVisibilityLevel(currentPosition, observedStackLogic.GetCoordinates());
                observedStackLogic.ImpulsionVisibility = (StackVisibility)Math.Max((int)levelOfView,
                    (int)observedStackLogic.ImpulsionVisibility);
            }
        }

        /// <summary>
        /// Get the best visibility of the observers
        /// </summary>
        /// <param name="observers">StackLogics that can see</param>
        /// <param name="observedStack">StackLogics that can be seen</param>
        /// <param name="currentPosition">Position of the observer you want to compute</param>
        /// <returns>Visibility level</returns>
        public StackVisibility GetBestUnitVisibilityLevel(List<StackLogic> observers,
            StackLogic observedStack, MapCoordinate currentPosition)
        {
            // Starts at Invisible. The first observer that reaches Identified ends the search,
            // since no level is higher.
            int visibleStackLevel = 1; // StackVisibility.Invisible
            foreach (StackLogic observerStackLogic in observers)
            {
                StackVisibility levelOfView = observerStackLogic.ComputeVisibilityLevel
                    (currentPosition, observedStack.GetCoordinates());
                if (levelOfView == StackVisibility.Identified)
                {
                    return StackVisibility.Identified;
                }
                visibleStackLevel = Math.Max(visibleStackLevel, (int)levelOfView);
            }
            return (StackVisibility)visibleStackLevel;
        }
        #endregion

        #region Activation Points
        /// <summary>
        /// Reset Activation points of the active faction
        /// </summary>
        private void ResetImpulseActivationPoints()
        {
            // Recomputed at each impulsion start for the newly active faction, replacing any
            // points left over.
            m_activationPoints = GetImpulseTotalActivationPoints();
        }

        /// <summary>
        /// Get the impulse number of activation point 
        /// </summary>
        public int GetImpulseTotalActivationPoints()
        {
            // A faction other than Blue or Red gets 0 points.
            int apNumber = 0;

            // Get the current Impulse
            if (m_scenarioData.ActiveFaction == ScenarioConstants.Faction.Blue)
            {
                // A faction's total is the sum of two parameters: GEN009 plus GEN010 for blue, and
                // GEN011 plus GEN012 for red.
                apNumber = ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                    (m_scenarioData.ExcelId) + "GEN009", 1)
                    + ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                    (m_scenarioData.ExcelId) + "GEN010", 1);
            }
            else if (m_scenarioData.ActiveFaction == ScenarioConstants.Faction.Red)
            {
                apNumber = ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                    (m_scenarioData.ExcelId) + "GEN011", 1)
                    + ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName
                    (m_scenarioData.ExcelId) + "GEN012", 1);
            }
            return apNumber;
        }
        #endregion

        #region Movement
        public void InitializeImpulsionMovementPoints()
        {
            foreach (StackLogic myStackLogic in m_stacks)
            {
                // Stock all mouv unit points
                foreach (UnitData myUnitData in myStackLogic.Units)
                {
                    // Movement points are stored per unit on its impulsion data, using its own
                    // stack's movement rules.
                    myUnitData.m_unitImpulsionData.MovementPoints =
                        myStackLogic.GetUnitNormalMovement(myUnitData);
                }
            }
        }

        public void InitializeReinforcementUnitsMovementPoints()
        {
            if (m_stacks.Count > 0)
            {
                // The first stack is only used to run the movement formula for units still in the
                // reinforcement box. With no stacks on the map, their points are left unchanged.
                StackLogic tempStack = m_stacks[0];
                foreach (UnitData myUnitData in m_scenarioData.UnitsInReinforcementBox)
                {
                    myUnitData.m_unitImpulsionData.MovementPoints =
                        tempStack.GetUnitNormalMovement(myUnitData);
                }
            }
        }
        #endregion

        #region Map Management
        /// <summary>
        /// Explode territory corner string in List of corners
        /// </summary>
        /// <param name="corners">List of corners</param>
        /// <param name="startIndex">Row to start</param>
        /// <param name="endIndex">Row to end</param>
        public void GetTerritoryCorner(List<List<MapCoordinate>> corners, int startIndex, int endIndex)
        {
            string line = null;
            for (int i = startIndex; i < endIndex; i++)
            {
                // FOG keys use the raw ExcelId, unlike most other lookups in this class, which go
                // through GetBattleAndScenarioName.
                line = m_parametersData.GetParameterString(m_scenarioData.ExcelId + "FOG" + i.ToString("000"), 1);
                // A "0" or empty row ends the list, so no later row is read even inside the range.
                if (line == "0" || line.Length == 0)
                {
                    return;
                }
                List<MapCoordinate> territoryCorners = new List<MapCoordinate>();
                string[] firstSepLine = line.Split('/');
                // Two or fewer '/'-separated corners are not treated as a polygon, and the row
                // adds an empty list.
                if (firstSepLine.Length > 2)
                {
                    foreach (string corner in firstSepLine)
                    {
                        // Each corner is written as "x,y", possibly with 'n' characters that are
                        // stripped. A corner with no comma makes myLine[1] out of range.
                        string myCorner = corner.Replace("n", "");
                        string[] myLine = myCorner.Split(',');
                        int myValue;
                        int myValue2;
                        // A corner whose parts do not parse as integers is skipped, and the rest
                        // of the polygon is still kept.
                        if (int.TryParse(myLine[0], System.Globalization.NumberStyles.Any,
                            System.Globalization.CultureInfo.InvariantCulture, out myValue) &&
                            int.TryParse(myLine[1], System.Globalization.NumberStyles.Any,
                            System.Globalization.CultureInfo.InvariantCulture, out myValue2))
                        {
                            MapCoordinate mapCoordinate = new MapCoordinate(myValue, myValue2);
                            territoryCorners.Add(mapCoordinate);
                        }
                    }
                }
                corners.Add(territoryCorners);
            }
        }

        /// <summary>
        /// Return true if map limit exist
        /// </summary>
        public bool DoesMapLimitExist()
        {
            // The parameter value "0" is the marker for a map with no limit. Any other value is
            // read as the top corner.
            return m_parametersData.GetParameterString(m_scenarioData.ExcelId + "MAP001", 1) != "0";
        }

        /// <summary>
        /// Return top corner of map
        /// </summary>
        public MapCoordinate GetUpCorner()
        {
            return m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "MAP001", 1);
        }

        /// <summary>
        /// Return bottom corner of map
        /// </summary>
        public MapCoordinate GetDownCorner()
        {
            return m_parametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "MAP002", 1);
        }
        #endregion

        #region Attack
        /// <summary>
        /// Get targetable hexagon list by max hexagon attacf by impulsion
        /// </summary>
        /// <param name="stack">stack</param>
        /// <returns></returns>
        public List<HexagonLogic> GetTargetableHexagons(StackLogic stack)
        {
            // Hexagons are removed from ret while the loop walks the result of a second call. As
            // long as the two calls return distinct lists, the enumerated list is never modified.
            List<HexagonLogic> ret = stack.GetTargetableHexagons();

            foreach (HexagonLogic hex in stack.GetTargetableHexagons())
            {
                // A hexagon is dropped once it has been attacked OPT009 times this impulsion.
                // HexagonAttacked is cleared in EndImpulsion.
                if (HexagonAttacked.ContainsKey(hex) &&
                    HexagonAttacked[hex] >= m_parametersData.GetParameterInt(ScenarioDatas.ExcelId + "OPT009", 1))
                    ret.Remove(hex);
            }

            return ret;
        }

        public bool IsTargetableHexagon(HexagonLogic hex)
        {
            // A hexagon never attacked this impulsion is always targetable.
            if (HexagonAttacked.ContainsKey(hex) &&
                    HexagonAttacked[hex] >= m_parametersData.GetParameterInt(ScenarioDatas.ExcelId + "OPT009", 1))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region Debug
        /// <summary>
        /// Print all stacks
        /// </summary>
        public string DumpLogicStacks()
        {
            string result = "";
            foreach (StackLogic aStack in m_stacks)
            {
                result += "\n * Top : " + aStack.GetStackTopUnitId().ExcelId + " (" + aStack.GetCoordinates().PrintString() + ")";
                foreach (UnitData sUnit in aStack.Units)
                {
                    result += "\n    - " + sUnit.ExcelId;
                }
            }
            return result;
        }
        #endregion

        #region Battle Database
        /// <summary>
        /// As a side effect, SelectedUnits is cleared and refilled for every friendly stack that
        /// can attack, including stacks that end up with no unit in range.
        /// </summary>
        public List<StackLogic> GetPossibleAttackers(HexagonLogic targetHexagon)
        {
            List<StackLogic> allStacks = new List<StackLogic>();
            bool sAttack = false;
            foreach (StackLogic stack in GetStacks(StackGetterFlags.Friendly))
            {
                if (stack.CanStackAttack())
                {
                    sAttack = false;
                    stack.SelectedUnits.Clear();
                    foreach (UnitData aUnit in stack.Units)
                    {
                        // Only units that can reach the target are selected, so a stack may enter
                        // the battle with part of its units.
                        if (stack.CanUnitRangeAttackHex(aUnit, targetHexagon))
                        {
                            stack.SelectedUnits.Add(aUnit);
                            sAttack = true;
                        }
                    }
                    if (sAttack)
                    {
                        allStacks.Add(stack);
                    }
                }
            }
            return allStacks;
        }
        #endregion

        #region Visual
        /// <summary>
        /// Get Color for a faction
        /// </summary>
        /// <param name="faction">faction</param>
        /// <returns>Color</returns>
        public float[] GetFactionColor(ScenarioConstants.Faction faction)
        {
            // The white default is replaced in both branches, and any faction other than Blue uses
            // the red colour entry.
            float[] color = new float[4] { 1, 1, 1, 1 };

            if (faction == ScenarioConstants.Faction.Blue)
            {
                // The second argument picks the colour variant: 1 is the normal shade and 2 the
                // light shade used by GetFactionLightColor.
                color = ParametersData.GetParameterColor(BattleName + "GENCOL001", 1);
            }
            else
            {
                color = ParametersData.GetParameterColor(BattleName + "GENCOL002", 1);
            }

            return color;
        }
        public float[] GetFactionLightColor(ScenarioConstants.Faction faction)
        {
            float[] color = new float[4] { 1, 1, 1, 1 };

            if (faction == ScenarioConstants.Faction.Blue)
            {
                color = ParametersData.GetParameterColor(BattleName + "GENCOL001", 2);
            }
            else
            {
                color = ParametersData.GetParameterColor(BattleName + "GENCOL002", 2);
            }

            return color;
        }

        public float[] GetBorderColor()
        {
            float[] color = new float[4] { 1, 1, 1, 1 };

            color = ParametersData.GetParameterColor(BattleName + "GENCOL013", 1);

            return color;
        }

        /// <summary>
        /// Get the unit leader die color
        /// </summary>
        /// <param name="diceValue">dice value</param>
        /// <returns>color</returns>
        public float[] GetDiceColor(int diceValue)
        {
            float[] color = new float[4] { 1, 1, 1, 1 };

            int colorLow = ParametersData.GetParameterInt(BattleName + "MCTCOL001", 1);
            int colorMed = ParametersData.GetParameterInt(BattleName + "MCTCOL002", 1);

            // Both thresholds are exclusive upper bounds. For example, with low 3 and medium 5,
            // values 1 to 2 get the low colour, 3 to 4 the medium colour, and 5 and above the high
            // colour.
            if (diceValue < colorLow)
                color = ParametersData.GetParameterColor(BattleName + "GENCOL014", 1);
            else if (diceValue < colorMed)
                color = ParametersData.GetParameterColor(BattleName + "GENCOL015", 1);
            else
                color = ParametersData.GetParameterColor(BattleName + "GENCOL016", 1);

            return color;
        }
        #endregion

        #region Turns & Impulse Management
        /// <summary>
        /// Get end turn of the scenario/battle
        /// </summary>
        /// <returns>The last game Turn.</returns>
        public int GetScenarioEndTurn()
        {
            // Get last turn of scenario/battle
            int endTurn = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN002", 1);
            return endTurn;
        }

        /// <summary>
        /// Get current displayed turn.
        /// </summary>
        /// <returns>current displayed turn</returns>
        public int GetCurrentTurnDisplayed()
        {
            return GetCurrentTurnDisplayed(m_scenarioData.CurrentTurn);
        }

        /// <summary>
        /// Get the displayed turn of specific turn given.
        /// </summary>
        /// <param name="currentTurn">turn to get</param>
        /// <returns>displayed turn of the turn given</returns>
        public int GetCurrentTurnDisplayed(int currentTurn)
        {
            // Get first turn of scenario/battle
            int firstTurn = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN001", 1);

            // Calculate the turn that user see and can play
            // e.g. GEN_TurnStart is equal to 36, current Turn equals 37
            // this means that the Real Displayed Turn is 37 - 36 + 1 = 2
            int turnDisplayed = currentTurn - firstTurn + 1;
            return turnDisplayed;
        }

        /// <summary>
        /// Get end turn of the scenario/battle as seen on the turn display
        /// </summary>
        public int GetScenarioEndTurnDisplayed()
        {
            // Get last and first turns of scenario/battle
            int endTurn = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN002", 1);
            int firstTurn = m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN001", 1);

            // This counts inclusively. For example, a first turn of 36 and an end turn of 40 give
            // 40 - 36 + 1 = 5 displayed turns.
            int displayedTurn = endTurn - firstTurn + 1;
            return displayedTurn;
        }
        #endregion

        #region Units & Stacks
        /// <summary>
        /// UnitList on starting turn
        /// </summary>
        private void SpawnUnitStartTurn()
        {
            // The removal list is rebuilt on each call, so it only holds units spawned by this
            // call.
            m_unitsListToRemove.Clear();
            Dictionary<string, int> StartTurnUnitList = new Dictionary<string, int>();
            Dictionary<string, int> EndTurnUnitList = new Dictionary<string, int>();

            // ExcelId is read as 5 characters of battle name followed by 3 of scenario number, so
            // it must be at least 8 characters long.
            string excelName = ScenarioDatas.ExcelId.Substring(0, 5);
            string scenarioNumber = ScenarioDatas.ExcelId.Substring(5, 3);

            foreach (KeyValuePair<string, List<string>> pair in Parameter.Instance.Get(
                excelName, scenarioNumber, "UTS")) // Units to spawn
            {
                string unitId = pair.Value[0];
                // Only ground (GRU) and air (AIU) entries are spawn candidates. Other UTS rows are
                // ignored.
                if (unitId != null && (unitId.Contains("GRU") || unitId.Contains("AIU")))
                {
                    List<int> startingTurn = ParametersData.GetParameterIntList
                        (excelName + scenarioNumber + "UTS" + pair.Key, 2);
                    int startTurn = 0;
                    int endTurn = 0;
                    // One value means the unit appears on that turn and the end turn is the same.
                    // Two values give a start and an end turn. Any other count leaves both at 0.
                    if (startingTurn.Count == 1)
                    {
                        startTurn = startingTurn[0];
                        endTurn = startingTurn[0];
                    }
                    else if (startingTurn.Count == 2) // StartTurn and EndTurn for auxilliaries
                    {
                        startTurn = startingTurn[0];
                        endTurn = startingTurn[1];
                    }

                    if (!StartTurnUnitList.ContainsKey(unitId))
                    {
                        StartTurnUnitList.Add(unitId, startTurn);
                        EndTurnUnitList.Add(unitId, endTurn);
                    }
                    else
                    {
                        // A unit id may appear only once in the UTS table. A repeat aborts the
                        // whole spawn pass.
                        throw new Exception("Unit : " + unitId + " is used more than 1 time");
                    }
                }
            }

            // Stock les infos sur les tours de début Spawn sur les logicDatas
            foreach (UnitData unitData in m_scenarioData.UnitsToSpawn)
            {
                // Every pending unit must have a UTS row, or this lookup throws.
                unitData.StartingTurn = StartTurnUnitList[unitData.ExcelId];
            }
            foreach (UnitData myUnitData in m_scenarioData.UnitsToSpawn)
            {
                // A unit spawns on its starting turn or on any later turn while it is still
                // pending.
                if (m_scenarioData.CurrentTurn >= myUnitData.StartingTurn)
                {
                    if (myUnitData.ExcelId.Contains("GRU"))
                    {
                        HexagonLogic sHexagon = m_logicMap.GetHexagonByGridCoord(myUnitData.Coordinates);
                        // A ground unit placed off the map is a scenario data error, and it is
                        // logged and thrown.
                        if(sHexagon == null)
                        {
                            WBDebug.Log("Unit : " + myUnitData.ExcelId + " is at Invalid position : " + myUnitData.Coordinates.PrintString());
                            throw new Exception("Unit : " + myUnitData.ExcelId + " is at Invalid position : " + myUnitData.Coordinates.PrintString());
                        }
                        // A ground unit whose hexagon cannot take it stays pending and is tried
                        // again next turn. Air units have no such check.
                        if (sHexagon.StackLogic == null || sHexagon.StackLogic.CanAddUnit(myUnitData))
                        {
                            CreateStackLogic(myUnitData);
                            m_scenarioData.UnitsList.Add(myUnitData);
                            m_unitsListToRemove.Add(myUnitData);
                        }
                    }
                    else if (myUnitData.ExcelId.Contains("AIU"))
                    {
                        CreateAirUnit(myUnitData);
                        m_scenarioData.UnitsList.Add(myUnitData);
                        m_unitsListToRemove.Add(myUnitData);
                    }
                }
            }
            // Spawned units are removed after the loop, because removing them inside it would
            // change UnitsToSpawn while it is being enumerated.
            foreach(UnitData myUnit in m_unitsListToRemove)
            {
                m_scenarioData.UnitsToSpawn.Remove(myUnit);
            }
        }

        #endregion

        #region Attack
        /// <summary>
        /// Apply unit attack
        /// </summary>
        /// <param name="unit">attacker</param>
        public void ApplyUnitAttack(UnitData unit)
        {
            // Only the first action of a unit in an impulsion costs an activation point. A unit
            // already activated attacks for free.
            if (!unit.m_unitImpulsionData.Activated)
                ActivationPoints--;

            unit.m_unitImpulsionData.HasAlreadyAttack = true;
            // Attacking uses up any remaining movement for the impulsion.
            unit.m_unitImpulsionData.MovementPoints = 0;
            unit.m_unitImpulsionData.Activated = true;
            unit.IsAvailable = false;
            unit.LastUsedTurn = m_scenarioData.CurrentTurn;
        }

        /// <summary>
        /// Update Max Anti-Aircraft Range with a new Anti-Aircraft
        /// </summary>
        public void ComputeMaxAntiAircraftRange()
        {
            // Reset to 0 first so the result is the largest anti-aircraft range among current
            // enemy units only. With no enemy units it stays 0.
            m_maxAntiAircraftRange = 0;
            List<StackLogic> observedStacks = GetStacks(StackGetterFlags.Enemy);

            // For each stack observed we update AntiAircraft ensemble Max Distance of Action
            foreach (StackLogic sStack in observedStacks)
            {
                foreach (UnitData sUnit in sStack.Units)
                {
                    m_maxAntiAircraftRange = Math.Max(m_maxAntiAircraftRange,
                        sStack.GetUnitAntiAircraftRange(sUnit));
                }
            }
        }
        #endregion

        #region Factions
        /// <summary>
        /// Get Key faction by a faction
        /// </summary>
        public static string GetFactionKey(ScenarioConstants.Faction faction)
        {
            // Every faction other than Red maps to "B".
            if (faction == ScenarioConstants.Faction.Red)
                return "R";
            else
                return "B";
        }

        /// <summary>
        /// Get the next faction after the active one.
        /// </summary>
        /// <returns>the next faction</returns>
        public ScenarioConstants.Faction GetNextActiveFaction()
        {
            // Only two sides alternate here, and any value other than Blue gives the turn to Blue.
            if (m_scenarioData.ActiveFaction == ScenarioConstants.Faction.Blue)
                return ScenarioConstants.Faction.Red;
            else
                return ScenarioConstants.Faction.Blue;
        }
        #endregion

        #region Editor
        /// <summary>
        /// Overwrite Seed and recreate the impulsion random. Used by editor Scenario. 
        /// </summary>
        public void DebugOverwriteRandomSeed(int seed)
        {
            ScenarioDatas.RandomSeed = seed;
            // The impulsion random is rebuilt from the new seed, so later rolls follow that seed.
            CreateImpulsionRandom();
        }
        #endregion

        #region Optimize
        /// <summary>
        /// Sets m_minNeighborHexCost TO THE SMALLEST AVAILABLE Terrain/Infrastructure/river cost available
        /// </summary>
        private void ComputeNeighborMinHexCost()
        {
            // If no terrain or infrastructure gives a non-zero cost, the result stays
            // float.MaxValue.
            m_minNeighborHexCost = float.MaxValue;
            // A zero minimum is treated as impassable and skipped. Because the minimum is taken
            // over all units, one unit with cost 0 on a terrain removes that terrain from
            // consideration.
            foreach (TerrainTypes terrain in Enum.GetValues(typeof(TerrainTypes))) { if (TerrainTypes.none == terrain) { continue; } float cost = GetTerrainMinPMCost(terrain); if (cost == 0) { continue; } m_minNeighborHexCost = Math.Min(cost, m_minNeighborHexCost); }
            foreach (InfrastructureTypes infra in Enum.GetValues(typeof(InfrastructureTypes))) { if (InfrastructureTypes.none == infra) { continue; } float cost = GetInfraMinPMCost(infra); if (cost == 0) { continue; } m_minNeighborHexCost = Math.Min(cost, m_minNeighborHexCost); }
        }

        /// <summary>
        /// Returns the lowest PM Cost to move a unit between this hexagon and an adjacent one in the given direction
        /// If this value is 0, indicates impassible cost.
        /// </summary>
        /// <param name="terrain">The terrain to optimize for</param>
        private float GetTerrainMinPMCost(TerrainTypes terrain)
        {
            float minCost = float.MaxValue;
            // With no units on the map this returns float.MaxValue, which is non-zero and so
            // passes the zero filter in the caller.
            foreach (StackLogic stackLogic in m_stacks) { foreach (UnitData unitData in stackLogic.Units) { minCost = Math.Min(minCost, GetTerrainPMCost(unitData, terrain)); } }
            return minCost;
        }

        /// <summary>
        /// Returns the lowest PM Cost to move a unit between this hexagon and an adjacent one in the given direction
        /// If this value is 0, indicates impassible cost.
        /// </summary>
        /// <param name="infra">The terrain to optimize for</param>
        private float GetInfraMinPMCost(InfrastructureTypes infra)
        {
            float minCost = float.MaxValue;
            foreach (StackLogic stackLogic in m_stacks) { foreach (UnitData unitData in stackLogic.Units) { minCost = Math.Min(minCost, GetInfraPMCost(unitData, infra)); } }
            return minCost;
        }

        /// <summary>
        /// Returns the PM Cost to move a unit between this hexagon and an adjacent one in the given direction
        /// </summary>
        /// <param name="unit">The unit to check movement coefficients for</param>
        /// <param name="terrain">The terrain to optimize for</param>
        private float GetTerrainPMCost(UnitData unit, TerrainTypes terrain)
        {
            if (terrain != TerrainTypes.none)
            {
                return ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.TerrainCostColumns[terrain]);
            }
            else
            {
                // The none case returns a fixed 99. ComputeNeighborMinHexCost skips none before
                // calling this method.
                return 99.0f;
            }
        }

        /// <summary>
        /// Returns the PM Cost to move a unit between this hexagon and an adjacent one in the given direction
        /// </summary>
        /// <param name="unit">The unit to check movement coefficients for</param>
        /// <param name="infra">The terrain to optimize for</param>
        private float GetInfraPMCost(UnitData unit, InfrastructureTypes infra)
        {
            // There is no none guard here, so the infrastructure type must have an entry in
            // InfrastructureCostColumns.
            return ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.InfrastructureCostColumns[infra]);
        }
        #endregion

        #region Weather

        private int GetNextWeather(int currentWeather, bool isFirstTurn = false)
        {
            string[] sWeatherAvailable = GetWeatherAvailable();
            Dictionary<string, int> sWeatherProb = new Dictionary<string, int>();
            int sOutWeather = -1;
            int sProbaTempsCourant = 0;
            string sFobiddenweaher = null;

            // On the first turn there is no previous weather, so nothing is forbidden.
            if (!isFirstTurn)
                sFobiddenweaher = GetForbiddenWeather(currentWeather);

            foreach (string sAvailableWeather in sWeatherAvailable)
            {
                int tempsTemp = GetWeatherIdByString(sAvailableWeather);
                int sProbaTemps = GetWeatherProbability(tempsTemp);

                // Each allowed weather enters the draw with its probability as a weight. The
                // forbidden one is left out entirely.
                if (sFobiddenweaher == null
                    || sFobiddenweaher != sAvailableWeather)
                {
                    sWeatherProb.Add(sAvailableWeather, sProbaTemps);
                    sProbaTempsCourant += sProbaTemps;
                }


            }

            // The draw uses m_weatherRandom, so weather rolls do not consume the impulsion random.
            string weatherName = WBParametersData.DistributedRandomProbability(sWeatherProb, m_weatherRandom);
            sOutWeather = GetWeatherIdByString(weatherName);

            return sOutWeather;
        }

        public int ManageClassicRandom(int currentTurn, int currentWeather, bool isFirstTurn = false)
        {
            int sTurn = GetTurnBeforeStartingRandomWeather();
            // The countdown decreases on every call, including turns still in the historical
            // phase.
            m_turnBeforeChangeRandomWeather--;
            if (currentTurn < sTurn)
            {
                return GetHistoricalWeatherByTurn(currentTurn);
            }
            else
            {
                int sOutWeather = 0;
                // A new weather is rolled when the countdown runs out or on the first turn. The
                // countdown then restarts at NbTurnRandomWeather.
                if (m_turnBeforeChangeRandomWeather <= 0 || isFirstTurn)
                {
                    m_turnBeforeChangeRandomWeather = NbTurnRandomWeather;
                    sOutWeather = GetNextWeather(currentWeather, isFirstTurn);
                }
                else
                {
                    // Between rolls the last weather in the list repeats, so m_weatherList must
                    // not be empty here.
                    sOutWeather = m_weatherList[m_weatherList.Count - 1];
                }
                return sOutWeather;
            }
        }

        private int GetNbTurnShift()
        {
            Dictionary<int, int> sTurnShifts = GetShiftProbabilities();

            // The draw returns one key of the shift table, chosen by weight. That key is the
            // number of turns to shift.
            int sProb = WBParametersData.DistributedRandomProbability(sTurnShifts, m_weatherRandom);

            return sProb;
        }

        public int GetPossibleWeather(int currentWeather, int day)
        {
            int out_weather = 0;
            
            string forbiddenWeather = GetForbiddenWeather(currentWeather);


            string[] weatherAvailable = GetWeatherAvailable();

            int currentWeatherLikelyhood = 0;
            Dictionary<int, int> possibles = new Dictionary<int, int>();

            foreach (string weather in weatherAvailable)
            {
                int id = GetWeatherIdByString(weather);
                // Only the current weather and its direct neighbours by id are candidates, and the
                // forbidden weather is excluded.
                if (weather != forbiddenWeather && (id == currentWeather + 1 || id == currentWeather - 1 || id == currentWeather))
                {
                    if (id != currentWeather)
                    {
                        currentWeatherLikelyhood += 10;
                    }
                    possibles.Add(id, id == currentWeather ? 0 : 10);
                }
            }

            // The current weather's weight is 10 for each allowed neighbour. For example, with
            // both neighbours allowed, the weights are 20 to stay and 10 for each neighbour, so
            // the weather stays half the time.
            possibles[currentWeather] = currentWeatherLikelyhood;
            out_weather = WBParametersData.DistributedRandomProbability(possibles, m_weatherRandom);

            return out_weather;
        }

        public int ManageDiffRandom(int currentWeather, int currentTurn, bool isFirstTurn = false)
        {
            int turn = GetTurnBeforeStartingRandomWeather();
            if (currentTurn < turn)
            {
                return GetHistoricalWeatherByTurn(currentTurn);
            }
            else
            {
                // The historical weather is read from a shifted turn, wrapping within
                // NbTurnInBattle.
                int sNbTurnShift = GetNbTurnShift();
                int sTurn = 0;
                if (sNbTurnShift + m_scenarioData.CurrentTurn > NbTurnInBattle)
                {
                    // For example, with 10 turns in the battle, turn 9 and a shift of 3 give 12 %
                    // 10 = 2. A result of 0 maps to turn 1.
                    sTurn = (sNbTurnShift + currentTurn) % NbTurnInBattle;
                    if (sTurn == 0) sTurn = 1;
                }
                else
                {
                    if (sNbTurnShift + currentTurn <= 0)
                    {
                        sTurn = NbTurnInBattle + (sNbTurnShift + currentTurn);
                    }
                    else
                    {
                        // A shift that stays inside the battle is not applied, and the current
                        // turn's historical weather is used.
                        sTurn = currentTurn;
                    }
                }

                int sWeatherDefault = GetHistoricalWeatherByTurn(sTurn);

                if (!isFirstTurn)
                {
                    string forbiddenWeather = GetForbiddenWeather(currentWeather);

                    // If the historical pick is forbidden after the current weather, a fresh
                    // random roll replaces it.
                    if (GetWeatherIdByString(forbiddenWeather) == sWeatherDefault)
                    {
                        sWeatherDefault = GetNextWeather(currentWeather, isFirstTurn);
                    }
                }

                return sWeatherDefault;
            }
        }

        public int ManageForcedWeather()
        {
            // The forced weather comes directly from OPT003 with no randomness.
            int sForcedWeather = ParametersData.GetParameterInt(m_scenarioData.ExcelId + "OPT003", 1);

            return sForcedWeather;
        }
        #endregion

        #region Replenishment

        /// <summary>
        /// Get Replenishment mode for a faction
        /// </summary>
        /// <param name="faction">Faction</param>
        /// <returns>The replenishment mode</returns>
        public ScenarioConstants.ReplenishmentMode GetReplenishmentModeForFaction(ScenarioConstants.Faction faction)
        {
            // A faction other than Blue or Red gets NoReplenishment. Blue reads the REP00x keys
            // and red the REP01x keys.
            ScenarioConstants.ReplenishmentMode replenishmentMode = ScenarioConstants.ReplenishmentMode.NoReplenishment;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                replenishmentMode = (ScenarioConstants.ReplenishmentMode)m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP001", 1);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                replenishmentMode = (ScenarioConstants.ReplenishmentMode)m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP011", 1);
            }

            return replenishmentMode;
        }

        /// <summary>
        /// Get the supply min to replenish
        /// </summary>
        /// <param name="faction">Faction</param>
        /// <returns>The supply min</returns>
        public ScenarioConstants.SupplyLevel GetMinSupplyForReplenishForFaction(ScenarioConstants.Faction faction)
        {
            ScenarioConstants.SupplyLevel supplyMode = ScenarioConstants.SupplyLevel.Invalid;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                // The parameter is 1-based and the enum is 0-based. For example, a stored 1
                // becomes (SupplyLevel)0.
                supplyMode = (ScenarioConstants.SupplyLevel)(m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP002", 1) - 1);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                supplyMode = (ScenarioConstants.SupplyLevel)(m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP012", 1) - 1);
            }

            return supplyMode;
        }

        /// <summary>
        /// Get the maximum LP percentage by turn
        /// </summary>
        /// <param name="faction">Faction</param>
        /// <returns>The percentage of LP replenished</returns>
        public float GetMaxLPReplenishedPercentageByTurnForFaction(ScenarioConstants.Faction faction)
        {
            float percent = 0f;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                percent = m_parametersData.
                    GetParameterFloat(m_scenarioData.ExcelId + "REP003", 1);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                percent = m_parametersData.
                    GetParameterFloat(m_scenarioData.ExcelId + "REP013", 1);
            }

            return percent;
        }

        /// <summary>
        /// Can we replenish in ZoC ?
        /// </summary>
        /// <param name="faction">Faction</param>
        /// <returns>If units can be replenished in ZoC</returns>
        public bool CanReplenishInZoCByFaction(ScenarioConstants.Faction faction)
        {
            // A non-zero parameter allows replenishing in ZoC. A faction other than Blue or Red
            // defaults to true.
            bool zoc = true;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                zoc = m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP004", 1) != 0;
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                zoc = m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP014", 1) != 0;
            }

            return zoc;
        }

        /// <summary>
        /// Get the replenishment constraints by faction
        /// </summary>
        /// <param name="faction">Faction</param>
        /// <returns>the replenishment constraints of the faction</returns>
        public ScenarioConstants.ReplenishmentConstraints GetReplenishmentConstraintsForFaction(
            ScenarioConstants.Faction faction)
        {
            ScenarioConstants.ReplenishmentConstraints constraint = ScenarioConstants.ReplenishmentConstraints.NoConstraints;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                constraint = (ScenarioConstants.ReplenishmentConstraints)m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP005", 1);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                constraint = (ScenarioConstants.ReplenishmentConstraints)m_parametersData.
                    GetParameterInt(m_scenarioData.ExcelId + "REP015", 1);
            }

            return constraint;
        }

        /// <summary>
        /// Get Maximum LP Percent to replenish by faction
        /// </summary>
        /// <param name="faction">Faction</param>
        /// <returns>the maximum LP percent to replenish</returns>
        public float GetMaximumLPPercentToReplenishByFaction(ScenarioConstants.Faction faction)
        {
            float percent = 0f;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                percent = m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "REP006", 1);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                percent = m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "REP016", 1);
            }

            return percent;
        }
        #endregion
    }
}
