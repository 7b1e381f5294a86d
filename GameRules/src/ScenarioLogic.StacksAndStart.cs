/*
 * Covers air-unit anti-aircraft resolution, stack and unit bookkeeping, scenario option lookups,
 * weather precomputation and the start-up sequences of the scenario logic. Air combat runs in two
 * steps. ComputeAirUnitPreCombat fills a per-unit result dictionary keyed by ExcelId, and
 * ComputeAirUnitLosses applies it; GetAirUnitsCanFight then reads that same dictionary to pick the
 * units still able to act. Each stack is referenced in two places, the m_stacks list and its
 * hexagon's StackLogic, and the static stack helpers update one or both of these. CreateNewGame,
 * StartGame and StartSavedGame all begin with ScenarioInit, which sets data, random generators,
 * map, limits, supply zones, dice, stacking, weather and then units, in that order.
 */
using System;
using System.Collections.Generic;
using static GameRules.ParametersConstantsHelper;
using System.Linq;

namespace GameRules
{
    public partial class ScenarioLogic
    {
        /// <summary>
        /// Resolves the defending stack's anti-aircraft fire against the attacking air units. For
        /// each of ComputeNumberOfAirUnitAttacks(defendingStack) attacks, it picks a random unit
        /// and a dice roll, appends the roll's suffix from AirUnitCombatExcelId to the battle name,
        /// and reads that parameter row. Columns 1 and 2 give the life loss and the survive flag
        /// for ground attack; bombing uses columns 3 and 4 instead. Losses are only accumulated
        /// here, and ComputeAirUnitLosses applies them at the end.
        /// </summary>
        public void ComputeAirUnitPreCombat(List<AirUnitLogic> airUnits, StackLogic defendingStack, bool bombing)
        {
            m_DCAHasBeen = false;
            m_numberOfAirUnitAttacks = 0;
            // A new dictionary is made on every call, so GetAirUnitsCanFight and
            // ComputeAirUnitLosses only see the units of this combat. Two entries with the same
            // ExcelId would make Add throw.
            m_airUnitCombatResult = new Dictionary<String, AirUnitResult>();
            foreach (AirUnitLogic airUnit in airUnits)
            {
                m_airUnitCombatResult.Add(airUnit.AirUnitData.ExcelId, new AirUnitResult());
                m_airUnitCombatResult[airUnit.AirUnitData.ExcelId].m_initialPv = airUnit.AirUnitData.CurrentLifePoint;
                // Every unit starts as passing. The flag is cleared only by an attack whose
                // survive flag is 0, or later when the total loss reaches the initial life.
                m_airUnitCombatResult[airUnit.AirUnitData.ExcelId].m_passDCA = true;
                m_airUnitCombatResult[airUnit.AirUnitData.ExcelId].m_faction = airUnit.Faction;
            }

            if (airUnits.Count > 0)
            {
                // The battle name is the prefix of the combat result rows, so it is refreshed
                // before any roll is looked up.
                m_battleName = ScenarioDataHelper.GetBattleName(m_scenarioData.ExcelId);
                m_numberOfAirUnitAttacks = ComputeNumberOfAirUnitAttacks(defendingStack);           
                // With an empty unit list, or with zero attacks drawn, m_DCAHasBeen stays false
                // and no unit takes damage.
                if (m_numberOfAirUnitAttacks > 0) m_DCAHasBeen = true;

                for (int i = 0; i < m_numberOfAirUnitAttacks; i++)
                {
                    // Each attack draws its target independently from the impulsion generator, and
                    // nothing is removed between draws. The same unit can therefore absorb several
                    // attacks.
                    int indexListCombatModifier = m_impulsionRandom.Next(airUnits.Count);
                    String idAirUnitCurrent = airUnits[indexListCombatModifier].AirUnitData.ExcelId;
                    String realExcelId = m_battleName + AirUnitCombatExcelId[GetCombatRollDice()];
                    int pvLoss = ParametersData.GetParameterInt(realExcelId, 1);
                    int isAlive = ParametersData.GetParameterInt(realExcelId, 2);
                    if (bombing)
                    {
                        pvLoss = ParametersData.GetParameterInt(realExcelId, 3);
                        isAlive = ParametersData.GetParameterInt(realExcelId, 4);
                    }
                    WBDebug.Log(idAirUnitCurrent + " is attacked, loss : " + pvLoss + " pv and pass : " + isAlive, false);
                    // Losses add up across attacks. For example, hits of 2 and 3 on one unit leave
                    // m_totalPvLoss at 5 and m_numberFireDCA at 2.
                    m_airUnitCombatResult[idAirUnitCurrent].m_totalPvLoss += pvLoss;
                    m_airUnitCombatResult[idAirUnitCurrent].m_numberFireDCA += 1;
                    // Once a unit fails, a later surviving roll never restores its flag.
                    if (m_airUnitCombatResult[idAirUnitCurrent].m_passDCA && (isAlive == 0))
                    {
                        m_airUnitCombatResult[idAirUnitCurrent].m_passDCA = false;
                    }
                }
            }
            ComputeAirUnitLosses();
        }
        
        /// <summary>
        /// Applies the accumulated damage from the last pre-combat call. If the total loss reaches
        /// or exceeds the initial life, the unit drops to 0 life, becomes unusable for its
        /// unavailability turns and fails; otherwise it only loses life. For example, initial 4
        /// with loss 4 gives 0 life and a failure, while loss 3 leaves 1 life. Every key is assumed
        /// to match a unit that is still in the air unit list.
        /// </summary>
        public void ComputeAirUnitLosses()
        {
            int numberOfTurnLost;
            foreach (KeyValuePair<String, AirUnitResult> airUnitCombatResult in m_airUnitCombatResult)
            {
                UnitData currenUnitData = GetAirUnitFromId(airUnitCombatResult.Key).AirUnitData;
                // LastUsedTurn is pushed forward by GetNbOfUnavailabilityTurn, so the unit stays
                // unavailable that many turns longer.
                numberOfTurnLost = m_airUnits.Find(airunit => airunit.AirUnitData == currenUnitData).GetNbOfUnavailabilityTurn();
                WBDebug.Log("ComputeAirUnitLosses> Unit : " + currenUnitData.ExcelId + " - TotalPvLoss : " + airUnitCombatResult.Value.m_totalPvLoss + " - Initial Pv : " + airUnitCombatResult.Value.m_initialPv, false);
                // The comparison uses >=, so a loss exactly equal to the remaining life also
                // destroys the unit.
                if (airUnitCombatResult.Value.m_totalPvLoss >= airUnitCombatResult.Value.m_initialPv)
                {
                    currenUnitData.CurrentLifePoint = 0;
                    currenUnitData.LastUsedTurn += numberOfTurnLost;
                    airUnitCombatResult.Value.m_passDCA = false;
                }
                else
                {
                    currenUnitData.CurrentLifePoint -= airUnitCombatResult.Value.m_totalPvLoss;
                }
            }
        }            

        /// <summary>
        /// Returns the units whose pass flag survived both the individual rolls and the loss check,
        /// in the dictionary's enumeration order. It reflects only the most recent
        /// ComputeAirUnitPreCombat call.
        /// </summary>
        public List<AirUnitLogic> GetAirUnitsCanFight()
        {
            List<AirUnitLogic> resultAirUnits = new List<AirUnitLogic>();
            foreach (KeyValuePair<String, AirUnitResult> airUnitCombatResult in m_airUnitCombatResult)
            {
                if (airUnitCombatResult.Value.m_passDCA)
                {
                    resultAirUnits.Add(GetAirUnitFromId(airUnitCombatResult.Key));
                }
            }
            return resultAirUnits;
        }       

        /// <summary>
        /// Only units in the Ok state get a logic object. Other units never enter m_airUnits, so
        /// GetAirUnitFromId cannot find them.
        /// </summary>
        private void CreateAirUnit(UnitData unit)
        {
            if (unit.UnitState == ScenarioConstants.UnitState.Ok)
            {
                AirUnitLogic airUnit = new AirUnitLogic(this, unit);
                m_airUnits.Add(airUnit);
            }
        }
        
        /// <summary>
        /// Filters the air units in three tiers. In the faction tier and the availability tier, a
        /// unit is kept if any requested flag matches it, or if none of that tier's flags are set
        /// at all. The mission tier has no such fallback: GroundAttack or Bombing must be requested
        /// and the unit must be capable of it. For example, Friendly|Available with GroundAttack
        /// keeps only non-enemy available units that can ground attack.
        /// </summary>
        public List<AirUnitLogic> GetAirUnits(StackGetterFlags stackGetterOptions = StackGetterFlags.All, AirUnitMissionFlags airUnitOptions = AirUnitMissionFlags.All)
        {
            List<AirUnitLogic> resultAirUnits = new List<AirUnitLogic>();

            foreach (AirUnitLogic airUnit in m_airUnits)
            {
                bool keepEnemy = (stackGetterOptions & StackGetterFlags.Enemy) != 0 && airUnit.IsEnemy();
                bool keepFriendly = (stackGetterOptions & StackGetterFlags.Friendly) != 0 && !airUnit.IsEnemy();
                bool keepPlayer = (stackGetterOptions & StackGetterFlags.Player) != 0 && airUnit.Faction == m_scenarioData.PlayerFaction;
                bool modeDeactivatedLevelKeep = (stackGetterOptions & StackGetterFlags.Enemy) == 0 && (stackGetterOptions & StackGetterFlags.Friendly) == 0 && (stackGetterOptions & StackGetterFlags.Player) == 0;
                if (keepEnemy || keepFriendly || keepPlayer || modeDeactivatedLevelKeep)
                {
                    bool keepActive = (stackGetterOptions & StackGetterFlags.Available) != 0 && airUnit.IsAvailable();
                    bool keepNotActive = (stackGetterOptions & StackGetterFlags.NotAvailable) != 0 && !airUnit.IsAvailable();
                    bool modeDeactivatedActiveKeep = (stackGetterOptions & StackGetterFlags.Available) == 0 && (stackGetterOptions & StackGetterFlags.NotAvailable) == 0;
                    if (keepActive || keepNotActive || modeDeactivatedActiveKeep)
                    {
                        bool keepForAttack = (airUnitOptions & AirUnitMissionFlags.GroundAttack) != 0 && airUnit.CanGroundAttack();
                        bool keepForBombing = (airUnitOptions & AirUnitMissionFlags.Bombing) != 0 && airUnit.CanBombing();
                        // If airUnitOptions contains neither mission flag, no unit passes and the
                        // result is empty.
                        if (keepForAttack || keepForBombing)
                        {
                            resultAirUnits.Add(airUnit);
                        }

                    }
                }
            }
            return resultAirUnits;
        }

        /// <summary>
        /// Keeps the input order and drops every unit that is restricted for the target coordinate.
        /// </summary>
        public List<AirUnitLogic> GetAirUnitsRestricted(List<AirUnitLogic> airUnits, MapCoordinate target)
        {
            List<AirUnitLogic> results = new List<AirUnitLogic>();
            foreach (AirUnitLogic airUnit in airUnits)
            {
                if (!airUnit.IsRestricted(target))
                {
                    results.Add(airUnit);
                }
            }
            return results;
        }

        /// <summary>
        /// Same tiered filter as GetAirUnits, but applied to the spawn data, with faction and
        /// capability read from parameters rather than from logic objects. A reference faction is
        /// set only when the options equal exactly one flag: Enemy or Friendly compare against the
        /// active faction, and Player compares against the player faction. Combined flags such as
        /// All give Invalid. Column 0 equal to "R" means Red and anything else means Blue. Columns
        /// 27 and 28 above 0 mean ground-attack and bombing capability.
        /// </summary>
        public List<UnitData> GetAirUnitsToSpawn(StackGetterFlags stackGetterOptions = StackGetterFlags.All, AirUnitMissionFlags airUnitOptions = AirUnitMissionFlags.All)
        {
            ScenarioConstants.Faction faction;
            if (stackGetterOptions == StackGetterFlags.Enemy || stackGetterOptions == StackGetterFlags.Friendly) faction = m_scenarioData.ActiveFaction;
            else if (stackGetterOptions == StackGetterFlags.Player) faction = m_scenarioData.PlayerFaction;
            else faction = ScenarioConstants.Faction.Invalid;
            List<UnitData> resultAirUnits = new List<UnitData>();

            foreach (UnitData airUnit in m_scenarioData.UnitsToSpawn)
            {
                // Air units are recognised by "AIU" in their id, the same test CreateUnitsLogic
                // uses.
                if (airUnit.ExcelId.Contains("AIU"))
                {
                    ScenarioConstants.Faction airUnitFaction = 
                        (ParametersData.GetParameterString(airUnit.ExcelId, 0) == "R") ? 
                        ScenarioConstants.Faction.Red : ScenarioConstants.Faction.Blue;

                    bool keepEnemy = airUnitFaction != faction && (stackGetterOptions & StackGetterFlags.Enemy) != 0;
                    bool keepFriendly = airUnitFaction == faction && (stackGetterOptions & StackGetterFlags.Friendly) != 0;
                    bool keepPlayer = airUnitFaction == faction && (stackGetterOptions & StackGetterFlags.Player) != 0;
                    bool modeDeactivatedLevelKeep = (stackGetterOptions & StackGetterFlags.Enemy) == 0 && (stackGetterOptions & StackGetterFlags.Friendly) == 0 && (stackGetterOptions & StackGetterFlags.Player) == 0;
                    if (keepEnemy || keepFriendly || keepPlayer || modeDeactivatedLevelKeep)
                    {
                        bool keepForAttack = ParametersData.GetParameterFloat(airUnit.ExcelId, 27) > 0 && (airUnitOptions & AirUnitMissionFlags.GroundAttack) != 0;
                        bool keepForBombing = ParametersData.GetParameterFloat(airUnit.ExcelId, 28) > 0 && (airUnitOptions & AirUnitMissionFlags.Bombing) != 0;
                        if (keepForAttack || keepForBombing) resultAirUnits.Add(airUnit);

                    }
                }
            }
            return resultAirUnits;
        }

        /// <summary>
        /// Returns the first air unit with a matching ExcelId, or null if none matches.
        /// </summary>
        public AirUnitLogic GetAirUnitFromId(String excelId)
        {
            AirUnitLogic airUnit = AirUnits.Find(delegate (AirUnitLogic airU) { return airU.AirUnitData.ExcelId == excelId; });
            return airUnit;
        }

        /// <summary>
        /// Resolves the ids in list order and skips unknown ids and repeats. Each unit found is
        /// marked Selected. Units not named in the list keep whatever Selected value they already
        /// had.
        /// </summary>
        public List<AirUnitLogic> GetAndSelectAirUnitsFromActorsList(List<string> actorsList)
        {
            List<AirUnitLogic> resultAirUnitss = new List<AirUnitLogic>();
            AirUnitLogic airunit;
            foreach (string unit in actorsList)
            {
                airunit = GetAirUnitFromId(unit);
                if (airunit != null && !resultAirUnitss.Contains(airunit))
                {
                    airunit.Selected = true;
                    resultAirUnitss.Add(airunit);
                }
            }
            return resultAirUnitss;
        }

        /// <summary>
        /// Only reads the Selected flags and changes none of them.
        /// </summary>
        public List<AirUnitLogic> GetAndSelectAirUnitsFromList(List<AirUnitLogic> airUnits)
        {
            List<AirUnitLogic> resulAirUnits = new List<AirUnitLogic>();
            foreach (AirUnitLogic airUnit in airUnits)
            {
                if (airUnit.Selected)
                {
                    resulAirUnits.Add(airUnit);
                }
            }
            return resulAirUnits;
        }

        #region Scenario parameter
        /// <summary>
        /// Reads column 1 of the "MAD001" row, prefixed by battle and scenario name, and casts it
        /// to the supply mode enum.
        /// </summary>
        public ScenarioConstants.SupplyMode GetSupplyMode()
        {
            return (ScenarioConstants.SupplyMode)ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName(ScenarioDatas.ExcelId) + "MAD001", 1);
        }

        /// <summary>
        /// This limit and the next two are fixed values, not parameter lookups.
        /// </summary>
        public ScenarioConstants.SupplyLevel GetZocDisappearanceSupplyLimit()
        {
            return ScenarioConstants.SupplyLevel.Medium;
        }
        public ScenarioConstants.SupplyLevel GetMovementDivisionSupplyLimit()
        {
            return ScenarioConstants.SupplyLevel.Low;
        }
        public ScenarioConstants.SupplyLevel GetAttackDesappearenceSupplyLimit()
        {
            return ScenarioConstants.SupplyLevel.VeryLow;
        }
        public ScenarioConstants.UnitStatus GetZocDisappearanceStatus()
        {
            return (ScenarioConstants.UnitStatus)ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName(ScenarioDatas.ExcelId) + "OPT027", 1);
        }
        /// <summary>
        /// Any nonzero value in column 1 turns fog of war on, and the same rule applies to the
        /// stacking option below.
        /// </summary>
        public bool IsFogOfWarModeActivated()
        {
            return ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName(ScenarioDatas.ExcelId) + "FOG001", 1) != 0;
        }
        public bool IsStackingActivated()
        {
            return ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName(ScenarioDatas.ExcelId) + "OPT013", 1) != 0;
        }
        public ScenarioConstants.DirectionalZoCType GetDirectionalZoCType()
        {
            return (ScenarioConstants.DirectionalZoCType)ParametersData.GetParameterInt(ScenarioDataHelper.GetBattleAndScenarioName(ScenarioDatas.ExcelId) + "OPT028", 1);
        }
        /// <summary>
        /// The row is chosen by the active faction: Blue reads "FOG005" and any other faction reads
        /// "FOG004". Unlike the other options, the prefix here is the plain scenario ExcelId. The
        /// stored value is shifted by 1 before the cast, so a stored 0 becomes (StackVisibility)1.
        /// </summary>
        public StackVisibility GetDetection()
        {
            if (m_scenarioData.ActiveFaction == ScenarioConstants.Faction.Blue) return (StackVisibility)(m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "FOG005", 1) + 1);
            else return (StackVisibility)(m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "FOG004", 1) + 1);
        }
        #endregion

        #region LogicScenario Variables

        public List<MapCoordinate> RedSupplyZones
        {
            get { return m_redSupplyZones; }
            set { m_redSupplyZones = value; }
        }
        public List<MapCoordinate> BlueSupplyZones
        {
            get { return m_blueSupplyZones; }
            set { m_blueSupplyZones = value; }
        }
        public int ActivationPoints
        {
            get { return m_activationPoints; }
            set { m_activationPoints = value; }
        }

        private List<MapCoordinate> m_samMissileStacks = new List<MapCoordinate>();
        /// <summary>
        /// Assigned in ScenarioInit, either to a passed-in map or to one built from XML.
        /// </summary>
        private MapLogic m_logicMap = null;

        public bool StackingActivated
        {
            get { return m_isStackingActivated; }
            set { m_isStackingActivated = value; }
        }

        public ScenarioConstants.SupplyMode SupplyMode
        {
            get { return m_supplyMode; }
            set { m_supplyMode = value; }
        }

        public Dictionary<UnitData, int> m_unitWeightDictionary = new Dictionary<UnitData, int>();

        public Dictionary<UnitData, string> m_unitFactionDictionary = new Dictionary<UnitData, string>();

        /// <summary>
        /// Per-unit cache of movement cost, keyed by neighbour link.
        /// </summary>
        public Dictionary<UnitData, Dictionary<NeighborHexagonLink, float>> m_enterHexagonPMCostCache = new Dictionary<UnitData, Dictionary<NeighborHexagonLink, float>>();

        public List<CombatModifier> m_combatModifiers = new List<CombatModifier>();
        private List<KeyValuePair<StackLogic, RetreatResult>> m_retreatResultsList = new List<KeyValuePair<StackLogic, RetreatResult>>();
        //Store with a keyvaluepair to still know the tile and type of retreat !
        public List<KeyValuePair<StackLogic, RetreatResultAnimation>> m_retreatDisplayResult = new List<KeyValuePair<StackLogic, RetreatResultAnimation>>();

        public List<UnitData> m_pursuitList = new List<UnitData>();
        public StackLogic m_pursuitStack = null;
        public HexagonLogic m_pursuitHex = null;

        public bool m_retreatDebug = false;

        public int m_diceDebug = 0;
        private int m_AmbushRatioLoss = 0;
        private int m_DCARatioLoss = 0;
        private string m_battleName = null;

        #endregion

        #region Scenario Constructor
        /// <summary>
        /// Only HexagonAttacked is created here. The stack, unit and supply lists are created by
        /// ScenarioInit or ScenarioDebugInit, so one of those must run before the other methods are
        /// used.
        /// </summary>
        public ScenarioLogic()
        {
            HexagonAttacked = new Dictionary<HexagonLogic, int>();
        }
        #endregion

        #region Scenario datas
        public ScenarioData ScenarioDatas
        {
            get { return m_scenarioData; }
            set { m_scenarioData = value; }
        }

        public MapLogic LogicMap
        {
            get { return m_logicMap; }
            set { m_logicMap = value; }
        }

        public List<StackLogic> Stacks
        {
            get { return m_stacks; }
            set { m_stacks = value; }
        }

        public string BattleName
        {
            get { return m_battleName; }
            set { m_battleName = value; }
        }

        public WBParametersData ParametersData
        {
            get { return m_parametersData; }
            set { m_parametersData = value; }
        }

        #endregion

        #region Random

        /// <summary>
        /// Exposes the impulsion generator, the same one the anti-aircraft target draws use.
        /// </summary>
        public WBRandom GetRandom
        {
            get { return m_impulsionRandom; }
        }
        #endregion

        #region Unit Management
        public List<UnitData> UnitsListToRemove
        {
            get { return m_unitsListToRemove; }
        }

        public bool IsPlayerTurn()
        {
            return ScenarioDatas.PlayerFaction == ScenarioDatas.ActiveFaction;
        }
        #endregion

        #region Stack Management

        /// <summary>
        /// Moves units from stackFrom into stackTarget. When the source becomes empty, its
        /// hexagon's StackLogic reference is cleared. Calling SetCoordinates with the target's own
        /// coordinates re-applies its position after the units are added.
        /// </summary>
        public void SeperateStack(StackLogic stackFrom, List<UnitData> units, StackLogic stackTarget)
        {
            stackFrom.RemoveUnits(units);
            if (stackFrom.Units.Count == 0)
            {
                stackFrom.CurrentOccupiedHexagon.StackLogic = null;
                stackFrom = null;

            }
            stackTarget.AddUnits(units);
            stackTarget.SetCoordinates(stackTarget.GetCoordinates());
        }

        /// <summary>
        /// Uses RemoveUnits for several units and RemoveUnit for exactly one; an empty list does
        /// nothing. Neither the hexagon link nor m_stacks is touched.
        /// </summary>
        public static void SplitStack(StackLogic stack, List<UnitData> units)
        {

            if (units.Count > 1)
                stack.RemoveUnits(units);
            else if (units.Count == 1)
                stack.RemoveUnit(units[0]);
        }

        /// <summary>
        /// Unlinks the stack from its hexagon on both sides, if it has one, and then removes it
        /// from the scenario list in either case.
        /// </summary>
        public static void RemoveStack(StackLogic stack, ScenarioLogic scenarioLogic)
        {
            if (stack.CurrentOccupiedHexagon != null)
            {
                stack.CurrentOccupiedHexagon.StackLogic = null;
                stack.CurrentOccupiedHexagon = null;
            }
            scenarioLogic.m_stacks.Remove(stack);
        }

        /// <summary>
        /// Builds a new stack on hexDest, links the hexagon to it, sets its coordinates and
        /// registers it in m_stacks. Units already found in another stack only produce a logged
        /// error and are still added. Any stack already on hexDest is replaced in the hexagon
        /// reference without being removed from m_stacks.
        /// </summary>
        public static StackLogic CreateStack(HexagonLogic hexDest, List<UnitData> units, ScenarioLogic scenarioLogic)
        {
            //check si l'unité n'est pas déja dans une stacklogic

            foreach (UnitData unit in units)
            {
                StackLogic unitLogicStack = scenarioLogic.GetStackFromUnitsList(unit.ExcelId);
                if (unitLogicStack != null)
                {
                    WBDebug.LogError("ScenarioLogic CreateStack > unit " + unit.ExcelId + " Already exist in scenario logic", true);
                }
            }

            StackLogic stack = new StackLogic(scenarioLogic, hexDest);
            stack.AddUnits(units);
            hexDest.StackLogic = stack;
            stack.SetCoordinates(hexDest.m_gridCoordinates);

            scenarioLogic.m_stacks.Add(stack);

            return stack;
        }

        /// <summary>
        /// Points the destination hexagon at the stack and moves its coordinates there. The
        /// previous hexagon's reference and the stack list are left as they are.
        /// </summary>
        public static void TransfertStack(HexagonLogic hexDest, StackLogic logicStack)
        {
            hexDest.StackLogic = logicStack;
            logicStack.SetCoordinates(hexDest.m_gridCoordinates);
        }

        public static void FusionInStack(StackLogic stack, List<UnitData> units)
        {
            stack.AddUnits(units);
            stack.SetCoordinates(stack.GetCoordinates());
        }

        /// <summary>
        /// Scans every stack and every unit for a matching ExcelId. It returns the first stack
        /// found, or null.
        /// </summary>
        public StackLogic GetStackFromUnitsList(string excelId)
        {
            return Stacks.Find(delegate (StackLogic sta) { return sta.Units.Find(delegate (UnitData un) { return un.ExcelId == excelId; }) != null; });
        }

        /// <summary>
        /// Builds the selection per stack from a list of unit ids. The first time a stack is met,
        /// its SelectedUnits is cleared; every listed unit in that stack is then appended. For
        /// example, ids A and B in stack S and C in stack T give S the selection [A, B] and T the
        /// selection [C]. Unknown ids are skipped, and an id listed twice is appended twice.
        /// </summary>
        public List<StackLogic> GetStacksWithSelectedUnitsFromActorsList(List<string> actorsList)
        {
            List<StackLogic> results = new List<StackLogic>();
            StackLogic stackLogic;
            foreach (string unitId in actorsList)
            {
                stackLogic = GetStackFromUnitsList(unitId);
                if (stackLogic != null)
                {
                    if (!results.Contains(stackLogic))
                    {
                        results.Add(stackLogic);
                        stackLogic.SelectedUnits.Clear();
                    }
                    stackLogic.SelectedUnits.Add(stackLogic.Units.Find(u => u.ExcelId == unitId));
                }
            }
            return results;
        }

        public StackLogic GetStackFromHex(HexagonLogic hex)
        {
            return hex.StackLogic;
        }
        #endregion

        #region Unit

        public UnitData GetUnitByExcelId(string unitExcelId)
        {
            UnitData unitData = null;
            unitData = null;
            // Single throws if no unit, or more than one unit, has this ExcelId.
            unitData = m_scenarioData.UnitsList.Single(unit => unit.ExcelId.Equals(unitExcelId));
            return unitData;
        }

        public List<UnitData> GetUnitsByExcelId(List<string> excelIdList)
        {
            List<UnitData> unitsListData = new List<UnitData>();
            // The result follows UnitsList order, and ids with no matching unit are ignored.
            unitsListData = m_scenarioData.UnitsList.FindAll(unit => excelIdList.Contains(unit.ExcelId));
            return unitsListData;
        }
        #endregion

        #region Random Weather

        /// <summary>
        /// These weather properties have private setters and are filled by InitWeather.
        /// </summary>
        public int NbTurnRandomWeather
        {
            get { return m_nbTurnRandomWeather; }
            private set { m_nbTurnRandomWeather = value; }
        }

        public int ForcedWeather
        {
            get { return m_forcedWeather; }
            private set { m_forcedWeather = value; }
        }

        public int CurrentWeather
        {
            get { return m_currentWeather; }
            private set { m_currentWeather = value; }
        }

        public WeatherMode Weathermode
        {
            get { return m_weatherMode; }
            private set { m_weatherMode = value; }
        }

        public int NbTurnInBattle
        {
            get { return m_nbTurnInBattle; }
            private set { m_nbTurnInBattle = value; }
        }

        /// <summary>
        /// Keyed by offset from the starting turn, so key 0 is the starting turn's weather.
        /// </summary>
        public Dictionary<int, int> m_weatherList = new Dictionary<int, int>();
        public float m_minNeighborHexCost = -1;
        private Dictionary<StackLogic, string> m_stackLogicCode = new Dictionary<StackLogic, string>();
        public Dictionary<HexagonLogic, Dictionary<HexagonLogic, float>> m_linkCostForCurrentPathfind = new Dictionary<HexagonLogic, Dictionary<HexagonLogic, float>>();

        /// <summary>
        /// Precomputes one weather value per turn from GEN001 to GEN002 inclusive. For example,
        /// start 3 and end 7 give keys 0 to 4 for turns 3 to 7. Random modes first read their
        /// interval and battle length, and forced mode reads its fixed value. CurrentWeather is
        /// then taken from key 0. Entries are added with Add, so the dictionary must not already
        /// hold these keys.
        /// </summary>
        public void InitWeather()
        {
            Weathermode = GetWeatherMode();
            m_startingTurn = ParametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN001", 1);
            m_endingTurn = ParametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN002", 1);
            int totalSizeOfArray = m_endingTurn - m_startingTurn + 1;
            if (Weathermode != WeatherMode.ForcedWeather && Weathermode != WeatherMode.NoWeather)
            {
                NbTurnRandomWeather = GetNbTurnBetweenRandomWeather();
                m_turnBeforeChangeRandomWeather = NbTurnRandomWeather;
                NbTurnInBattle = GetNbTurnInBattle();
            }
            if (Weathermode == WeatherMode.ForcedWeather)
            {
                ForcedWeather = ManageForcedWeather();
            }
            for (int def = 0; def < totalSizeOfArray; def++)
            {
                int weatherbyday = 0;
                // Random modes chain from the previous turn's value. The first turn passes 0 and
                // sets the first-turn flag instead.
                if (def > 0)
                {
                    weatherbyday = m_weatherList[def - 1];
                }
                switch (Weathermode)
                {
                    case WeatherMode.Historical:
                        m_weatherList.Add(def, GetHistoricalWeatherByTurn(m_startingTurn + def));
                        break;
                    case WeatherMode.RandomByDiff:
                        m_weatherList.Add(def, ManageDiffRandom(weatherbyday, m_startingTurn + def, def == 0));
                        break;
                    case WeatherMode.RandomClassic:
                        m_weatherList.Add(def, ManageClassicRandom(m_startingTurn + def, weatherbyday, def == 0));
                        break;
                    case WeatherMode.ForcedWeather:
                        m_weatherList.Add(def, ForcedWeather);
                        break;
                    case WeatherMode.NoWeather:
                        m_weatherList.Add(def, (int)WeatherConstants.WeatherEnum.Fine);
                        break;
                }
            }
            CurrentWeather = m_weatherList[0];

        }
        #endregion

        #region Scenario Method

        /// <summary>
        /// Shared setup for every start path, and the order matters. Scenario data must be set
        /// before the generators read its seed and turn. Parameters must be set before the supply
        /// mode and every option lookup. The map must exist before its limits, strategic movement
        /// flags and supply zones are set. Weather is prepared before the units are created.
        /// </summary>
        private void ScenarioInit(ScenarioData datas, WBParametersData parametersData, WBString.StringContainer mapXmlData, bool useLogicMapReference = false, MapLogic logicMap = null) 
        {
            m_scenarioData = datas;
            CreateImpulsionRandom();
            CreateWeatherRandom();
            m_parametersData = parametersData;
            m_stacks = new List<StackLogic>();
            m_airUnits = new List<AirUnitLogic>();
            m_blueSupplyZones = new List<MapCoordinate>();
            m_redSupplyZones = new List<MapCoordinate>();
            m_unitsListToRemove = new List<UnitData>();
            m_battleName = ScenarioDataHelper.GetBattleName(datas.ExcelId);
            m_supplyMode = GetSupplyMode();
            // A reused map is cleared and kept; otherwise a new one is loaded from the XML data.
            if (useLogicMapReference)
            {
                m_logicMap = logicMap;
                m_logicMap.ClearMapLogic();
            }
            else
            {
                InitMap(mapXmlData);
            }            
            InitializeMapLimits();
            m_logicMap.InitHexagonStratMovPossibility(this);
            CreateSupplyZones();
            CreateDiceProfile();
            CreateStackingMode(m_scenarioData.ExcelId);
            InitWeather();
            CreateUnitsLogic();
            InitVictoryConditions();
            InitializeReinforcementZones();
        }

        /// <summary>
        /// Gives every unit Ok supply, then computes availability and zones of control from that
        /// state.
        /// </summary>
        private void InitSupplyAndZoc()
        {
            foreach (StackLogic stack in Stacks)
            {
                foreach (UnitData unit in stack.Units)
                {
                    unit.SupplyLevel = ScenarioConstants.SupplyLevel.Ok;
                }
            }
            ComputeAllUnitsAvailability();
            UpdateZoc();
            AddZocTerritory();
        }

        /// <summary>
        /// Sets up a fresh game and its controlled zones and supply, but does not start an
        /// impulsion.
        /// </summary>
        public void CreateNewGame(ScenarioData datas, WBParametersData parametersData, WBString.StringContainer mapXmlData, bool useLogicMapReference = false, MapLogic logicMap = null)
        {
            ScenarioInit(datas, parametersData, mapXmlData, useLogicMapReference, logicMap);
            InitControledZone();
            InitSupplyAndZoc();
        }

        public void StartGame(ScenarioData datas, WBParametersData parametersData, WBString.StringContainer mapXmlData, bool useLogicMapReference = false, MapLogic logicMap = null)
        {
            ScenarioInit(datas, parametersData, mapXmlData, useLogicMapReference, logicMap);
            // A new impulsion starts only if the scenario did not end in the previous one.
            if (!IsEndGame_EndScenarioPreviousImpulsion()) StartNewImpulsion();
        }

        public void StartSavedGame(ScenarioData datas, WBParametersData parametersData, WBString.StringContainer mapXmlData, bool useLogicMapReference = false, MapLogic logicMap = null)
        {
            ScenarioInit(datas, parametersData, mapXmlData, useLogicMapReference, logicMap);
            StartSavedImpulsion();
        }


        /// <summary>
        /// Reduced setup with data, impulsion random, parameters, an empty stack list, battle name,
        /// map and stacking mode. It creates no units, weather or supply zones.
        /// </summary>
        public void ScenarioDebugInit(ScenarioData datas, WBParametersData parametersData, WBString.StringContainer mapXmlData)
        {
            m_scenarioData = datas;
            WBDebug.Log("ScenarioLogic> CreateImpulsionRandom with seed : " + m_scenarioData.RandomSeed, false);
            CreateImpulsionRandom();
            m_parametersData = parametersData;
            m_stacks = new List<StackLogic>();
            m_battleName = ScenarioDataHelper.GetBattleName(datas.ExcelId);
            InitMap(mapXmlData);
            CreateStackingMode(m_scenarioData.ExcelId);
        }

        private void CreateStackingMode(String excelId)
        {
            m_isStackingActivated = IsStackingActivated();
        }

        public MapLogic CreateLogicMap(WBString.StringContainer mapInfo)
        {
            MapLogic logicMap = MapLogic.LoadOptimized(mapInfo);
            return logicMap;
        }

        /// <summary>
        /// When both corner parameters are "-1", the whole map is flagged with no corners. When
        /// neither is "0", both corners are read as coordinates and passed to the map. If either is
        /// "0", neither branch runs and the corners and hexagon flags are left unchanged.
        /// </summary>
        public void InitializeMapLimits()
        {
            String upCornerIdParamFeature1 = ParametersData.GetParameterString(m_scenarioData.ExcelId + "MAP001", 1);
            String downCornerIdParamFeature1 = ParametersData.GetParameterString(m_scenarioData.ExcelId + "MAP002", 1);
            if(upCornerIdParamFeature1.Equals("-1") && downCornerIdParamFeature1.Equals("-1"))
            {
                m_upCorner = null;
                m_downCorner = null;
                m_logicMap.InitHexagonIsOnScenario(m_upCorner, m_downCorner, true);
            }
            else if (!upCornerIdParamFeature1.Equals("0") && !downCornerIdParamFeature1.Equals("0"))
            {
                m_upCorner = ParametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "MAP001", 1);
                m_downCorner = ParametersData.GetParameterMapCoordinate(m_scenarioData.ExcelId + "MAP002", 1);
                m_logicMap.InitHexagonIsOnScenario(m_upCorner, m_downCorner, false);
            }            
        }

        private void InitMap(WBString.StringContainer mapInfo)
        {
            m_logicMap = CreateLogicMap(mapInfo);
        }

        /// <summary>
        /// Ids containing "GRU" become ground stacks and those containing "AIU" become air units;
        /// any other id is skipped. "GRU" is tested first.
        /// </summary>
        private void CreateUnitsLogic()
        {
            foreach (UnitData unit in m_scenarioData.UnitsList)
            {
                if (unit.ExcelId.Contains("GRU"))
                {
                    CreateStackLogic(unit);
                }
                else if (unit.ExcelId.Contains("AIU"))
                {
                    CreateAirUnit(unit);
                }                    
            }
        }


        /// <summary>
        /// Places a ground unit in the Ok state on its hexagon and throws if the coordinates match
        /// no hexagon. Units sharing a hexagon merge into one stack. Each placed unit is also added
        /// to SelectedUnits, so every stack starts with all its units selected.
        /// </summary>
        private void CreateStackLogic(UnitData unit)
        {
            if (unit.UnitState == ScenarioConstants.UnitState.Ok)
            {
                HexagonLogic hex = m_logicMap.GetHexagonByGridCoord(unit.Coordinates);
                if (hex == null)
                {
                    throw new Exception("Invalid hexagon at coord : " + unit.Coordinates.PrintString() + " for unit : " + unit.ExcelId);
                }

                //check unit is not already in this stack
                //overt impossible here coz we create stack logic, but we use to resolve a bug....
                StackLogic unitLogicStack = GetStackFromUnitsList(unit.ExcelId);
                if (unitLogicStack != null)
                {
                    WBDebug.LogError("ScenarioLogic CreateStack > unit " + unit.ExcelId + " Already exist in scenario logic", true);
                }

                if (hex.StackLogic == null)
                {
                    StackLogic stack = new StackLogic(this, hex);
                    stack.AddUnit(unit);
                    hex.StackLogic = stack;
                    m_stacks.Add(stack);
                }
                else
                {
                    hex.StackLogic.AddUnit(unit);
                }
                hex.StackLogic.SelectedUnits.Add(unit);
            }
            
        }
        #endregion

        #region Random Init

        /// <summary>
        /// Seeded directly with the scenario seed; unlike the impulsion generator, it does not use
        /// the turn or impulsion.
        /// </summary>
        public void CreateWeatherRandom()
        {
            AddLogForDebugRandom("*** Weather Random Creation ***");
            AddLogForDebugRandom("Weather Seed : " + m_scenarioData.RandomSeed);
            m_weatherRandom = new WBRandom(m_scenarioData.RandomSeed, this);
        }

        /// <summary>
        /// Derives the impulsion seed from the base seed by one draw plus CurrentTurn further
        /// draws, keeps the last value and adds CurrentImpulsion. For example, with CurrentTurn 2,
        /// three draws are made and the seed is the third value plus the impulsion number.
        /// </summary>
        public void CreateImpulsionRandom()
        {
            WBRandom baseRandom = new WBRandom(m_scenarioData.RandomSeed, this);

            AddLogForDebugRandom("*** Random Creation ***");
            AddLogForDebugRandom("Base Game Seed : " + m_scenarioData.RandomSeed);

            int newSeed = baseRandom.Next();
            AddLogForDebugRandom("Computing seed for turn : " + m_scenarioData.CurrentTurn);
            for (int i = 0; i < m_scenarioData.CurrentTurn; i++)
            {
                newSeed = baseRandom.Next();
            }
            m_impulsionRandom = new WBRandom(newSeed + m_scenarioData.CurrentImpulsion, this);
            AddLogForDebugRandom("Impulsion Seed : " + (newSeed + m_scenarioData.CurrentImpulsion) + "(" + newSeed + " + " + m_scenarioData.CurrentImpulsion + ")");
        }
        #endregion

        public void CreateDiceProfile()
        {
            // The dice profile comes from the "GEN017" row, column 1.
            m_diceProfile = ParametersData.GetParameterDiceProfile(m_scenarioData.ExcelId + "GEN017", 1);
        }

        /// <summary>
        /// Turn start sequence. Occupation points are skipped on displayed turn 1, and
        /// strategic-move flags are cleared. Zones of control, supply zones, replenishment and
        /// spawns are then refreshed. On the scenario's starting turn, every unit gets Ok supply,
        /// as in InitSupplyAndZoc. On later turns supply is computed with the removal list, and the
        /// controlled-zone difference is updated. UpdateZoc runs again after availability, so the
        /// zones reflect spawned units and their new supply.
        /// </summary>
        private void StartNewTurn()
        {
            if (GetCurrentTurnDisplayed() != 1)
            {
                OccupationObjectifUpdatePoints();
            }

            foreach (StackLogic stack in m_stacks)
            {
                foreach(UnitData unit in stack.Units)
                {
                    unit.m_unitImpulsionData.HasStratMove = false;
                }
            }
            UpdateZoc();
            InitializeSupplyZones();
            InitializeTurnReplenishment();

            SpawnUnitStartTurn();

            if (m_scenarioData.CurrentTurn == ScenarioDataHelper.GetStartingTurn(m_scenarioData.ExcelId, m_parametersData))
            {
                foreach (StackLogic stack in Stacks)
                {
                    foreach (UnitData unit in stack.Units)
                    {
                        unit.SupplyLevel = ScenarioConstants.SupplyLevel.Ok;
                    }
                }
                ComputeAllUnitsAvailability();
                UpdateZoc();
                AddZocTerritory();
            }
            else
            {
                ComputeAllUnitsSupply(m_unitsListToRemove);
                ComputeAllUnitsAvailability();
                UpdateZoc();
                AddZocTerritory();
                UpdateControledZoneCountDifference();
            }
        }
        /// <summary>
        /// A saved turn only refreshes the zones of control.
        /// </summary>
        private void StartSavedTurn()
        {
            UpdateZoc();
        }
    }
}
