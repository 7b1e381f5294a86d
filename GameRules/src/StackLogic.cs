/*
 * Holds the units of one stack standing on a hexagon and derives what the rules need from them:
 * the top unit to show, stacking limits, attack, defense and movement values read from the
 * parameter tables, fatigue, supply and status changes, sight and visibility, and the stack's zone
 * of control. Movement comes from several searches over the hexagon map that share per-stack
 * state. m_currentMovementPointsPF and m_currentStratMovementPointsPF set the budget,
 * m_linkCostForCurrentPathfind caches link costs computed under that budget, and m_minPathCosts
 * keeps the best cost per hexagon during a flood. Each search resets that state when it starts.
 * ComputeStratAvailableHexagons must follow ComputeAvailableHexagons, because it resumes from the
 * costs and frontier the first pass leaves. Static helpers used by the AI group enemy stacks into
 * connected zones of control and find which enemy units can reach a hexagon.
 */
using GameRules.IATelveren;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules
{
    /// <summary>
    /// Created with its ScenarioLogic and occupied hexagon; units come later through AddUnit or
    /// AddUnits. Many queries below, such as GetCoordinates, GetOrientation and GetStackFaction,
    /// read the first unit, so they need a non-empty stack.
    /// </summary>
    public class StackLogic
    {
        /// <summary>
        /// The visibility level of the stack.
        /// Invalid if player's stack (=fov deactivated), computed if enemy's stack.
        /// </summary>
        private StackVisibility m_visibility = StackVisibility.Invalid;
        /// <summary>
        /// The impulsion visibility level of the stack.
        /// Use to hide an effect impulsion visibility until impulsion end.
        /// </summary>
        private StackVisibility m_impulsionVisibility = StackVisibility.Invalid;
        /// <summary>
        /// Max distance of the stack.
        /// </summary>
        private int m_maxDistanceOfSight = -1;
        /// <summary>
        /// Data structure used to store the stored unit for when a battle is done and the stack dies.
        /// </summary>
        private UnitData m_storedUnit;

        /// <summary>
        /// Used to store movement cost for each hexagon, thus optimizing pathfinding
        /// </summary>
        private Dictionary<HexagonLogic, float> m_unitMovementCostDictionary;
        /// <summary>
        /// A list of all reachable hexagons for the given stack
        /// </summary>
        private List<HexagonLogic> m_availablesHexagons;
        /// <summary>
        /// Hexagons within the normal movement points that lie in a zone of control visible to this
        /// stack's faction. ComputeAllAvailableITE puts such hexagons here instead of in
        /// m_availablesHexagons, so the two lists never share a hexagon reached by the same rule.
        /// </summary>
        private List<HexagonLogic> m_visibleZocHexagons;
        /// <summary>
        /// A list of all reachable hexagons for the given stack
        /// </summary>
        private List<HexagonLogic> m_stratAvailablesHexagons;
        /// <summary>
        /// Used in A* algorithm to store min costs when doing pathfind
        /// </summary>
        private Dictionary<HexagonLogic, float> m_minPathCosts;
        /// <summary>
        /// Used in A* algorithm to compare the distance.
        /// </summary>
        private HexagonLogic.NeighborShortestDistanceComparer m_distComparer;
        /// <summary>
        /// Used in A* algorithm to compare the costs.
        /// </summary>
        private HexagonMinCostComparer m_hexComparer;

        /// <summary>
        /// A list of hexagons along the current shortest path.
        /// </summary>
        private List<HexagonLogic> m_shortestPathList;
        /// <summary>
        /// Chain of hexagons found by the last supply search, from the supply source to the
        /// occupied hexagon. ComputeAvailableHexagons sets it to null, and
        /// ComputeUnitShortestSupplyPathList gives it a new list before each source it searches.
        /// </summary>
        public List<HexagonLogic> currentShortestPathList;

        /// <summary>
        /// A list of computed movement point payment for a hexagon link.
        /// Used to store cost of a link for a fixed movement type (strategic, tactical, airborne).
        /// </summary>
        public Dictionary<HexagonLogic, Dictionary<HexagonLogic, float>> m_linkCostForCurrentPathfind;
        /// <summary>
        /// Frontier handed from ComputeAllAvailableITE to ComputeAllStratAvailableITE. After
        /// ComputeAvailableHexagons it holds the hexagons that were only reachable with strategic
        /// movement, and ComputeStratAvailableHexagons resumes the flood from them.
        /// </summary>
        private List<HexagonLogic> currentHexLookAt;
        /// <summary>
        /// The number of movement points remaining.
        /// Meaning the strategic move is counted.
        /// </summary>
        private float m_currentMovementPointsPF;
        /// <summary>
        /// The number of strategic movement points if any.
        /// </summary>
        private float m_currentStratMovementPointsPF;
        /// <summary>
        /// The total cost of the current path.
        /// That means you can enter your own hexagon!
        /// That generates use cases where the path is equals to the HexagonOccupied
        /// and when you issue a move order, a retreat order is issued instead.
        /// </summary>
        private float m_currentPathCost;

        /// <summary>
        /// A list of computed movement point payment for a hexagon link.
        /// Used to store cost of a link for a fixed movement type (strategic, tactical, airborne).
        /// IA version
        /// </summary>
        public Dictionary<HexagonLogic, Dictionary<HexagonLogic, float>> m_linkCostForCurrentPathfindIA;
        /// <summary>
        /// Scratch out variable for the inner dictionary of m_linkCostForCurrentPathfindIA, reused
        /// by every lookup in GetNeighborMovementCostTerrainOnlyWithCache; its value only means
        /// something right after TryGetValue fills it.
        /// </summary>
        private Dictionary<HexagonLogic, float> startDictionaryIA;

        /// <summary>
        /// Scratch out variable for the inner dictionary of m_linkCostForCurrentPathfind, shared by
        /// the movement and supply cache lookups; it only means something right after TryGetValue
        /// fills it.
        /// </summary>
        private Dictionary<HexagonLogic, float> startDictionary;
        /// <summary>
        /// Scratch out variable for the inner dictionary of
        /// ScenarioLogic.m_enterHexagonPMCostCache, filled by TryGetValue in
        /// GetEnterHexagonPMCostWithCache.
        /// </summary>
        private Dictionary<NeighborHexagonLink, float> m_enterHexagonPMCostOutDictionary;


        /// <summary>
        /// A list of all units of the stack
        /// </summary>
        private List<UnitData> m_units;
        /// <summary>
        /// A list of all selected units inside that stack
        /// </summary>
        private List<UnitData> m_selectedUnits;

        /// <summary>
        /// Cached faction, Invalid until GetStackFaction first reads it from the first unit;
        /// nothing in this class sets it back afterwards.
        /// </summary>
        private ScenarioConstants.Faction m_stackFaction;

        /// <summary>
        /// The stack's currently occupied hexagon
        /// </summary>
        private HexagonLogic m_currentOccupiedHexagon;
        /// <summary>
        /// The scenario logic
        /// </summary>
        private ScenarioLogic m_scenarioLogic;

        /// <summary>
        /// The current stack weight
        /// </summary>
        private int m_currentStackWeight;

        /// <summary>
        /// The current amount of special units in the stackLimit
        /// </summary>
        private int m_currentSpecialUnitsCount;
        /// <summary>
        /// The period stack limit, cached stack limit value 
        /// /!\ Warning MUST be reset when period changes
        /// </summary>
        private int m_stackLimit = -1;
        /// <summary>
        /// The period special units stack limit, cached stack limit specials units value 
        /// /!\ Warning MUST be reset when period changes
        /// </summary>
        private int m_stackSpecialUnitsLimit = -1;

        /// <summary>
        /// Field or support unit type enumeration
        /// </summary>
        public enum FieldOrSupportUnitType {
            /// <summary>
            /// Values are compared with the unit kind read from column 5 of the unit row. A kind
            /// below Artillery is a field unit, a kind from Artillery up to but not including
            /// EndSupport is a support unit, and Boat and Commander are tested by equality for
            /// naval and commander units.
            /// </summary>
            Field = 1,
            Artillery = 10,
            Boat = 11,
            EndSupport = 20,
            Commander = 99
        }

        /// <summary>
        /// Picks the units a stack-level value is computed from: the selection, or every unit when
        /// nothing is selected, narrowed to the available ones when at least one is available. For
        /// example, three selected units with one available give that single unit, and three
        /// selected with none available give all three. The returned list is always a new list, so
        /// callers may change it without touching the stack.
        /// </summary>
        public List<UnitData> GetBestAvailableSelectedUnits()
        {
            List<UnitData> unitList = null;
            if (SelectedUnits.Count == 0)
                unitList = Units;
            else
                unitList = SelectedUnits;

            List<UnitData> availableUnits = new List<UnitData>();
            List<UnitData> notAvailableUnits = new List<UnitData>();

            foreach (UnitData unit in unitList)
            {
                if (unit.IsAvailable)
                {
                    availableUnits.Add(unit);
                }
                else
                {
                    notAvailableUnits.Add(unit);
                }
            }

            unitList = availableUnits;

            // Falls back to the unavailable units so a stack with no available unit still yields
            // values; an empty stack with an empty selection gives an empty list.
            if (availableUnits.Count == 0)
            {
                unitList = notAvailableUnits;
            }

            return unitList;
        }

        /// <summary>
        /// Top unit among the units GetBestAvailableSelectedUnits returns; null when the stack has
        /// no unit.
        /// </summary>
        public UnitData GetStackTopUnitId()
        {
            return GetTopUnit(GetBestAvailableSelectedUnits());
        }

        /// <summary>
        /// Same choice made among the units that are not in the selection; null when every unit is
        /// selected.
        /// </summary>
        public UnitData GetStackTopUnitIdFromNotSelected()
        {
            return GetTopUnit(NotSelectedUnits);
        }

        /// <summary>
        /// Same choice made over every unit of the stack, ignoring the selection.
        /// </summary>
        public UnitData GetAllStackTopUnit()
        {
            return GetTopUnit(m_units);
        }

        /// <summary>
        /// Chooses the unit shown on top of the stack. Available units are preferred. Among them,
        /// the first of Type1, Type2, Type3 and Type4 that is present decides the group, and within
        /// that group the unit with the highest normal attack wins, the earliest in list order on
        /// ties. When none of the four types is present, the whole active group is kept. Calling
        /// GetUnitNormalAttack refreshes each candidate's status as a side effect.
        /// </summary>
        private UnitData GetTopUnit(List<UnitData> unitList)
        {
            List<UnitData> availableUnits = new List<UnitData>();
            List<UnitData> notAvailableUnits = new List<UnitData>();

            foreach (UnitData unit in unitList)
            {
                if (unit.IsAvailable)
                {
                    availableUnits.Add(unit);
                }
                else
                {
                    notAvailableUnits.Add(unit);
                }
            }

            List<UnitData> activeUnits = availableUnits;

            if (availableUnits.Count == 0)
            {
                activeUnits = notAvailableUnits;
            }

            // Groups the active units by unit type, read from column 4. The Contains check keeps a
            // unit once even if the given list holds it twice.
            Dictionary<ScenarioConstants.UnitType, List<UnitData>> unitsByType = new Dictionary<ScenarioConstants.UnitType, List<UnitData>>();

            foreach (UnitData unit in activeUnits)
            {
                UnitData unitTest = unit;
                ScenarioConstants.UnitType unitType = GetUnitType(unitTest);

                //setup the dictionary entries...
                if (!unitsByType.ContainsKey(unitType))
                {
                    unitsByType.Add(unitType, new List<UnitData>());
                }

                if (!unitsByType[unitType].Contains(unitTest))
                {
                    unitsByType[unitType].Add(unitTest);
                }
            }

            // Priority of the types for the top unit: a Type1 unit always wins over a Type2, a
            // Type2 over a Type3, and so on, whatever their attack values.
            List<ScenarioConstants.UnitType> validOrderOfTypes = new List<ScenarioConstants.UnitType>();

            validOrderOfTypes.Add(ScenarioConstants.UnitType.Type1);
            validOrderOfTypes.Add(ScenarioConstants.UnitType.Type2);
            validOrderOfTypes.Add(ScenarioConstants.UnitType.Type3);
            validOrderOfTypes.Add(ScenarioConstants.UnitType.Type4);

            //find the first of these found
            foreach (ScenarioConstants.UnitType type in validOrderOfTypes)
            {
                if (unitsByType.ContainsKey(type) && unitsByType[type].Count > 0)
                {
                    activeUnits = unitsByType[type];
                    break;
                }
            }

            //after the reduction in activeUnits we know there is at least one
            List<UnitData> sameTypeUnits = new List<UnitData>();
            // Starts at -1, so any attack of 0 or more replaces the candidates, while units at
            // exactly -1 are gathered by the equality branch until such a unit appears. For
            // example, attacks of 4, 6 and 6 keep the second and third units, and the second is
            // returned.
            float currentMaxAttack = -1;
            float currentNormalAttack = 0;
            foreach (UnitData unit in activeUnits)
            {
                UnitData unitTest = unit;
                currentNormalAttack = GetUnitNormalAttack(unitTest);

                if (currentNormalAttack > -1 && currentNormalAttack > currentMaxAttack)
                {
                    sameTypeUnits.Clear();
                    sameTypeUnits.Add(unitTest);
                    currentMaxAttack = currentNormalAttack;
                }
                else if (currentNormalAttack == currentMaxAttack)
                {
                    sameTypeUnits.Add(unitTest);
                }
            }
            // Empty only when the active group had no unit, that is the given list was empty, or
            // when every attack was below -1.
            if (sameTypeUnits.Count > 0)
            {
                return sameTypeUnits[0];
            }
            else
            {
                WBDebug.LogError("StackLogic> Could not determine top stack unit!");
                return null;
            }
        }

        /// <summary>
        /// Last stored unit
        /// </summary>
        public UnitData StoredUnit
        {
            get
            {
                return m_storedUnit;
            }

        }
        /// <summary>
        /// Store the stack's top unit
        /// </summary>
        public void StoreTopUnitForAnimations()
        {
            // Captures the current top unit so GetDeathType reads this unit, rather than whatever
            // is on top when it is called.
            m_storedUnit = GetStackTopUnitId();
        }

        /// <summary>
        /// Determines if the top unit for the stack is available
        /// Enemies are always considered available so we don't show them as grey on the map
        /// </summary>
        /// <returns></returns>
        public bool DisplayUnitAvailable()
        {
            // Enemy means here not of the active faction, per IsEnemyStack. For the active faction
            // the top unit's availability is returned, which requires the stack to hold at least
            // one unit.
            if (IsEnemyStack())
                return true;

            return GetStackTopUnitId().IsAvailable;
        }

        /// <summary>
        /// Returns a collection of ZOC Borders, each contain hexagons at the border between 
        /// friendly and enemy stacks
        /// </summary>
        /// <param name="scenarioLogic"></param>
        /// <param name="enemyFaction"></param>
        /// <returns></returns>
        public static List<IAZocBorder> IA_GetZocZones(ScenarioLogic scenarioLogic, ScenarioConstants.Faction enemyFaction)
        {
            // Builds one IAZocBorder per group of enemyFaction stacks whose zones connect. A stack
            // already listed as an enemy of an earlier zone is skipped, so each group is computed
            // once, starting from its first stack in scenarioLogic.Stacks order.
            List<IAZocBorder> zocZones = new List<IAZocBorder>();
            bool isAlreadyIn;

            foreach (StackLogic enemyStack in scenarioLogic.Stacks)
            {
                if (enemyFaction == enemyStack.GetStackFaction())
                {
                    isAlreadyIn = false;
                    // Checks every zone built so far; a stack collected by the propagation of an
                    // earlier zone is not used as a new seed.
                    foreach (IAZocBorder zocBorder in zocZones)
                    {
                        if (zocBorder.Enemies.Contains(enemyStack))
                        {
                            isAlreadyIn = true;
                            break;
                        }
                    }
                    if (isAlreadyIn) continue;

                    IAZocBorder resultZocBorder = new IAZocBorder();
                    IA_GetEnemiesComonZocBorderOnly(enemyStack, scenarioLogic, resultZocBorder);
                    zocZones.Add(resultZocBorder);
                }
            }
            return zocZones;
        }

        /// <summary>
        /// Fill the general zone of enemy zone & zone boundary with the given stack.
        /// IAZocBorderOnly version.
        /// </summary>
        /// <param name="enemyStack">Enemy stack of which we want to get the general zone.</param>
        /// <param name="scenarioLogic">Scenario logic.</param>
        /// <param name="zocBorder">Zoc border zone</param>
        public static void IA_GetEnemiesComonZocBorderOnly(StackLogic enemyStack, ScenarioLogic scenarioLogic, IAZocBorder zocBorder)
        {
            // Fills the whole zone first, then keeps only its border hexagons and tries to order
            // that border as one walk through adjacent hexagons.
            IA_GetEnemiesComonZoc(enemyStack, scenarioLogic, zocBorder);


            // The copy is taken before any removal so each hexagon is tested against the full
            // zone, not against a border that is already shrinking.
            List<HexagonLogic> zoneCopy = new List<HexagonLogic>(zocBorder.HexagonBorder);

            // Delete all hexagon wich have only neighbor hexagons in zone.
            for (int i = zocBorder.HexagonBorder.Count - 1; i >= 0; i--)
            {
                // A hexagon is removed when all its neighbors are in the zone, so only interior
                // hexagons go. A neighbor outside the map comes back as null, is not in the copy,
                // and so keeps the hexagon on the border. Iterating backwards lets Remove run
                // inside the loop without skipping entries.
                HexagonLogic toTestHex = zocBorder.HexagonBorder[i];
                bool toRemove = true;
                foreach (NeighborHexagonLink linkNeighb in toTestHex.m_neighbors)
                {
                    NeighborHexagonLink neighb = linkNeighb;
                    HexagonLogic hex = scenarioLogic.LogicMap.GetHexagonByGridCoord(neighb.neighborCoordinate);
                    if (!zoneCopy.Contains(hex))
                        toRemove = false;
                }
                if (toRemove)
                    zocBorder.HexagonBorder.Remove(toTestHex);
            }

            // An empty border, such as a stack with an empty ZocList, ends here before the walk
            // needs a first hexagon.
            if (zocBorder.HexagonBorder.Count == 0)
                return;

            // To avoid extra branches
            HexagonLogic hexStart = zocBorder.HexagonBorder[0];
            // Depth-first walk with two parallel stacks: tStart holds the hexagon to continue from
            // and vsStack the border hexagons already visited on that branch. Each branch owns its
            // own copy of the visited list, so sibling branches do not see each other's steps.
            Stack<HexagonLogic> tStart = new Stack<HexagonLogic>();
            tStart.Push(hexStart);
            List<HexagonLogic> vStart = new List<HexagonLogic>();
            vStart.Add(hexStart);
            Stack<List<HexagonLogic>> vsStack = new Stack<List<HexagonLogic>>();
            List<List<HexagonLogic>> possibleBorders = new List<List<HexagonLogic>>();
            vsStack.Push(vStart);

            // Search by restricting to border borders
            while (tStart.Count > 0)
            {
                hexStart = tStart.Pop();
                vStart = vsStack.Pop();
                foreach (NeighborHexagonLink link in hexStart.m_neighbors)
                {
                    NeighborHexagonLink neighb = link;
                    HexagonLogic testHex = scenarioLogic.LogicMap.GetHexagonByGridCoord(neighb.neighborCoordinate);
                    List<HexagonLogic> vtemp = new List<HexagonLogic>(vStart);
                    // Steps only to border hexagons not yet on this branch. For example, with
                    // border A, B and C where only A touches B and B touches C, the branch from A
                    // visits A, B, then C, and its list then matches the border size.
                    if (zocBorder.HexagonBorder.Contains(testHex) && !vStart.Contains(testHex))
                    {
                        vtemp.Add(testHex);
                        tStart.Push(testHex);
                        vsStack.Push(vtemp);
                        // When a branch has visited every border hexagon, that ordered list
                        // replaces the border. The break only leaves this neighbor loop, so the
                        // walk continues over the entries still stacked, and a later complete
                        // branch replaces the border again. When no branch covers the whole
                        // border, the filtered, unordered border stays.
                        if (zocBorder.HexagonBorder.Count == vtemp.Count)
                        {
                            zocBorder.HexagonBorder = vtemp;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill the general zone of enemy zone & zone boundary with the given stack.
        /// IAKillFalseEnemyZoc version.
        /// </summary>
        /// <param name="enemyStack">Enemy stack of which we want to get the general zone.</param>
        /// <param name="scenarioLogic">Scenario logic.</param>
        public static void IA_GetEnemiesComonZoc(StackLogic enemyStack, ScenarioLogic scenarioLogic, IAZocBorder zocBorder)
        {
            // Flood fill from the stack's zone of control. The given stack is recorded first so
            // IA_GetZocZones does not start another zone from it.
            zocBorder.Enemies.Add(enemyStack);

            Stack<HexagonLogic> hexagonsStack = new Stack<HexagonLogic>();
            ScenarioConstants.Faction playerFaction = enemyStack.GetStackFaction();
            // The opposite faction of the given stack: Blue gives Red, and any other faction gives
            // Blue.
            ScenarioConstants.Faction enemyFaction = playerFaction == ScenarioConstants.Faction.Blue ? ScenarioConstants.Faction.Red : ScenarioConstants.Faction.Blue;

            // The start of zone, we just want zocs of the stack
            foreach (HexagonLogic zocHex in enemyStack.ZocList)
            {
                if (!zocBorder.HexagonBorder.Contains(zocHex))
                {
                    zocBorder.HexagonBorder.Add(zocHex);
                }
                if (!hexagonsStack.Contains(zocHex))
                {
                    hexagonsStack.Push(zocHex);
                }
            }

            // Propagation
            while (hexagonsStack.Count > 0)
            {
                HexagonLogic toTestHex = hexagonsStack.Pop();
                // A neighbor joins the zone when IsHexagonNotZoc returns false for the opposite
                // faction, or when it holds a stack of the same faction as the given stack. Each
                // newly added hexagon is pushed, so the zone grows along chains of such hexagons.
                // The stack on a joined hexagon is added to Enemies, even when the hexagon itself
                // was already in the zone.
                foreach (NeighborHexagonLink link in toTestHex.m_neighbors)
                {
                    NeighborHexagonLink neighb = link;
                    HexagonLogic neighHex = scenarioLogic.LogicMap.GetHexagonByGridCoord(neighb.neighborCoordinate);

                    if (neighHex != null)
                    {
                        bool isNotZoc = !neighHex.IsHexagonNotZoc(enemyFaction);
                        bool isEnemyHex = neighHex.StackLogic == null ? false : neighHex.StackLogic.GetStackFaction() == playerFaction;

                        if (isNotZoc || isEnemyHex)
                        {
                            if (!zocBorder.HexagonBorder.Contains(neighHex))
                            {
                                zocBorder.HexagonBorder.Add(neighHex);
                                hexagonsStack.Push(neighHex);
                            }
                            if (!zocBorder.Enemies.Contains(neighHex.StackLogic))
                            {
                                zocBorder.Enemies.Add(neighHex.StackLogic);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Select all units in the stack (by ref)
        /// </summary>
        public void SelectAllUnits()
        {
            // Refills the existing selection list in place, so anyone holding the SelectedUnits
            // list sees the change.
            SelectedUnits.Clear();
            SelectedUnits.AddRange(Units);
        }

        /// <summary>
        /// Returns a list of all the enemies within actionable distance
        /// </summary>
        /// <param name="scenarioLogic"></param>
        /// <param name="TestHex"></param>
        /// <param name="hexPathes">The paths for each unit to attack in the given hexagon</param>
        /// <returns></returns>
        public static Dictionary<UnitData, StackLogic> IA_GetEnemiesUnitsAtRange(
            ScenarioLogic scenarioLogic,
            HexagonLogic TestHex, 
            Dictionary<UnitData, List<HexagonLogic>> hexPathes = null)
        {
            // Finds each available unit of the stacks that scenarioLogic.GetStacks returns for
            // StackGetterFlags.Enemy that can reach a hexagon next to TestHex with its remaining
            // movement points. Each such unit is mapped to its stack, and when hexPathes is given
            // the path found is recorded for it.
            Dictionary<UnitData, StackLogic> toReturn = new Dictionary<UnitData, StackLogic>();

            List<StackLogic> ennemyStack = scenarioLogic.GetStacks(StackGetterFlags.Enemy);
            foreach (StackLogic stack in ennemyStack)
            {
                // Cheap filter before any path search. The unit only has to reach a neighbor of
                // TestHex, so one hexagon is taken off the distance, and each remaining hexagon
                // costs at least m_minNeighborHexCost. For example, a distance of 5 with a minimum
                // cost of 1 needs 4 movement points.
                float distTo = Math.Max(stack.GetCoordinates().DistanceTo(TestHex.m_gridCoordinates) - 1, 0);
                float minMPNeeded = distTo * scenarioLogic.m_minNeighborHexCost;
                foreach (UnitData unit in stack.Units)
                {
                    if (unit.IsAvailable)
                    {
                        if (unit.m_unitImpulsionData.MovementPoints >= minMPNeeded)
                        {
                            bool hasAtLeastOneNeighbInRange = false;
                            Dictionary<HexagonLogic, float> dictCostTest = new Dictionary<HexagonLogic, float>();
                            List<HexagonLogic> possiblePath = null;

                            foreach (NeighborHexagonLink link in TestHex.m_neighbors)
                            {
                                NeighborHexagonLink neighb = link;
                                HexagonLogic testHex = scenarioLogic.LogicMap.GetHexagonByGridCoord(neighb.neighborCoordinate);
                                // The unit's own hexagon is looked up from its coordinates; a unit
                                // already standing next to TestHex is counted without any path
                                // search.
                                HexagonLogic CurrentHex = scenarioLogic.LogicMap.GetHexagonByGridCoord(unit.Coordinates);

                                if (testHex == null)
                                {
                                    continue;
                                }

                                if (CurrentHex == testHex)
                                {
                                    hasAtLeastOneNeighbInRange = true;
                                    break;
                                }

                                // Now we compute cost
                                possiblePath = IA_ComputePossiblePathList(stack, unit, CurrentHex, testHex, false);
                                if (possiblePath.Count > 1 && stack.m_currentPathCost < unit.m_unitImpulsionData.MovementPoints + 0.01f)
                                {
                                    hasAtLeastOneNeighbInRange = true;
                                    break;
                                }
                            }
                            if (hasAtLeastOneNeighbInRange)
                            {
                                toReturn.Add(unit, stack);
                                if (hexPathes != null && possiblePath != null)
                                {
                                    hexPathes.Add(unit, possiblePath);
                                }
                            }
                        }
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Per-unit version of ComputeShortestPathList, used by the AI. A depth-first search with
        /// explicit stacks for hexagon, cost and chain, pruned by a bound that starts at the unit's
        /// movement or strategic points plus 0.01 and drops to the best cost found at the target.
        /// It works on the given stack's state, so it overwrites that stack's shortest path, path
        /// cost, movement points and link cost cache.
        /// </summary>
        private static List<HexagonLogic> IA_ComputePossiblePathList(StackLogic stack, UnitData unit, HexagonLogic startHex, HexagonLogic targetHex, bool useStratMove = true)
        {
            float minNeighborHexCost = stack.ScenarioLogic.m_minNeighborHexCost;

            stack.m_shortestPathList = new List<HexagonLogic>();
            stack.m_distComparer.m_destination = targetHex;
            // Cached link costs depend on the movement points set just below, so the cache is
            // emptied before this search fills it again.
            stack.m_linkCostForCurrentPathfind.Clear();

            stack.m_currentMovementPointsPF = unit.m_unitImpulsionData.MovementPoints;
            stack.m_currentStratMovementPointsPF = stack.GetUnitStrategicMovement(unit);

            Dictionary<StackLogic, bool> cacheCanMoveOverStack = new Dictionary<StackLogic, bool>();

            // For example, a unit with 6 movement points and useStratMove false starts with a
            // bound of 6.01, so only a path costing less than that is recorded.
            float minCostFound = (useStratMove ? stack.m_currentStratMovementPointsPF : stack.m_currentMovementPointsPF) + 0.01f;

            HexagonLogic currentHex;

            Stack<HexagonLogic> visitStack = new Stack<HexagonLogic>();
            visitStack.Push(startHex);

            float currentCost = 0;
            Stack<float> costStack = new Stack<float>();
            costStack.Push(currentCost);

            List<HexagonLogic> currentChain = new List<HexagonLogic>();
            currentChain.Add(startHex);
            Stack<List<HexagonLogic>> hexChains = new Stack<List<HexagonLogic>>();
            hexChains.Push(currentChain);

            HexagonLogic neighborHex;

            ScenarioConstants.Faction stackFaction = stack.GetUnitFaction(unit);
            MapLogic map = stack.m_scenarioLogic.LogicMap;

            while (visitStack.Count > 0)
            {
                currentHex = visitStack.Pop();
                currentCost = costStack.Pop();
                currentChain = hexChains.Pop();

                // A hexagon in a zone of control blocking this unit's faction is never expanded,
                // except the start, so a path may end on one but not pass through it.
                if (currentHex != startHex && currentHex.IsHexagonBlockingZoc(stackFaction))
                {
                    continue;
                }

                foreach (NeighborHexagonLink link in currentHex.m_neighbors)
                {
                    NeighborHexagonLink neighb = link;
                    float tempTotalCost = currentCost;

                    // Compute cost
                    neighborHex = stack.m_scenarioLogic.LogicMap.GetHexagonByGridCoord(neighb.neighborCoordinate);

                    if (neighborHex == null)
                        continue;

                    // Skips hexagons already on this branch; since each branch carries its own
                    // chain, this is what prevents loops.
                    if (currentChain.Contains(neighborHex))
                        continue;

                    List<HexagonLogic> newChain = new List<HexagonLogic>(currentChain);
                    newChain.Add(neighborHex);
                    // Empty hexagons and hexagons with an invisible stack cost the normal link
                    // cost, so hidden stacks do not change the route.
                    if (neighborHex.StackLogic == null || neighborHex.StackLogic.Visibility == StackVisibility.Invisible)
                    {
                        tempTotalCost += stack.IA_GetUnitNeighborMovementCostWithCache(unit, currentHex, neighborHex);
                    }
                    else
                    {
                        // Now that we can land on top of another unit we want to give it a bigger cost than usual so that
                        // when the AI moves across other units it doesn't try to do this with a move which has a high
                        // cost.  This last condition should never occur anyway
                        if (!stack.CanMoveOverStack(neighborHex.StackLogic, cacheCanMoveOverStack))
                        {
                            tempTotalCost += 99;
                        }
                        else
                        {
                            tempTotalCost += stack.IA_GetUnitNeighborMovementCostWithCache(unit, currentHex, neighborHex);
                        }
                    }

                    // Paying more than the normal points is only allowed on links whose strategic
                    // flag is set in the current hexagon's m_stratMovementLinkPosibility.
                    if (tempTotalCost > stack.m_currentMovementPointsPF && !currentHex.m_stratMovementLinkPosibility[neighb])
                    {
                        continue;
                    }

                    if (neighborHex != stack.m_distComparer.m_destination)
                    {
                        // Pushes the neighbor only if its cost plus the least possible cost of the
                        // remaining distance, distance times m_minNeighborHexCost, is below the
                        // best found so far. Once over the normal points it is also pushed only
                        // when it is not a blocking zone of control for the unit.
                        if (tempTotalCost + neighborHex.m_gridCoordinates.DistanceTo(stack.m_distComparer.m_destination.m_gridCoordinates) * minNeighborHexCost < minCostFound && (tempTotalCost <= stack.m_currentMovementPointsPF || !neighborHex.IsHexagonBlockingZoc(stackFaction)))
                        {
                            visitStack.Push(neighborHex);
                            hexChains.Push(newChain);
                            costStack.Push(tempTotalCost);
                        }
                    }
                    else
                    {
                        // minCostFound has just been lowered to tempTotalCost whenever that is as
                        // cheap or cheaper, so the equality holds for any path at least as cheap,
                        // and a later path of equal cost replaces an earlier one.
                        minCostFound = Math.Min(minCostFound, tempTotalCost);
                        if (stack.m_shortestPathList != null && minCostFound == tempTotalCost)
                        {
                            stack.m_shortestPathList = newChain;
                        }
                    }
                }
            }

            // When no path reached the target, the list stays empty and the stored cost stays at
            // the starting bound.
            stack.m_currentPathCost = minCostFound;
            return stack.m_shortestPathList;
        }

        /// <summary>
        /// Link cost for one unit with the zone of control rules applied on top of the cache, which
        /// itself stores only the plain cost.
        /// </summary>
        private float IA_GetUnitNeighborMovementCostWithCache(UnitData unit, HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            ScenarioConstants.Faction unitFaction = GetUnitFaction(unit);

            float unitZocRestrictedMovementModifier = 1;
            float subCostIfInfra = 0;

            // Leaving a blocking zone of control costs all the current movement points when the
            // plain cost fits within them, and 99 otherwise, also when the points are 0. For
            // example, with 5 points and a plain cost of 2 the link costs 5. This adjusted result
            // is not cached.
            if (startHexagon.IsHexagonBlockingZoc(unitFaction))
            {
                float totalCost = IA_GetUnitNeighborMovementCost(unit, startHexagon, destinationHexagon);
                if (m_currentMovementPointsPF != 0 && totalCost <= m_currentMovementPointsPF)
                    return m_currentMovementPointsPF;
                else return 99.0f;
            }
            else
            {
                // Entering a viscous zone of control doubles the cost after subtracting the
                // highest cost, among the selected units, of the link's infrastructure. A plain
                // cost of 3 with an infrastructure cost of 1 gives (3 - 1) * 2 = 4.
                if (destinationHexagon.IsHexagonViscousZoc(unitFaction)) // If viscous zoc
                {
                    unitZocRestrictedMovementModifier = 2;

                    NeighborHexagonLink link = startHexagon.GetNeighborLinkByGridCoords(destinationHexagon.m_gridCoordinates);
                    subCostIfInfra = GetInfraMaxPMCost(link.infrastructureType);
                }

                // The cache keeps the plain cost, so the same entry serves links with and without
                // a viscous zone. m_unitMovementCostDictionary is reused as the out variable for
                // the inner dictionary.
                if (m_linkCostForCurrentPathfind.TryGetValue(startHexagon, out m_unitMovementCostDictionary))
                {
                    float link;
                    if (m_unitMovementCostDictionary.TryGetValue(destinationHexagon, out link))
                    {
                        return (link - subCostIfInfra) * unitZocRestrictedMovementModifier;
                    }
                    else
                    {
                        float totalCost = IA_GetUnitNeighborMovementCost(unit, startHexagon, destinationHexagon);
                        m_unitMovementCostDictionary.Add(destinationHexagon, totalCost);
                        return (totalCost - subCostIfInfra) * unitZocRestrictedMovementModifier;
                    }
                }
                else
                {
                    Dictionary<HexagonLogic, float> toAdd = new Dictionary<HexagonLogic, float>();
                    float totalCost = IA_GetUnitNeighborMovementCost(unit, startHexagon, destinationHexagon);
                    toAdd.Add(destinationHexagon, totalCost);
                    m_linkCostForCurrentPathfind.Add(startHexagon, toAdd);
                    return (totalCost - subCostIfInfra) * unitZocRestrictedMovementModifier;
                }
            }
        }

        /// <summary>
        /// Plain cost for one unit to cross from startHexagon into its neighbor, taken from the
        /// per-unit cache shared through ScenarioLogic. Throws when the two hexagons are not
        /// linked.
        /// </summary>
        private float IA_GetUnitNeighborMovementCost(UnitData unit, HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            float unitMovementCost = 0;

            NeighborHexagonLink neighborHexagonLink = startHexagon.GetNeighborLinkByGridCoords(destinationHexagon.m_gridCoordinates);
            if (neighborHexagonLink != null)
            {
                unitMovementCost = GetEnterHexagonPMCostWithCache(unit, neighborHexagonLink);
            }
            else
            {
                throw new Exception("StackLogic> Error, GetNeighborHexagon could not find link between the two hexagons! start : " + startHexagon.m_gridCoordinates.PrintString() + " - destination : " + destinationHexagon.m_gridCoordinates.PrintString());
            }

            return unitMovementCost;
        }

        /// <summary>
        /// Dictionary of all Stacks organized by their subunit category.
        /// </summary>
        /// <param name="stacks">Each of the stacks to be organized.</param>
        /// <returns>Returns a dictionary where the key is the subgroup and the value is a list of all stacks within that subgroup.</returns>
        public static Dictionary<string, List<StackLogic>> GetStacksBySubgroup(List<StackLogic> stacks)
        {
            // Groups stacks under the subgroup B value, column 3, of each stack's top unit; a
            // stack appears at most once per key.
            Dictionary<string, List<StackLogic>> toReturn = new Dictionary<string, List<StackLogic>>();
            foreach (StackLogic stack in stacks)
            {
                string key = stack.GetUnitSubGroupB(stack.GetStackTopUnitId());
                if (!toReturn.ContainsKey(key))
                {
                    toReturn.Add(key, new List<StackLogic>());
                }
                if (!toReturn[key].Contains(stack))
                {
                    toReturn[key].Add(stack);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Compute the bari center of an units of units.
        /// </summary>
        /// <param name="stacks">Stacks of which we want determine the bari center.</param>
        /// <returns>Returns the bari center.</returns>
        public static MapCoordinate GetBariCenter(List<StackLogic> stacks)
        {
            // Averages the stack positions: each stack's coordinates are added to a zero
            // coordinate, then the sum is divided by the number of stacks.
            MapCoordinate bariCenter = new MapCoordinate();
            foreach (StackLogic stack in stacks)
            {
                bariCenter.Add(stack.GetCoordinates());
            }
            bariCenter.Divide(stacks.Count);
            return bariCenter;
        }

        /// <summary>
        /// Gets the list of hexagons that are available in the strategic movement PC range
        /// </summary>
        public List<HexagonLogic> AvailablesHexagons
        {
            get
            {
                return m_availablesHexagons;
            }
            set
            {
                m_availablesHexagons = value;
            }
        }

        public List<HexagonLogic> VisibleZocHexagons
        {
            get
            {
                return m_visibleZocHexagons;
            }
            set
            {
                m_visibleZocHexagons = value;
            }
        }


        /// <summary>
        /// Gets the list of all hexagons that are available in the strategic movement range (so actually more than the actual PC of the stack,
        /// only strategic move is taken into account)
        /// </summary>
        public List<HexagonLogic> StratAvailablesHexagons
        {
            get
            {
                return m_stratAvailablesHexagons;
            }
            set
            {
                m_stratAvailablesHexagons = value;
            }
        }

        /// <summary>
        /// Budget of the last movement computation. ComputeUnitShortestSupplyPathList also
        /// overwrites it, using it as its own running best cost.
        /// </summary>
        public float CurrentMovementPointsPF
        {
            get
            {
                return m_currentMovementPointsPF;
            }
            set
            {
                m_currentMovementPointsPF = value;
            }
        }

        /// <summary>
        /// Read after a path search; when the search found nothing it holds the starting bound,
        /// which is above the budget.
        /// </summary>
        public float CurrentPathCost
        {
            get
            {
                return m_currentPathCost;
            }
            set
            {
                m_currentPathCost = value;
            }
        }

        /// <summary>
        /// Computes the hexagons reachable with the current movement points,
        /// and keeps the ones only reachable with the strategic move for a later pass.
        /// </summary>
        public void ComputeAvailableHexagons()
        {
            // Budget for this pass: the lowest movement and strategic points among the units
            // GetBestAvailableSelectedUnits returns.
            m_currentMovementPointsPF = GetMovementPoints();
            m_currentStratMovementPointsPF = GetStrategicMovementPoints();
            // Earlier results are dropped so the lists and m_minPathCosts describe only this
            // computation.
            m_shortestPathList = null;
            currentShortestPathList = null;
            m_availablesHexagons.Clear();
            m_stratAvailablesHexagons.Clear();
            m_visibleZocHexagons.Clear();
            m_minPathCosts.Clear();
            currentHexLookAt = new List<HexagonLogic>();
            // The strategic-only hexagons returned here become the frontier that
            // ComputeStratAvailableHexagons resumes from.
            currentHexLookAt = ComputeAllAvailableITE(currentHexLookAt);
        }

        /// <summary>
        /// Computes the hexagons reachable with the strategic move only.
        /// </summary>
        public void ComputeStratAvailableHexagons()
        {
            // Must follow ComputeAvailableHexagons: it relies on m_minPathCosts,
            // m_availablesHexagons and currentHexLookAt from that pass, and does not reset them.
            m_stratAvailablesHexagons.Clear();
            m_currentStratMovementPointsPF = GetStrategicMovementPoints();
            ComputeAllStratAvailableITE(currentHexLookAt);
        }

        /// <summary>
        /// Trims a path at the first enemy stack or the first blocking zoc met.
        /// </summary>
        /// <param name="toTrimPath">The path to trim</param>
        /// <returns>The part of the path that can actually be walked</returns>
        public List<HexagonLogic> ComputePossiblePath(List<HexagonLogic> toTrimPath)
        {
            // Walks the path in order and stops before the first hexagon holding a stack for which
            // IsEnemyStack is true. For example, [A, B, E, C] with such a stack on E gives [A, B].
            List<HexagonLogic> possiblePath = new List<HexagonLogic>();
            foreach (HexagonLogic hex in toTrimPath)
            {
                if (hex.StackLogic != null && hex.StackLogic.IsEnemyStack())
                {
                    break;
                }

                possiblePath.Add(hex);

                // A hexagon in the other faction's blocking zone of control is kept and ends the
                // path. Only when it is the first hexagon, the start, is the next hexagon kept
                // too, unless it holds an enemy stack: [A, B, C] with A in such a zone gives [A,
                // B]. That case reads toTrimPath[1], so the path must then hold at least two
                // hexagons.
                if ((GetStackFaction() == ScenarioConstants.Faction.Blue && hex.zocTypeRed == ZocType.Blocking)
                    || (GetStackFaction() == ScenarioConstants.Faction.Red && hex.zocTypeBlue == ZocType.Blocking))
                {
                    // Leaving a blocking zoc is allowed for one hexagon
                    if (toTrimPath[0] == hex)
                    {
                        if (toTrimPath[1].StackLogic == null || !toTrimPath[1].StackLogic.IsEnemyStack())
                        {
                            possiblePath.Add(toTrimPath[1]);
                        }
                    }
                    break;
                }
            }
            return possiblePath;
        }

        /// <summary>
        /// Computes the shortest path from the occupied hexagon to the target.
        /// </summary>
        /// <param name="target">The destination hexagon</param>
        /// <param name="useStratMove">Whether the strategic movement points may be used</param>
        /// <returns>The shortest path found, empty if none</returns>
        public List<HexagonLogic> ComputeShortestPathList(HexagonLogic target, bool useStratMove = true)
        {
            // Depth-first branch and bound search from the occupied hexagon to the target over the
            // selected units' link costs. The result is the cheapest chain found, start included,
            // and its cost goes to m_currentPathCost.
            float minNeighborHexCost = m_scenarioLogic.m_minNeighborHexCost;

            m_shortestPathList = new List<HexagonLogic>();
            m_distComparer.m_destination = target;

            // These points set both the search bound and the zone of control costs inside
            // GetNeighborMovementCost, so they are refreshed before the link cost cache is cleared
            // below.
            m_currentMovementPointsPF = GetMovementPoints();
            m_currentStratMovementPointsPF = GetStrategicMovementPoints();

            float minCostFound;
            if (useStratMove)
            {
                // With strategic movement the bound is the larger budget: 6 movement points and 9
                // strategic points start the bound at 9.01.
                minCostFound = Math.Max(m_currentMovementPointsPF, m_currentStratMovementPointsPF) + 0.01f;
            }
            else
            {
                minCostFound = m_currentMovementPointsPF + 0.01f;
            }

            HexagonLogic currentHex = m_currentOccupiedHexagon;
            Stack<HexagonLogic> visitStack = new Stack<HexagonLogic>();
            visitStack.Push(currentHex);

            float currentCost = 0;
            Stack<float> costStack = new Stack<float>();
            costStack.Push(currentCost);

            // Each pushed branch carries its own array of visited hexagons, copied one element
            // longer at every step, so branches never share a chain.
            HexagonLogic[] currentChain = new HexagonLogic[] { m_currentOccupiedHexagon };
            Stack<HexagonLogic[]> hexChains = new Stack<HexagonLogic[]>();
            hexChains.Push(currentChain);

            HexagonLogic neighborHex;
            HexagonLogic[] newChain;
            float tempTotalCost;

            ScenarioConstants.Faction stackFaction = GetStackFaction();
            Dictionary<StackLogic, bool> cacheCanMoveOverStack = new Dictionary<StackLogic, bool>();

            // Link costs cached by an earlier search may come from other movement points or
            // another selection, so they are dropped here.
            m_linkCostForCurrentPathfind.Clear();

            while (visitStack.Count > 0)
            {
                currentHex = visitStack.Pop();
                currentCost = costStack.Pop();
                currentChain = hexChains.Pop();

                // Only zones of control visible to the stack's faction stop expansion here, while
                // the AI search above uses IsHexagonBlockingZoc; the start hexagon is always
                // expanded.
                if ((currentHex != m_currentOccupiedHexagon && currentHex.IsHexagonVisibleBlockingZoc(stackFaction)) || currentHex == null)
                {
                    continue;
                }

                foreach (NeighborHexagonLink link in currentHex.m_neighbors)
                {
                    tempTotalCost = currentCost;

                    neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate);

                    if (neighborHex == null)
                        continue;

                    if (currentChain.Contains(neighborHex))
                        continue;

                    newChain = new HexagonLogic[currentChain.Length + 1];
                    currentChain.CopyTo(newChain, 0);
                    newChain[currentChain.Length] = neighborHex;

                    if (neighborHex.StackLogic == null || neighborHex.StackLogic.Visibility == StackVisibility.Invisible)
                    {
                        tempTotalCost += GetNeighborMovementCostWithCache(currentHex, neighborHex);
                    }
                    else if (!CanMoveOverStack(neighborHex.StackLogic, cacheCanMoveOverStack))
                    {
                        tempTotalCost += 99;
                    }
                    else
                    {
                        tempTotalCost += GetNeighborMovementCostWithCache(currentHex, neighborHex);
                    }

                    // Beyond the normal points a link is followed only where its strategic flag is
                    // set for the current hexagon.
                    if (tempTotalCost > m_currentMovementPointsPF && !currentHex.m_stratMovementLinkPosibility[link])
                    {
                        continue;
                    }

                    if (neighborHex != m_distComparer.m_destination)
                    {
                        // The estimate multiplies the remaining distance by m_minNeighborHexCost,
                        // so a branch is cut once even the cheapest possible remaining route could
                        // not beat the best path. Over the normal points, hexagons in a visible
                        // zone of control are not pushed.
                        if (tempTotalCost + neighborHex.m_gridCoordinates.DistanceTo(m_distComparer.m_destination.m_gridCoordinates) * minNeighborHexCost < minCostFound
                            && (tempTotalCost <= m_currentMovementPointsPF || !neighborHex.IsHexagonVisibleZoc(stackFaction)))
                        {
                            visitStack.Push(neighborHex);
                            hexChains.Push(newChain);
                            costStack.Push(tempTotalCost);
                        }
                    }
                    else
                    {
                        // newChain is turned into a list so the stored path does not share its
                        // array with the search branches.
                        minCostFound = Math.Min(minCostFound, tempTotalCost);
                        if (m_shortestPathList != null && minCostFound == tempTotalCost)
                        {
                            m_shortestPathList = newChain.ToList();
                        }
                    }
                }
            }

            m_currentPathCost = minCostFound;
            return m_shortestPathList;
        }

        /// <summary>
        /// Computes the movement cost of the given path for the stack.
        /// </summary>
        /// <param name="hexPath">The path, starting with the departure hexagon</param>
        /// <returns>The total cost of the path</returns>
        public float GetPathCost(List<HexagonLogic> hexPath)
        {
            // Sums the link costs along a given path with the same rules as the search. It uses
            // the movement points left in m_currentMovementPointsPF by the last computation, since
            // it does not refresh them. A path of zero or one hexagon costs 0.
            float pathCost = 0;
            if (hexPath.Count > 1)
            {
                m_linkCostForCurrentPathfind.Clear();
                HexagonLogic previousHex = hexPath[0];
                for (int i = 1; i < hexPath.Count; i++)
                {
                    HexagonLogic hex = hexPath[i];
                    if (hex.StackLogic == null || hex.StackLogic.Visibility == StackVisibility.Invisible)
                    {
                        pathCost += GetNeighborMovementCostWithCache(previousHex, hex);
                    }
                    else if (!CanMoveOverStack(hex.StackLogic, null))
                    {
                        pathCost += 99;
                    }
                    else
                    {
                        pathCost += GetNeighborMovementCostWithCache(previousHex, hex);
                    }
                    previousHex = hex;
                }
            }
            return pathCost;
        }

        /// <summary>
        /// Gets the reachable hexagons that are the closest to the destination.
        /// IA version.
        /// </summary>
        /// <param name="destination">The destination to come closer to</param>
        /// <returns>The closest reachable hexagons</returns>
        public List<HexagonLogic> IAComputeAvailableITE(MapCoordinate destination)
        {
            // AI variant: floods the hexagons reachable with the normal movement points and
            // returns those closest to destination. m_availablesHexagons and the other display
            // lists are left untouched.
            m_currentMovementPointsPF = GetMovementPoints();
            m_currentStratMovementPointsPF = GetStrategicMovementPoints();
            m_minPathCosts.Clear();
            currentHexLookAt = new List<HexagonLogic>();
            List<HexagonLogic> closestHexagons = IAComputeAllAvailableITE(currentHexLookAt, destination);
            return closestHexagons;
        }

        /// <summary>
        /// Wave-by-wave flood: each wave holds the hexagons first reached or improved in the
        /// previous one, sorted by cost, and m_minPathCosts keeps the best cost per hexagon. The
        /// occupied hexagon starts the closest set, so it is returned when no reachable hexagon is
        /// nearer to destination.
        /// </summary>
        private List<HexagonLogic> IAComputeAllAvailableITE(List<HexagonLogic> currentHexLookAt, MapCoordinate destination)
        {
            List<HexagonLogic> reachedHexagons = new List<HexagonLogic>();
            List<HexagonLogic> nextHexLookAt = new List<HexagonLogic>();

            currentHexLookAt.Add(m_currentOccupiedHexagon);
            m_minPathCosts.Add(m_currentOccupiedHexagon, 0);
            // The comparer reads this same dictionary, so every hexagon placed in a wave must
            // already have a cost entry or the sort throws.
            m_hexComparer.m_minPathCosts = m_minPathCosts;

            List<NeighborHexagonLink> neighbors;
            HexagonLogic neighborHex;

            List<HexagonLogic> closestHexagons = new List<HexagonLogic>();
            closestHexagons.Add(m_currentOccupiedHexagon);
            float closestDistance = m_currentOccupiedHexagon.m_gridCoordinates.DistanceTo(destination);

            m_linkCostForCurrentPathfind.Clear();

            while (currentHexLookAt.Count > 0)
            {
                nextHexLookAt.Clear();
                float cost, distance;
                foreach (HexagonLogic hex in currentHexLookAt)
                {
                    if (hex != m_currentOccupiedHexagon)
                    {
                        // A hexagon whose recorded cost is above the movement points is not
                        // expanded.
                        if (m_minPathCosts[hex] <= m_currentMovementPointsPF)
                        {
                            reachedHexagons.Add(hex);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    neighbors = new List<NeighborHexagonLink>(hex.m_neighbors);
                    foreach (NeighborHexagonLink link in neighbors)
                    {
                        neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate);
                        if (neighborHex == null)
                            continue;

                        cost = m_minPathCosts[hex] + GetNeighborMovementCostWithCache(hex, neighborHex);
                        // A neighbor is considered only if it has a terrain and IsHexagonReachable
                        // accepts it; stacks and zones of control are not checked in this variant.
                        if (neighborHex.m_terrainType != TerrainTypes.none && IsHexagonReachable(neighborHex))
                        {
                            if (!m_minPathCosts.ContainsKey(neighborHex) && cost <= m_currentMovementPointsPF)
                            {
                                m_minPathCosts.Add(neighborHex, cost);
                                nextHexLookAt.Add(neighborHex);

                                // Closest hexagons are tracked among newly reached ones: a
                                // strictly nearer hexagon resets the list and an equally near one
                                // is added. For example, with the start 5 away, reaching hexagons
                                // 4, 3 and 3 away leaves the last two.
                                distance = neighborHex.m_gridCoordinates.DistanceTo(destination);
                                if (distance < closestDistance)
                                {
                                    closestHexagons.Clear();
                                    closestHexagons.Add(neighborHex);
                                    closestDistance = distance;
                                }
                                else if (distance == closestDistance)
                                {
                                    closestHexagons.Add(neighborHex);
                                    closestDistance = distance;
                                }
                            }
                            else if (m_minPathCosts.ContainsKey(neighborHex) && cost < m_minPathCosts[neighborHex] && cost <= m_currentMovementPointsPF)
                            {
                                reachedHexagons.Add(neighborHex);
                                nextHexLookAt.Add(neighborHex);
                                m_minPathCosts[neighborHex] = cost;
                            }
                            else if (!m_minPathCosts.ContainsKey(neighborHex))
                            {
                                // A neighbor too expensive for now gets the strategic points plus
                                // 0.01 as a marker cost, which records it as seen; a later route
                                // cheaper than that marker and within the points still takes the
                                // improvement branch.
                                m_minPathCosts.Add(neighborHex, m_currentStratMovementPointsPF + 0.01f);
                            }
                        }
                        else if (!m_minPathCosts.ContainsKey(neighborHex))
                        {
                            m_minPathCosts.Add(neighborHex, m_currentStratMovementPointsPF + 0.01f);
                        }
                    }
                }

                // A copy is taken because nextHexLookAt is cleared at the start of the next wave.
                currentHexLookAt = new List<HexagonLogic>(nextHexLookAt);
                currentHexLookAt.Sort(m_hexComparer);
            }

            return closestHexagons;
        }

        /// <summary>
        /// Computes the shortest path to the target taking only the terrain into account.
        /// </summary>
        /// <param name="target">The destination hexagon</param>
        /// <param name="useStratMove">Whether the strategic movement points are used as limit</param>
        /// <param name="distanceAcceptance">If positive, a hexagon at this distance of the target ends the path</param>
        /// <returns>The shortest path found, empty if none</returns>
        public List<HexagonLogic> ComputeShortestPathListTerrainOnly(HexagonLogic target, bool useStratMove = true, float distanceAcceptance = 0)
        {
            // Already standing on the target gives an empty path, and m_currentPathCost keeps its
            // previous value.
            m_shortestPathList = new List<HexagonLogic>();
            if (target.m_gridCoordinates == GetCoordinates())
            {
                return m_shortestPathList;
            }

            // A fresh cache for every call, separate from m_linkCostForCurrentPathfind.
            m_linkCostForCurrentPathfindIA = new Dictionary<HexagonLogic, Dictionary<HexagonLogic, float>>();
            float minNeighborHexCost = m_scenarioLogic.m_minNeighborHexCost;

            m_shortestPathList = new List<HexagonLogic>();
            m_distComparer.m_destination = target;

            float minCostFound;
            // Only the budget that bounds the search is refreshed. Link costs still come from
            // GetNeighborMovementCost, whose zone of control rule reads m_currentMovementPointsPF
            // as last set.
            if (useStratMove)
            {
                m_currentStratMovementPointsPF = GetStrategicMovementPoints();
                minCostFound = m_currentStratMovementPointsPF + 0.01f;
            }
            else
            {
                m_currentMovementPointsPF = GetMovementPoints();
                minCostFound = m_currentMovementPointsPF + 0.01f;
            }

            HexagonLogic currentHex = m_currentOccupiedHexagon;
            Stack<HexagonLogic> visitStack = new Stack<HexagonLogic>();
            visitStack.Push(currentHex);

            float currentCost = 0;
            Stack<float> costStack = new Stack<float>();
            costStack.Push(currentCost);

            HexagonLogic[] currentChain = new HexagonLogic[] { m_currentOccupiedHexagon };
            Stack<HexagonLogic[]> hexChains = new Stack<HexagonLogic[]>();
            hexChains.Push(currentChain);

            HexagonLogic neighborHex;
            HexagonLogic[] newChain;
            float tempTotalCost;

            m_linkCostForCurrentPathfind.Clear();

            while (visitStack.Count > 0)
            {
                currentHex = visitStack.Pop();
                currentCost = costStack.Pop();
                currentChain = hexChains.Pop();

                if (currentHex == null)
                    continue;

                foreach (NeighborHexagonLink link in currentHex.m_neighbors)
                {
                    tempTotalCost = currentCost;

                    neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate);

                    if (neighborHex == null)
                        continue;

                    if (currentChain.Contains(neighborHex))
                        continue;

                    newChain = new HexagonLogic[currentChain.Length + 1];
                    currentChain.CopyTo(newChain, 0);
                    newChain[currentChain.Length] = neighborHex;

                    // No stack, zone of control or strategic link check happens in this search;
                    // every link costs GetNeighborMovementCost through the terrain-only cache.
                    tempTotalCost += GetNeighborMovementCostTerrainOnlyWithCache(currentHex, neighborHex);

                    // With distanceAcceptance above 0, any hexagon within that distance of the
                    // target ends a branch as the target does, so the path may stop short. With an
                    // acceptance of 2, a hexagon 2 away is recorded as an end and not expanded
                    // further.
                    if (neighborHex != m_distComparer.m_destination
                        && (distanceAcceptance <= 0 || neighborHex.m_gridCoordinates.DistanceTo(m_distComparer.m_destination.m_gridCoordinates) > distanceAcceptance))
                    {
                        if (tempTotalCost + neighborHex.m_gridCoordinates.DistanceTo(m_distComparer.m_destination.m_gridCoordinates) * minNeighborHexCost < minCostFound)
                        {
                            visitStack.Push(neighborHex);
                            hexChains.Push(newChain);
                            costStack.Push(tempTotalCost);
                        }
                    }
                    else
                    {
                        minCostFound = Math.Min(minCostFound, tempTotalCost);
                        if (m_shortestPathList != null && minCostFound == tempTotalCost)
                        {
                            m_shortestPathList = newChain.ToList();
                        }
                    }
                }
            }

            m_currentPathCost = minCostFound;
            return m_shortestPathList;
        }

        /// <summary>
        /// Same two-level cache as GetNeighborMovementCostWithCache, keyed by start then
        /// destination hexagon, on the AI dictionary that ComputeShortestPathListTerrainOnly
        /// creates anew each call.
        /// </summary>
        private float GetNeighborMovementCostTerrainOnlyWithCache(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            float cost;
            if (m_linkCostForCurrentPathfindIA.TryGetValue(startHexagon, out startDictionaryIA))
            {
                if (startDictionaryIA.TryGetValue(destinationHexagon, out cost))
                {
                    return cost;
                }
                else
                {
                    cost = GetNeighborMovementCost(startHexagon, destinationHexagon);
                    startDictionaryIA.Add(destinationHexagon, cost);
                    return cost;
                }
            }
            else
            {
                Dictionary<HexagonLogic, float> toAdd = new Dictionary<HexagonLogic, float>();
                cost = GetNeighborMovementCost(startHexagon, destinationHexagon);
                toAdd.Add(destinationHexagon, cost);
                m_linkCostForCurrentPathfindIA.Add(startHexagon, toAdd);
                return cost;
            }
        }

        /// <summary>
        /// Determines whether the stack can reach the given hexagon with its movement points.
        /// </summary>
        /// <param name="hexagon">The hexagon to reach</param>
        /// <param name="useStrategicMove">Whether the strategic move is used</param>
        /// <returns>True if the hexagon can be reached</returns>
        public bool CanReachWithMovement(HexagonLogic hexagon, bool useStrategicMove = false)
        {
            // Standing on the hexagon counts as reaching it, without any search.
            if (GetCoordinates() == hexagon.m_gridCoordinates)
            {
                return true;
            }

            // The search may use strategic points, while the check below compares the cost with
            // one budget only, so the cost is tested again after the search.
            List<HexagonLogic> shortestPath = ComputeShortestPathList(hexagon, useStrategicMove);
            List<HexagonLogic> possiblePath = ComputePossiblePath(shortestPath);

            float movementPoints = GetMovementPoints() + 0.01f;
            if (useStrategicMove)
            {
                movementPoints = GetStrategicMovementPoints() + 0.01f;
            }

            // Fails when the trimmed path has no step, when the cost reaches the budget plus 0.01,
            // or when trimming at an enemy or blocking zone shortened the path. For example, 6
            // points accept a path costing 6 but not one costing 6.01.
            if (possiblePath.Count <= 1 || CurrentPathCost >= movementPoints || possiblePath.Count != shortestPath.Count)
            {
                return false;
            }
            else if (hexagon != shortestPath[shortestPath.Count - 1])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any infrastructure on any link of the hexagon makes it reachable. Otherwise its terrain
        /// must cost less than 99 for every selected unit; with no unit selected
        /// GetTerrainMaxPMCost returns -1, so any terrain passes.
        /// </summary>
        private bool IsHexagonReachable(HexagonLogic hexagon)
        {
            if (hexagon.m_terrainType == TerrainTypes.none)
            {
                return false;
            }

            foreach (NeighborHexagonLink link in hexagon.m_neighbors)
            {
                if (link.infrastructureType != InfrastructureTypes.none)
                {
                    return true;
                }
            }

            return GetTerrainMaxPMCost(hexagon.m_terrainType) < 99;
        }

        /// <summary>
        /// Determines whether the strategic move is allowed on the given hexagon, by its terrain or one of its infrastructures.
        /// </summary>
        public bool IsHexagonReachableWithStrategicMovement(HexagonLogic hex)
        {
            // Reads column 3 of the battle's row for the terrain first, then for each link's
            // infrastructure; a value of 1 on any of them allows the strategic move.
            if (hex.m_terrainType == TerrainTypes.none)
            {
                return false;
            }

            if (ParametersData.GetParameterInt(m_scenarioLogic.BattleName + ParametersConstantsHelper.TerrainEndingExcelId[hex.m_terrainType], 3) == 1)
            {
                return true;
            }

            foreach (NeighborHexagonLink link in hex.m_neighbors)
            {
                if (link.infrastructureType != InfrastructureTypes.none
                    && ParametersData.GetParameterInt(m_scenarioLogic.BattleName + ParametersConstantsHelper.InfrastructureEndingExcelId[link.infrastructureType], 3) == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the target may be in movement range, using the minimum hexagon cost.
        /// </summary>
        public bool CanBeAtRange(MapCoordinate target)
        {
            // Lower bound check only: distance times the cheapest link cost must fit in the
            // movement points. For example, 4 hexagons at a minimum of 1.5 need 6 points; terrain,
            // stacks and zones of control are not looked at.
            float movementPoints = GetMovementPoints();
            float minCost = target.DistanceTo(GetCoordinates()) * m_scenarioLogic.m_minNeighborHexCost;

            if (movementPoints >= minCost)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the cost for the stack to move between two neighbor hexagons, zoc included.
        /// </summary>
        public float GetNeighborMovementCost(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            // Starts at -1 so the maximum over units picks up any real cost; the stack moves at
            // the pace of its slowest unit on this link.
            float movementCost = -1;
            float unitCost;

            NeighborHexagonLink neighborHexagonLink = startHexagon.GetNeighborLinkByGridCoords(destinationHexagon.m_gridCoordinates);
            if (neighborHexagonLink != null)
            {
                foreach (UnitData unit in SelectedUnits)
                {
                    unitCost = GetEnterHexagonPMCostWithCache(unit, neighborHexagonLink);
                    movementCost = Math.Max(movementCost, unitCost);
                }

                // Still -1 means no unit was selected, so all units are used; an empty stack keeps
                // -1 before the adjustments below.
                if (movementCost == -1)
                {
                    foreach (UnitData unit in Units)
                    {
                        unitCost = GetEnterHexagonPMCostWithCache(unit, neighborHexagonLink);
                        movementCost = Math.Max(movementCost, unitCost);
                    }
                }
            }
            else
            {
                throw new Exception("StackLogic> Error, GetNeighborHexagon could not find link between the two hexagons! start : " + startHexagon.m_gridCoordinates.PrintString() + " - destination : " + destinationHexagon.m_gridCoordinates.PrintString());
            }

            // Starting in a visible zone of control costs all the current points if the link fits,
            // and 99 otherwise, also when the points are 0. Only when not leaving a zone does
            // entering a visible viscous zone double the cost, so 2 becomes 4.
            if (startHexagon.IsHexagonVisibleZoc(GetStackFaction()))
            {
                if (m_currentMovementPointsPF != 0 && movementCost <= m_currentMovementPointsPF)
                {
                    movementCost = m_currentMovementPointsPF;
                }
                else
                {
                    movementCost = 99;
                }
            }
            else if (destinationHexagon.IsHexagonVisibleViscousZoc(GetStackFaction()))
            {
                movementCost *= 2;
            }

            return movementCost;
        }

        /// <summary>
        /// Two-level cache keyed by start then destination hexagon. Entries depend on the selection
        /// and on m_currentMovementPointsPF at the time they were computed, which is why each
        /// search clears m_linkCostForCurrentPathfind first.
        /// </summary>
        private float GetNeighborMovementCostWithCache(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            float cost;
            if (m_linkCostForCurrentPathfind.TryGetValue(startHexagon, out startDictionary))
            {
                if (startDictionary.TryGetValue(destinationHexagon, out cost))
                {
                    return cost;
                }
                else
                {
                    cost = GetNeighborMovementCost(startHexagon, destinationHexagon);
                    startDictionary.Add(destinationHexagon, cost);
                    return cost;
                }
            }
            else
            {
                Dictionary<HexagonLogic, float> toAdd = new Dictionary<HexagonLogic, float>();
                cost = GetNeighborMovementCost(startHexagon, destinationHexagon);
                toAdd.Add(destinationHexagon, cost);
                m_linkCostForCurrentPathfind.Add(startHexagon, toAdd);
                return cost;
            }
        }

        /// <summary>
        /// True when some hexagon of the wave still costs less than the movement points; each
        /// hexagon must have an entry in m_minPathCosts.
        /// </summary>
        private bool IsMovementHexLeft(List<HexagonLogic> currentHexLookAt)
        {
            foreach (HexagonLogic hex in currentHexLookAt)
            {
                if (m_minPathCosts[hex] < m_currentMovementPointsPF)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the supply path cost from the supply sources to the unit.
        /// </summary>
        /// <param name="supplyList">Coordinates of the supply sources</param>
        /// <param name="unit">The unit to supply</param>
        /// <param name="factionSupplyId">The faction supply identifier</param>
        /// <returns>The lowest supply movement cost found</returns>
        public float ComputeUnitShortestSupplyPathList(List<MapCoordinate> supplyList, UnitData unit, string factionSupplyId)
        {
            // Supply cost from the cheapest usable source to the occupied hexagon.
            // m_currentMovementPointsPF holds the running best cost here, so it is overwritten,
            // and each movement search sets it again when it starts.
            float minCostFound = -1;
            m_currentMovementPointsPF = -1;
            m_linkCostForCurrentPathfind.Clear();

            for (int supplyIndex = 0; supplyIndex < supplyList.Count; supplyIndex++)
            {
                // Sources are numbered from 1 in the capacity lookup, so the first coordinate is
                // source 1. A capacity of -1, or a source outside the faction's territory, skips
                // that source.
                int capacity = SupplyHelper.GetCapacity(GetUnitSubGroupB(unit), ScenarioDataHelper.FastConvertNumberToString(supplyIndex + 1), factionSupplyId, m_scenarioLogic);
                if (capacity == -1 || !m_scenarioLogic.IsOnTerritory(supplyList[supplyIndex], GetStackFaction()))
                {
                    continue;
                }

                // A unit standing on a usable source has a cost of 0, and the remaining sources
                // are not searched.
                if (supplyList[supplyIndex] == m_currentOccupiedHexagon.m_gridCoordinates)
                {
                    m_currentMovementPointsPF = 0;
                    break;
                }

                List<HexagonLogic> supplyHexagons = ConvertCoordToHex(supplyList);
                List<HexagonLogic> touchedHexagons = new List<HexagonLogic>();
                touchedHexagons.Add(supplyHexagons[supplyIndex]);
                currentShortestPathList = new List<HexagonLogic>();

                // The first source searched sets the starting bound of 12; later sources start from the
                // best cost so far so they only search for something cheaper.
                if (m_currentMovementPointsPF == -1)
                    m_currentMovementPointsPF = 12;

                minCostFound = m_currentMovementPointsPF + 0.01f;
                m_distComparer.m_destination = m_currentOccupiedHexagon;
                // The recursion uses m_linkCostForCurrentPathfind, cleared at the start of this
                // method, so the cache holds only supply costs here.
                ComputeUnitShortestSupplyMovementCost(supplyHexagons[supplyIndex], touchedHexagons, ref minCostFound, 0);

                // Keeps the cheaper result, so later sources can only improve it: a first source
                // at 7 makes the next source search with a bound of 7.01.
                if (minCostFound < m_currentMovementPointsPF)
                    m_currentMovementPointsPF = minCostFound;
            }

            // Still at the starting 12 with the last search finding nothing under its bound, the
            // method returns 12.01, above any cost it could have found. With no usable source at
            // all it returns -1, and a source on the occupied hexagon returns 0.
            if (m_currentMovementPointsPF == 12 && minCostFound == m_currentMovementPointsPF + 0.01f)
                return minCostFound;

            return m_currentMovementPointsPF;
        }

        private List<HexagonLogic> ConvertCoordToHex(List<MapCoordinate> supplyList)
        {
            // Keeps the order of the list so indices match supplyList; coordinates outside the map
            // give null entries.
            List<HexagonLogic> hexagons = new List<HexagonLogic>();
            foreach (MapCoordinate coord in supplyList)
                hexagons.Add(m_scenarioLogic.LogicMap.GetHexagonByGridCoord(coord));
            return hexagons;
        }

        /// <summary>
        /// Recursively searches the cheapest supply path from a supply hexagon to the occupied hexagon.
        /// </summary>
        public void ComputeUnitShortestSupplyMovementCost(HexagonLogic currentSupplyHexagon, List<HexagonLogic> touchedHexagon, ref float minCostFound, float currentCost)
        {
            // Recursive depth-first search from a supply hexagon toward
            // m_distComparer.m_destination, the occupied hexagon. minCostFound is passed by
            // reference, so every branch prunes against the best cost found anywhere so far.
            float minNeighborHexCost = m_scenarioLogic.m_minNeighborHexCost;
            // Sorting the hexagon's own neighbor list by distance to the destination tries nearer
            // neighbors first, which tends to find a cheap path early and tighten the bound; the
            // sort reorders m_neighbors in place for every later reader of that list.
            currentSupplyHexagon.m_neighbors.Sort(m_distComparer);

            // A branch ends on any hexagon outside the faction's territory, the source included,
            // before any neighbor is explored.
            if (!m_scenarioLogic.IsOnTerritory(currentSupplyHexagon.m_gridCoordinates, GetStackFaction()))
                return;

            HexagonLogic neighborHex;
            float tempTotalCost;
            List<HexagonLogic> newTouchedHexagon;
            foreach (NeighborHexagonLink link in currentSupplyHexagon.m_neighbors)
            {
                neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate);
                if (neighborHex == null || touchedHexagon.Contains(neighborHex))
                    continue;

                // Each call gets its own copy of the visited list, so sibling branches do not
                // block each other's hexagons.
                newTouchedHexagon = new List<HexagonLogic>(touchedHexagon);
                newTouchedHexagon.Add(neighborHex);

                tempTotalCost = currentCost;
                tempTotalCost += GetNeighborSupplyMovementCostWithCache(currentSupplyHexagon, neighborHex);

                // Above the bound, a link is followed only where its strategic flag is set for the
                // current hexagon.
                if (tempTotalCost > m_currentMovementPointsPF && !currentSupplyHexagon.m_stratMovementLinkPosibility[link])
                {
                    continue;
                }

                if (neighborHex != m_distComparer.m_destination)
                {
                    // Recursion continues when the cost plus the least possible remaining cost is
                    // below the best, and, once above the bound, only into hexagons for which
                    // IsHexagonNotZoc is true for the stack's faction.
                    if (tempTotalCost + neighborHex.m_gridCoordinates.DistanceTo(m_distComparer.m_destination.m_gridCoordinates) * minNeighborHexCost < minCostFound
                        && (tempTotalCost <= m_currentMovementPointsPF || neighborHex.IsHexagonNotZoc(GetStackFaction())))
                    {
                        ComputeUnitShortestSupplyMovementCost(neighborHex, newTouchedHexagon, ref minCostFound, tempTotalCost);
                    }
                }
                else
                {
                    // The path is stored only when currentShortestPathList is not null;
                    // ComputeUnitShortestSupplyPathList creates it before each source search.
                    minCostFound = Math.Min(minCostFound, tempTotalCost);
                    if (currentShortestPathList != null && minCostFound == tempTotalCost)
                    {
                        currentShortestPathList = newTouchedHexagon;
                    }
                }
            }
        }

        /// <summary>
        /// Supply cost of a link, read from the battle's generic GRUNUM400 row rather than from a
        /// unit row; no zone of control rule is applied.
        /// </summary>
        private float GetNeighborSupplyMovementCost(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            float movementCost = -1;
            float linkCost;

            NeighborHexagonLink neighborHexagonLink = startHexagon.GetNeighborLinkByGridCoords(destinationHexagon.m_gridCoordinates);
            if (neighborHexagonLink != null)
            {
                linkCost = GetSupplyEnterHexagonPMCost(neighborHexagonLink, destinationHexagon.m_terrainType);
                movementCost = Math.Max(movementCost, linkCost);
            }
            else
            {
                throw new Exception("StackLogic> Error, GetNeighborHexagon could not find link between the two hexagons! start : " + startHexagon.m_gridCoordinates.PrintString() + " - destination : " + destinationHexagon.m_gridCoordinates.PrintString());
            }

            return movementCost;
        }

        /// <summary>
        /// Writes into m_linkCostForCurrentPathfind, the same cache the movement searches use, so
        /// supply costs stay in it until the next movement search, each of which clears it when it
        /// starts.
        /// </summary>
        private float GetNeighborSupplyMovementCostWithCache(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
        {
            float cost;
            if (m_linkCostForCurrentPathfind.TryGetValue(startHexagon, out startDictionary))
            {
                if (startDictionary.TryGetValue(destinationHexagon, out cost))
                {
                    return cost;
                }
                else
                {
                    cost = GetNeighborSupplyMovementCost(startHexagon, destinationHexagon);
                    startDictionary.Add(destinationHexagon, cost);
                    return cost;
                }
            }
            else
            {
                Dictionary<HexagonLogic, float> toAdd = new Dictionary<HexagonLogic, float>();
                cost = GetNeighborSupplyMovementCost(startHexagon, destinationHexagon);
                toAdd.Add(destinationHexagon, cost);
                m_linkCostForCurrentPathfind.Add(startHexagon, toAdd);
                return cost;
            }
        }

        /// <summary>
        /// Fills the available and visible zoc hexagons.
        /// </summary>
        /// <param name="currentHexLookAt">The hexagons to start from</param>
        /// <returns>The hexagons only reachable with the strategic move</returns>
        public List<HexagonLogic> ComputeAllAvailableITE(List<HexagonLogic> currentHexLookAt)
        {
            // Wave-by-wave flood from the occupied hexagon. Hexagons within the normal points go
            // to m_availablesHexagons or, when in a visible zone of control, to
            // m_visibleZocHexagons. Hexagons beyond the normal points that strategic movement
            // could reach are collected, left unexpanded and returned. The caller must empty
            // m_minPathCosts and the lists first, as ComputeAvailableHexagons does.
            List<HexagonLogic> nextHexLookAt = new List<HexagonLogic>();
            List<NeighborHexagonLink> neighbors;
            HexagonLogic neighborHex;
            List<HexagonLogic> stratOnlyHexagons = new List<HexagonLogic>();

            currentHexLookAt.Add(m_currentOccupiedHexagon);
            // The start costs 0 and gets its entry before the comparer reads the dictionary.
            m_minPathCosts.Add(m_currentOccupiedHexagon, 0);
            m_hexComparer.m_minPathCosts = m_minPathCosts;

            Dictionary<StackLogic, bool> cacheCanMoveOverStack = new Dictionary<StackLogic, bool>();
            m_linkCostForCurrentPathfind.Clear();

            while (currentHexLookAt.Count > 0)
            {
                nextHexLookAt.Clear();
                float cost;
                foreach (HexagonLogic hex in currentHexLookAt)
                {
                    if (hex != m_currentOccupiedHexagon)
                    {
                        // A hexagon in the wave can hold a visible stack that CanAddUnits refuses
                        // for the whole selection while CanMoveOverStack accepted each unit alone;
                        // such a hexagon is not listed but is still expanded below, so it can be
                        // crossed but not ended on.
                        if (hex.StackLogic == null || hex.StackLogic.CanAddUnits(SelectedUnits) || hex.StackLogic.Visibility == StackVisibility.Invisible)
                        {
                            if (m_minPathCosts[hex] <= m_currentMovementPointsPF)
                            {
                                if (hex.IsHexagonVisibleZoc(GetStackFaction()))
                                {
                                    m_visibleZocHexagons.Add(hex);
                                }
                                else
                                {
                                    m_availablesHexagons.Add(hex);
                                }
                            }
                            else
                            {
                                // Over the normal points, a hexagon not already listed, allowed
                                // for strategic movement and outside visible zones becomes a
                                // strategic-only candidate; continue skips its neighbor loop, so
                                // the strategic pass expands it later.
                                if (!m_availablesHexagons.Contains(hex) && !m_visibleZocHexagons.Contains(hex) && IsHexagonReachableWithStrategicMovement(hex) && !hex.IsHexagonVisibleZoc(GetStackFaction()))
                                {
                                    if (!stratOnlyHexagons.Contains(hex))
                                    {
                                        stratOnlyHexagons.Add(hex);
                                    }
                                }
                                continue;
                            }
                        }
                    }

                    neighbors = new List<NeighborHexagonLink>(hex.m_neighbors);
                    // A hexagon in a visible blocking zone of control is a dead end: the stack may
                    // end there, but nothing beyond it is explored, except from the start.
                    if (hex != m_currentOccupiedHexagon && hex.IsHexagonVisibleBlockingZoc(GetStackFaction()))
                    {
                        continue;
                    }

                    foreach (NeighborHexagonLink link in neighbors)
                    {
                        neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate);
                        if (neighborHex == null)
                            continue;

                        cost = m_minPathCosts[hex] + GetNeighborMovementCostWithCache(hex, neighborHex);
                        // A neighbor is entered only when IsHexagonReachable accepts it and it is
                        // empty, joinable unit by unit, or holds an invisible stack.
                        if (IsHexagonReachable(neighborHex) && (neighborHex.StackLogic == null || CanMoveOverStack(neighborHex.StackLogic, cacheCanMoveOverStack) || neighborHex.StackLogic.Visibility == StackVisibility.Invisible))
                        {
                            // Accepted as new when the cost fits the normal points, or fits the
                            // strategic points over a link whose strategic flag is set.
                            if (!m_minPathCosts.ContainsKey(neighborHex)
                                && (cost <= m_currentMovementPointsPF || (cost <= m_currentStratMovementPointsPF && hex.m_stratMovementLinkPosibility[link])))
                            {
                                m_minPathCosts.Add(neighborHex, cost);
                                nextHexLookAt.Add(neighborHex);
                            }
                            else if (m_minPathCosts.ContainsKey(neighborHex) && cost < m_minPathCosts[neighborHex]
                                && (cost <= m_currentMovementPointsPF || (cost <= m_currentStratMovementPointsPF && hex.m_stratMovementLinkPosibility[link])))
                            {
                                // A cheaper route that brings a strategic-only candidate within
                                // the normal points moves it to the normal lists at once, so it is
                                // not listed twice.
                                if (cost <= m_currentMovementPointsPF && stratOnlyHexagons.Contains(neighborHex))
                                {
                                    stratOnlyHexagons.Remove(neighborHex);
                                    if (!neighborHex.IsHexagonVisibleZoc(GetStackFaction()))
                                    {
                                        m_availablesHexagons.Add(neighborHex);
                                    }
                                    else
                                    {
                                        m_visibleZocHexagons.Add(neighborHex);
                                    }
                                    nextHexLookAt.Add(neighborHex);
                                }
                                m_minPathCosts[neighborHex] = cost;
                                nextHexLookAt.Add(neighborHex);
                            }
                            else if (!m_minPathCosts.ContainsKey(neighborHex))
                            {
                                // Marker cost of the strategic points plus 0.01 records the
                                // hexagon as seen while letting any cheaper route lower it later.
                                m_minPathCosts.Add(neighborHex, m_currentStratMovementPointsPF + 0.01f);
                            }
                        }
                        else if (!m_minPathCosts.ContainsKey(neighborHex))
                        {
                            m_minPathCosts.Add(neighborHex, m_currentStratMovementPointsPF + 0.01f);
                        }
                    }
                }

                // A copy is taken because nextHexLookAt is cleared at the next wave, and sorting
                // by cost expands cheaper hexagons first within a wave.
                currentHexLookAt = new List<HexagonLogic>(nextHexLookAt);
                currentHexLookAt.Sort(m_hexComparer);
            }

            return stratOnlyHexagons;
        }

        private void ComputeAllStratAvailableITE(List<HexagonLogic> currentHexLookAt)
        {
            List<HexagonLogic> nextHexLookAt = new List<HexagonLogic>();
            HexagonLogic neighborHex;
            Dictionary<StackLogic, bool> cacheCanMoveOverStack = new Dictionary<StackLogic, bool>();
            m_linkCostForCurrentPathfind.Clear();

            while (currentHexLookAt.Count > 0)
            {
                nextHexLookAt.Clear();
                bool isBlocked = true;
                float cost;
                foreach (HexagonLogic hex in currentHexLookAt)
                {
                    if (hex.StackLogic == null)
                    {
                        isBlocked = false;
                    }
                    else if (hex.StackLogic.Visibility == StackVisibility.Invisible)
                    {
                        isBlocked = false;
                    }
                    else if (!hex.IsHexagonVisibleZoc(GetStackFaction()) && hex.StackLogic.CanAddUnits(SelectedUnits))
                    {
                        isBlocked = false;
                    }

                    // Hexagons already in the normal list, or not allowed for strategic movement,
                    // are neither listed again nor expanded.
                    if (isBlocked || m_availablesHexagons.Contains(hex) || !IsHexagonReachableWithStrategicMovement(hex))
                    {
                        continue;
                    }

                    // Only hexagons the whole selection can end on are listed; a hexagon with an
                    // invisible stack that refuses the units is crossed but not listed.
                    if (hex.StackLogic == null || hex.StackLogic.CanAddUnits(SelectedUnits))
                    {
                        m_stratAvailablesHexagons.Add(hex);
                    }

                    foreach (NeighborHexagonLink link in hex.m_neighbors)
                    {
                        neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate);
                        if (neighborHex == null)
                            continue;

                        cost = m_minPathCosts[hex] + GetNeighborMovementCostWithCache(hex, neighborHex);
                        // Visible zones of control are never entered in this pass, and the cost
                        // must fit the strategic points over a flagged link.
                        if (!m_minPathCosts.ContainsKey(neighborHex) && IsHexagonReachable(neighborHex) && !neighborHex.IsHexagonVisibleZoc(GetStackFaction())
                            && cost <= m_currentStratMovementPointsPF && hex.m_stratMovementLinkPosibility[link]
                            && (neighborHex.StackLogic == null || CanMoveOverStack(neighborHex.StackLogic, cacheCanMoveOverStack) || neighborHex.StackLogic.Visibility == StackVisibility.Invisible))
                        {
                            m_minPathCosts.Add(neighborHex, cost);
                            nextHexLookAt.Add(neighborHex);
                        }
                        else if (m_minPathCosts.ContainsKey(neighborHex) && IsHexagonReachable(neighborHex) && !neighborHex.IsHexagonVisibleZoc(GetStackFaction())
                            && cost < m_minPathCosts[neighborHex] && cost <= m_currentStratMovementPointsPF && hex.m_stratMovementLinkPosibility[link]
                            && (neighborHex.StackLogic == null || CanMoveOverStack(neighborHex.StackLogic, cacheCanMoveOverStack) || neighborHex.StackLogic.Visibility == StackVisibility.Invisible))
                        {
                            m_minPathCosts[neighborHex] = cost;
                            nextHexLookAt.Add(neighborHex);
                        }
                        else if (!m_minPathCosts.ContainsKey(neighborHex))
                        {
                            m_minPathCosts.Add(neighborHex, m_currentStratMovementPointsPF + 0.01f);
                        }
                    }
                }

                currentHexLookAt = new List<HexagonLogic>(nextHexLookAt);
                currentHexLookAt.Sort(m_hexComparer);
            }
        }

        /// <summary>
        /// Clears all the computed available hexagons and path
        /// </summary>
        public void ClearAvailable()
        {
            // Null checks let this run at any time; the constructor creates all these lists, and
            // m_shortestPathList is the one the searches can set to null.
            if (m_availablesHexagons != null)
                m_availablesHexagons.Clear();
            if (m_stratAvailablesHexagons != null)
                m_stratAvailablesHexagons.Clear();
            if (m_shortestPathList != null)
                m_shortestPathList.Clear();
            if (m_visibleZocHexagons != null)
                m_visibleZocHexagons.Clear();
        }

        /// <summary>
        /// The stack's current visibility level
        /// </summary>
        public StackVisibility Visibility
        {
            get
            {
                // fov inactive or player's stack, always identified
                if (IsPlayerStack() || !m_scenarioLogic.IsFogOfWarModeActivated())
                {
                    // Player stacks, and every stack when fog of war is off, read as fully
                    // identified.
                    return StackVisibility.Identified;
                }
                else
                {
                    // Set the max between them
                    int max = Math.Max((int)m_visibility, (int)m_impulsionVisibility);

                    return (StackVisibility)max;
                }
            }
            set
            {
                // Sets only the computed part; the getter may still return a higher impulsion
                // visibility.
                m_visibility = value;
            }
        }

        /// <summary>
        /// Get/Set the impulsion visibility of the stack
        /// This is for impulsion visibility to persist until end of impulsion (so animation can be played)
        /// </summary>
        public StackVisibility ImpulsionVisibility
        {
            get
            {
                return m_impulsionVisibility;
            }
            set
            {
                m_impulsionVisibility = value;
            }
        }

        /// <summary>
        /// Get/set the max distance of sight
        /// </summary>
        public int MaxDistanceOfSight
        {
            get
            {
                return m_maxDistanceOfSight;
            }
        }

        private bool m_selectedUnitsHasChange = false;

        ///<summary>
        ///Compute the maximum distance of sigth of the entiere stack, using stack specificactions
        /// and scenario effects.
        /// Warning the source hexagon is needed because of elevation issue.
        ///</summary>
        public void ComputeMaxDistanceOfSight(MapCoordinate baseCoord)
        {
            // Upper bound of the stack's sight: the best sight among units times the most
            // favorable weather, height, terrain and target terrain factors the tables hold,
            // rounded up. For example, 6 × 1.5 × 1 × 1 × 1 gives 9.
            float distanceOfSight = GetDistanceOfSight();

            distanceOfSight *= GetBestWeatherLineOfSightModifier();
            distanceOfSight *= GetBestHeightLineOfSightModifier(baseCoord);
            distanceOfSight *= GetBestTerrainsModifier();
            distanceOfSight *= GetBestTargetUnitTerrainModifier();

            m_maxDistanceOfSight = (int)Math.Ceiling(distanceOfSight);
        }

        /// <summary>
        /// Compute the global distance of sight of the stack.
        /// If there is an error the default distance of sight is returned
        /// </summary>
        /// <returns>Returns the global distance of sight for the stack concerning the unit limitation</returns>
        public int GetDistanceOfSight()
        {
            // Largest sight value, column 31, among all units, not only the selected ones; an
            // empty stack gives 0.
            int result = 0;
            //Search first the max distance of sight in the stack

            int unitDistance;
            foreach (UnitData unit in Units)
            {
                unitDistance = ParametersData.GetParameterInt(unit.ExcelId, 31);
                if (unitDistance > result)
                {
                    result = unitDistance;
                }
            }

            return result;
        }

        /// <summary>
        /// Compute the distance of sight of the given unit.
        /// If there is an error the default distance of sight is returned
        /// </summary>
        /// <param name="unit">Unit to compute the distance of sight</param>
        /// <returns>Returns the distance of sight for the unit</returns>
        public int GetUnitDistanceOfSight(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 31);
        }

        /// <summary>
        /// Determine the visibility level for the player stack concerning the enemy's stack.
        /// Warning the enemy's stack and the player's stack are supposed to be in the same
        /// faction.
        /// </summary>
        /// <param name="targetStack">Stack of which we want compute the visibility level.</param>
        public StackVisibility ComputeVisibilityLevelOfTarget(StackLogic targetStack)
        {
            // Uses the stack's own position and its largest sight for both ends of the check.
            return ComputeVisibilityLevel(
                GetCoordinates(),
                targetStack.GetCoordinates());
        }


        /// <summary>
        /// Same computation with one unit's sight, column 31, instead of the stack's largest.
        /// </summary>
        public StackVisibility ComputeVisibilityLevel(MapCoordinate baseCoord, MapCoordinate targetCoord, UnitData unit)
        {
            float distanceOfSight = ParametersData.GetParameterInt(unit.ExcelId, 31);

            return ComputeVisibilityLevel(baseCoord, targetCoord, distanceOfSight);
        }

        /// <summary>
        /// Computes the visiblity level of target stack
        /// </summary>
        /// <param name="baseCoord">coordinates of the stackRef</param>
        /// <param name="targetCoord">coordinates of the stack to learn the visibility of</param>
        /// <returns>The visibility level of the target to the stackRef</returns>
        public StackVisibility ComputeVisibilityLevel(MapCoordinate baseCoord, MapCoordinate targetCoord)
        {
            float distanceOfSight = GetDistanceOfSight();

            return ComputeVisibilityLevel(baseCoord, targetCoord, distanceOfSight);
        }

        /// <summary>
        /// Adjacent hexagons and the same hexagon are always identified. Otherwise the sight is
        /// scaled by weather, height, terrain along the line and the target's terrain, rounded up,
        /// and the ratio distance over sight is compared with three thresholds read from the
        /// battle's table in order.
        /// </summary>
        public StackVisibility ComputeVisibilityLevel(MapCoordinate baseCoord, MapCoordinate targetCoord, float distanceOfSight)
        {
            StackVisibility result = StackVisibility.Invisible;

            float distance = baseCoord.DistanceTo(targetCoord);
            if (distance <= 1)
            {
                result = StackVisibility.Identified;
            }
            else
            {
                string logString = "Distance of sight : " + distanceOfSight + "\n";
                distanceOfSight *= GetWeatherLineOfSightModifier();
                logString += "After weather mod : " + distanceOfSight + "\n";
                distanceOfSight *= GetHeightLineOfSightModifier(baseCoord, targetCoord);
                logString += "After height mod : " + distanceOfSight + "\n";
                distanceOfSight *= GetTerrainsModifier(baseCoord, targetCoord);
                logString += "After terrain mod : " + distanceOfSight + "\n";
                distanceOfSight *= GetTargetUnitTerrainModifier(targetCoord);
                logString += "After target terrain mod : " + distanceOfSight + "\n";
                distanceOfSight = (float)Math.Ceiling(distanceOfSight);
                logString += "After round up : " + distanceOfSight + "\n";

                // For example, distance 3 with a sight of 6 gives 0.5, which is Identified if
                // below the first threshold, PartlyIdentified if below the second, Detected if
                // below the third, and Invisible otherwise. A sight of 0 makes the ratio infinite,
                // hence Invisible.
                float visibilityRatio = distance / distanceOfSight;
                int attachedLevel = 1;

                // Each threshold is column 1 of its row; attachedLevel is only that column index.
                string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);
                float dtLevel = ParametersData.GetParameterFloat(battleName + "LOSVLS003", attachedLevel);
                float pdLevel = ParametersData.GetParameterFloat(battleName + "LOSVLS002", attachedLevel);
                float tLevel = ParametersData.GetParameterFloat(battleName + "LOSVLS001", attachedLevel);

                if (visibilityRatio < dtLevel)
                {
                    result = StackVisibility.Identified;
                }
                else if (visibilityRatio < pdLevel)
                {
                    result = StackVisibility.PartlyIdentified;
                }
                else if (visibilityRatio < tLevel)
                {
                    result = StackVisibility.Detected;
                }
                else
                {
                    result = StackVisibility.Invisible;
                }


                // logString is built on every call; it is only printed when line of sight
                // debugging is on.
                if (ApplicationStaticParameters.DEBUG_LOS)
                {
                    WBDebug.Log("RESULT : " + "base : " + baseCoord.PrintString() + " target coord: " + targetCoord.PrintString() + " visibilityRatio " + visibilityRatio + " result " + result + "\n" + logString, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Get the modifier for distance of sight of the stack due to the weather.
        /// </summary>
        /// <returns></returns>
        private float GetWeatherLineOfSightModifier()
        {
            // Row chosen by the current weather number appended to the battle name, read at column
            // 1.
            string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);
            string operationId = battleName + "LOSDOS" + ScenarioDataHelper.FastConvertNumberToString(m_scenarioLogic.CurrentWeather);
            int columnIndex = 1;
            float weatherLineOfSightModifier = ParametersData.GetParameterFloat(operationId, columnIndex);

            return weatherLineOfSightModifier;
        }

        private float GetBestWeatherLineOfSightModifier()
        {
            // Largest column 1 value over the ten weather rows, starting from 0, used for the
            // optimistic sight bound.
            string[] operationIdsEnd = new string[]
            {
                "LOSDOS001",
                "LOSDOS002",
                "LOSDOS003",
                "LOSDOS004",
                "LOSDOS005",
                "LOSDOS006",
                "LOSDOS007",
                "LOSDOS008",
                "LOSDOS009",
                "LOSDOS010"
            };
            int columnIndex = 1;

            float maxVal = 0;

            string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);

            foreach (string operationIdEnd in operationIdsEnd)
            {
                string opetationId = battleName + operationIdEnd;
                maxVal = Math.Max(ParametersData.GetParameterFloat(opetationId, columnIndex), maxVal);
            }

            return maxVal;
        }

        /// <summary>
        /// Get the modifier for distance of sight of the stack due to the hieght of the given hexagon.
        /// </summary>
        /// <returns></returns>
        private float GetHeightLineOfSightModifier(MapCoordinate baseCoord, MapCoordinate targetCoord)
        {
            // A target outside the map gives 0, which makes the scaled sight 0 and the target
            // invisible at range.
            HexagonLogic targetHexagon = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(targetCoord);
            if (targetHexagon == null)
                return 0;
            HexagonLogic baseHexagon = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(baseCoord);
            int heightModifierDelta = (byte)baseHexagon.m_elevation - (byte)targetHexagon.m_elevation;
            string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);
            // The row number is the elevation difference shifted by 3, then by 1, formatted with
            // three digits: a base two levels above the target gives a delta of 2, index 5 and row
            // 006. The base hexagon must exist on the map.
            int operationIdIndex = heightModifierDelta + 3;
            float stackLineOfSightModifier = ParametersData.GetParameterFloat(string.Format("{0}LOSIHL{1:000}", battleName, operationIdIndex + 1), 1);

            return stackLineOfSightModifier;
        }

        private float GetBestHeightLineOfSightModifier(MapCoordinate baseCoord)
        {
            HexagonLogic baseHexagon = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(baseCoord);

            string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);

            // Tries each Elevation value as the target's elevation and keeps the largest factor
            // found, starting from 0.
            float max = 0;

            foreach (Elevation height in Enum.GetValues(typeof(Elevation)))
            {
                int heightModifierDelta = (byte)baseHexagon.m_elevation - (byte)height;
                int operationIdIndex = heightModifierDelta + 3;
                max = Math.Max(ParametersData.GetParameterFloat(string.Format("{0}LOSIHL{1:000}", battleName, operationIdIndex + 1), 1), max);
            }

            return max;
        }

        /// <summary>
        /// Get the modifier for distance of sight of the stack due to the terrain of the target hexagon.
        /// </summary>
        /// <returns></returns>
        private float GetTargetUnitTerrainModifier(MapCoordinate targetCoord)
        {
            HexagonLogic targetHexagon = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(targetCoord);
            if (targetHexagon == null)
                return 0;
            // The terrain's byte value v picks row v: modifierIndex is v - 1 and the id uses
            // modifierIndex + 1, so a terrain value of 4 reads row 004. Values of 1 or 0 give 1.0
            // without a lookup.
            int modifierIndex = (byte)targetHexagon.m_terrainType - 1;
            if (modifierIndex > 0)
            {
                string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);

                return ParametersData.GetParameterFloat(string.Format("{0}LOSIOT{1:000}", battleName, modifierIndex + 1), 1);
            }

            return 1.0f;
        }

        private float GetBestTargetUnitTerrainModifier()
        {
            float best = 0.0f;
            string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);

            int modifierIndex;
            // Tries every terrain except none, each value v reading row v, and keeps the largest
            // factor; a lookup that throws is ignored so the maximum covers the rows that exist.
            foreach (TerrainTypes terrain in Enum.GetValues(typeof(TerrainTypes)))
            {
                if (terrain == TerrainTypes.none)
                    continue;

                modifierIndex = (byte)terrain - 1;
                if (modifierIndex < 0)
                    continue;
                try
                {
                    best = Math.Max(ParametersData.GetParameterFloat(string.Format("{0}LOSIOT{1:000}", battleName, modifierIndex + 1), 1), best);
                }
                catch (Exception) { }
            }

            return best;
        }
        /// <summary>
        /// Get the modifier for distance of sight of the stack due to the terrains between the given coords.
        /// </summary>
        /// <param name="baseCoord">Coordinate of the first hexagon.</param>
        /// <param name="targetCoord">Coordinate of the last hexagon.</param>
        /// <returns>Return a multiplier which represents the max beteween hexagons from baseCoord to targetCoord.</returns>
        private float GetTerrainsModifier(MapCoordinate baseCoord, MapCoordinate targetCoord)
        {
            // Multiplies the blocking factors of the hexagons on the line between base and target.
            // LineTo returns the line as steps of one or two coordinates; a two-coordinate step
            // counts once with the larger of its two factors, so 0.8 and 0.5 give 0.8.
            // One-coordinate steps on the base or target are skipped, and hexagons off the map or
            // without terrain add no factor.
            float terrainsModifier = 1.0f;
            List<HexagonLogic> lineOfSightIgnoreHexes = new List<HexagonLogic>();
            List<List<MapCoordinate>> linesCoord = baseCoord.LineTo(targetCoord);
            string battleName = ScenarioDataHelper.GetBattleName(m_scenarioLogic.ScenarioDatas.ExcelId);

            foreach (var line in linesCoord)
            {
                if (line.Count == 1)
                {
                    if (line[0] != targetCoord && line[0] != baseCoord)
                    {
                        HexagonLogic aHexagon = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(line[0]);
                        if (aHexagon == null || aHexagon.m_terrainType == TerrainTypes.none)
                            continue;
                        int modifierIndex = (byte)aHexagon.m_terrainType - 1;
                        float hexLineOfSightModifier = ParametersData.GetParameterFloat(string.Format("{0}LOSTBL{1:000}", battleName, modifierIndex + 1), 1);
                        terrainsModifier *= hexLineOfSightModifier;
                    }
                }
                else if (line.Count == 2)
                {
                    HexagonLogic hexagonA = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(line[0]);
                    HexagonLogic hexagonB = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(line[1]);

                    if (hexagonA != null && hexagonB != null && hexagonA.m_terrainType != TerrainTypes.none && hexagonB.m_terrainType != TerrainTypes.none)
                    {
                        int modifierIndexA = (byte)hexagonA.m_terrainType - 1;
                        int modifierIndexB = (byte)hexagonB.m_terrainType - 1;
                        float meanLineOfSightModifierA = ParametersData.GetParameterFloat(string.Format("{0}LOSTBL{1:000}", battleName, modifierIndexA + 1), 1);
                        float meanLineOfSightModifierB = ParametersData.GetParameterFloat(string.Format("{0}LOSTBL{1:000}", battleName, modifierIndexB + 1), 1);
                        terrainsModifier *= Math.Max(meanLineOfSightModifierA, meanLineOfSightModifierB);
                    }
                    else if (hexagonA != null && hexagonA.m_terrainType != TerrainTypes.none)
                    {
                        int modifierIndexA = (byte)hexagonA.m_terrainType - 1;
                        float meanLineOfSightModifierA = ParametersData.GetParameterFloat(string.Format("{0}LOSTBL{1:000}", battleName, modifierIndexA + 1), 1);
                        terrainsModifier *= meanLineOfSightModifierA;
                    }
                    else if (hexagonB != null && hexagonB.m_terrainType != TerrainTypes.none)
                    {
                        int modifierIndexB = (byte)hexagonB.m_terrainType - 1;
                        float meanLineOfSightModifierB = ParametersData.GetParameterFloat(string.Format("{0}LOSTBL{1:000}", battleName, modifierIndexB + 1), 1);
                        terrainsModifier *= meanLineOfSightModifierB;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return terrainsModifier;
        }

        private float GetBestTerrainsModifier()
        {
            // Returns 1, so the optimistic sight in ComputeMaxDistanceOfSight carries no terrain
            // factor.
            float terrainsModifier = 1.0f;
            return terrainsModifier;
        }

        ///<summary>
        ///Determine the visibility level of the stack facing enemies.
        /// Not in use, this kind of made sense but was removed in 2.0
        ///</summary>
        public StackVisibility GetStackVisibilityByEnemy()
        {
            int max = Math.Max((int)m_visibility, (int)m_impulsionVisibility);

            return (StackVisibility)max;
        }

        /// <summary>
        /// Dump a string to debug with metrics from the logic
        /// </summary>
        /// <returns></returns>
        public string DebugStack()
        {
            // One line per metric; it calls the same getters as the rules do, so it needs a
            // non-empty stack.
            string toReturn = "";
            toReturn += "Faction: " + GetStackFaction() + "\n";
            toReturn += "Position: " + GetCoordinates().PrintString() + "\n";
            toReturn += "Status: " + GetStackStatus() + "\n";
            toReturn += "Available: " + IsStackAvailable() + "\n";
            toReturn += "Att: " + GetAttackPoints() + "\n";
            toReturn += "Def: " + GetDefensePoints() + "\n";
            toReturn += "Mov: " + GetMovementPoints() + "\n";
            toReturn += "Str: " + GetStrategicMovementPoints() + "\n";
            toReturn += "Los: " + GetDistanceOfSight() + "\n";
            toReturn += "Ori: " + GetOrientation() + "\n";
            toReturn += "Zoc: " + GetZocType() + "\n";
            toReturn += "Visibility: " + Visibility + "\n";
            toReturn += "Weight: " + m_currentStackWeight + "\n";
            toReturn += "Limit: " + m_stackLimit + "\n";

            return toReturn;
        }

        ///<summary>
        ///The name of the equipment, unit or formation identifier according to the convention.
        ///</summary>
        ///<param name="unit">The unit that will display its name.</param>
        public String GetNameLocalId(UnitData unit)
        {
            // Builds a localization id from the unit id: its first five characters, a fixed tag,
            // and the three characters starting at index 11, so the unit id needs at least 14
            // characters or Substring throws.
            return unit.ExcelId.Substring(0, 5) + "TRAGNS" + unit.ExcelId.Substring(11, 3);
        }

        ///<summary>
        ///The full name of the equipment, unit or formation identifier according to the convention.
        ///</summary>
        ///<param name="unit">The unit that will display its full name.</param>
        public String GetFullNameLocalId(UnitData unit)
        {
            // Same id pattern as GetNameLocalId with a different tag.
            return unit.ExcelId.Substring(0, 5) + "TRAGUN" + unit.ExcelId.Substring(11, 3);
        }

        ///<summary>
        ///The excel id of the main equipment column 15 or 16.
        ///</summary>
        ///<param name="unit">The unit that will display its main equipment.</param>
        ///<param name="mainEquipmentNumber">The main equipment number, 1 or 2.</param>
        public string GetMainEquipmentExcelId(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId;
            // Equipment 1 is column 15 of the unit row and equipment 2 column 16; any other number
            // gives an empty string.
            switch (mainEquipmentNumber)
            {
                case 1:
                    equipmentExcelId = ParametersData.GetParameterString(unit.ExcelId, 15);
                    break;
                case 2:
                    equipmentExcelId = ParametersData.GetParameterString(unit.ExcelId, 16);
                    break;
                default:
                    return "";
            }

            return equipmentExcelId;
        }

        ///<summary>
        ///The main equipment name, unit or formation identifier according to the convention.
        ///</summary>
        ///<param name="unit">The unit that will display its main equipment.</param>
        ///<param name="mainEquipmentNumber">The main equipment number, 1 or 2.</param>
        public String GetMainEquipmentLocalId(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);
            // "0" in the equipment column means the unit has no such equipment, so no id is built
            // and null is returned.
            if (equipmentExcelId == "0")
            {
                return null;
            }
            else
                return equipmentExcelId.Substring(0, 5) + "TRAMEN" + equipmentExcelId.Substring(11, 3);
        }


        ///<summary>
        ///The description of the equipment, unit or formation identifier according to the convention.
        ///</summary>
        ///<param name="unit">The unit that will display its name.</param>
        public String GetUnitDescriptionLocalId(UnitData unit)
        {
            return unit.ExcelId.Substring(0, 5) + "TRAGUD" + unit.ExcelId.Substring(11, 3);
        }

        ///<summary>
        ///The mother formation of the unit identifier according to the convention.
        ///</summary>
        ///<param name="unit">The unit that will display its name.</param>
        public String GetUnitMotherFormationLocalId(UnitData unit)
        {
            return unit.ExcelId.Substring(0, 5) + "TRAGMF" + unit.ExcelId.Substring(11, 3);
        }

        ///<summary>
        ///The excel id of the main equipment 3dAssetsName column 6
        ///</summary>
        ///<param name="unit">The unit that will display its 3dAssetsName.</param>
        public string Get3DAssetsName(UnitData unit)
        {
            // Column 6 of the first equipment's row.
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            return ParametersData.GetParameterString(equipmentExcelId, 6);
        }

        /// <summary>
        /// The excel id of the main equipment 2dProfilName depending on profil orientation
        /// </summary>
        /// <param name="unit">The unit that will display its 2dProfilName.</param>
        /// <param name="mainEquipmentNumber">The main equipment number, 1 or 2</param>
        /// <param name="isHorizontalNeeded">The parameter that selects the format of profil that will be returned</param>
        /// <returns></returns>
        public string Get2DProfileName(UnitData unit, int mainEquipmentNumber, bool isHorizontalNeeded = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);
            // Column 2 of the equipment row holds the orientation: "H" selects column 3 and
            // anything else column 4. A unit without that equipment returns the string "0".
            if (equipmentExcelId != "0")
            {
                string orientation = ParametersData.GetParameterString(equipmentExcelId, 2);
                if (orientation.Equals("H"))
                {
                    return ParametersData.GetParameterString(equipmentExcelId, 3);
                }
                else
                {
                    return ParametersData.GetParameterString(equipmentExcelId, 4);
                }
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Gets the orientation of the profile of the unit to determine if it is horizontally aligned or not
        /// </summary>
        /// <param name="unit">The unit considered in arguments</param>
        /// <param name="mainEquipmentNumber">Equipment number, 1 or 2</param>
        /// <returns>True or false depending the unit is horizontally oriented or not</returns>
        public bool Is2DProfileHorizontal(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);
            string orientation = ParametersData.GetParameterString(equipmentExcelId, 2);
            return orientation.Equals("H");
        }

        /// <summary>
        /// The unit flag name, column 14
        /// </summary>
        /// <param name="unit">The unit that will display its flag name.</param>
        /// <returns>The asset name of the unit's flag</returns>
        public string GetUnitFlagName(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 14);
        }

        /// <summary>
        ///The unit piece name, column 12
        /// </summary>
        /// <param name="unit">The unit that will display its piece name.</param>
        /// <returns>The asset name of the unit's piece</returns>
        public string GetPieceAssetName(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 12);
        }

        public string GetMotherFormationInsignia(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 8);
        }

        public string GetUnitInsignia(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 8);
        }

        /// <summary>
        /// Get emitter name dependings on event ("fire", "noFire", etc...)
        /// </summary>
        /// <param name="unit">The unit concerned by the emitter</param>
        /// <param name="soundType">The type of event to find emitter regarding xls file</param>
        /// <returns>The name of the emitter associated to the event</returns>
        public string GetUnitSoundName(UnitData unit, SOUSME soundType)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            // No first equipment gives null. The sound row is the battle name, the SOUSME tag and
            // three characters of the equipment id from index 11; the column is the numeric value
            // of soundType.
            if (equipmentExcelId == "0")
                return null;
            return ParametersData.GetParameterString(m_scenarioLogic.BattleName + "SOUSME" + equipmentExcelId.Substring(11, 3), (int)soundType);
        }

        /// <summary>
        /// Get FX name associated to the emission type needed 
        /// </summary>
        /// <param name="unit">The unit concerned by the emitter</param>
        /// <param name="meqType">The type of event to find emitter regarding xls file</param>
        /// <returns>The asset name of the event requested</returns>
        public string GetUnitFXName(UnitData unit, MEQNUM meqType)
        {
            // The numeric value of meqType is the column read in the first equipment's row; the
            // two methods below read the same way as a float and as a string.
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            return ParametersData.GetParameterString(equipmentExcelId, (int)meqType);
        }

        public float GetFireFXDelay(UnitData unit, MEQNUM meqType)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            return ParametersData.GetParameterFloat(equipmentExcelId, (int)meqType);
        }

        public string GetFireFXEvents(UnitData unit, MEQNUM meqType)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            return ParametersData.GetParameterString(equipmentExcelId, (int)meqType);
        }

        public int GetUnitBaseAttack(UnitData unit)
        {
            int attack = ParametersData.GetParameterInt(unit.ExcelId, 45);

            return attack;
        }

        public float GetUnitNormalAttack(UnitData unit, bool isNightTurn = false)
        {
            // Status is refreshed first because the status factor below reads unit.Status.
            ComputeUnitStatus(unit);

            // Retrieve the attack of this equipement according to the action
            float attack = GetUnitBaseAttack(unit);

            // Base attack from column 45 times the status, supply and weather factors, then
            // rounded with WBMath.Round. A supply factor of 0 drives the attack to 0. For example,
            // 10 × 0.8 × 1 × 0.9 gives 7.2 before rounding.
            float modifiedAttack = GetAttackModifiers(unit, unit.Status, isNightTurn);

            attack *= modifiedAttack;

            return WBMath.Round(attack);
        }

        public float GetUnitBaseArmouredAttack(UnitData unit)
        {
            ComputeUnitStatus(unit);
            return ParametersData.GetParameterFloat(unit.ExcelId, 52);
        }

        public float GetUnitArmouredAttackConverter(UnitData unit)
        {
            return ParametersData.GetParameterFloat(unit.ExcelId, 58);
        }

        public float GetUnitArmouredAttack(UnitData unit, bool isNightTurn = false)
        {
            // Retrieve the attack of this equipement according to the action
            float attack = GetUnitBaseArmouredAttack(unit);
            // GetUnitBaseArmouredAttack has just refreshed the status, so unit.Status is current
            // here; the same holds for the anti-aircraft and ambush versions below.
            float modifiedAttack = GetAttackModifiers(unit, unit.Status, isNightTurn);
            attack *= modifiedAttack;

            return WBMath.Round(attack);
        }

        public float GetUnitBaseAntiAircraftAttack(UnitData unit)
        {
            ComputeUnitStatus(unit);
            return ParametersData.GetParameterFloat(unit.ExcelId, 53);
        }

        public float GetUnitAntiAircraftAttack(UnitData unit, bool isNightTurn = false)
        {
            // Retrieve the attack of this equipement according to the action
            float attack = GetUnitBaseAntiAircraftAttack(unit);
            float modifiedAttack = GetAttackModifiers(unit, unit.Status, isNightTurn);
            attack *= modifiedAttack;

            return WBMath.Round(attack);
        }

        public float GetUnitBaseAmbushAttack(UnitData unit)
        {
            ComputeUnitStatus(unit);
            return ParametersData.GetParameterFloat(unit.ExcelId, 51);
        }

        public float GetUnitAmbushAttack(UnitData unit, bool isNightTurn = false)
        {
            // Retrieve the attack of this equipement according to the action
            float attack = GetUnitBaseAmbushAttack(unit);
            float modifiedAttack = GetAttackModifiers(unit, unit.Status, isNightTurn);
            attack *= modifiedAttack;

            return WBMath.Round(attack);
        }

        private float GetAttackModifiers(UnitData unit, ScenarioConstants.UnitStatus status, bool isNightTurn = false)
        {
            // Product of the status, supply and weather factors, each computed for the unit's
            // current supply and the current weather.
            float statusModifier = GetAttackAndDefenseStatusModifier(unit, status);
            float supplyModifier = GetAttackSupplyModifier(unit);
            float weatherModifier = GetAttackWeatherModifier(unit);

            return statusModifier * supplyModifier * weatherModifier;
        }

        public int GetUnitFullStatusAttack(UnitData unit)
        {
            // Attack the unit would have at the given status, without changing unit.Status; supply
            // and weather still use the unit's current values. The three methods below do the same
            // for the other statuses.
            float baseAttack = GetUnitBaseAttack(unit);
            float modifiedAttack = GetAttackModifiers(unit, ScenarioConstants.UnitStatus.Full);

            return WBMath.Round(baseAttack * modifiedAttack);
        }

        public int GetUnitOkStatusAttack(UnitData unit)
        {
            float baseAttack = GetUnitBaseAttack(unit);
            float modifiedAttack = GetAttackModifiers(unit, ScenarioConstants.UnitStatus.Ok);

            return WBMath.Round(baseAttack * modifiedAttack);
        }

        public int GetUnitReducedStatusAttack(UnitData unit)
        {
            float baseAttack = GetUnitBaseAttack(unit);
            float modifiedAttack = GetAttackModifiers(unit, ScenarioConstants.UnitStatus.Reduced);

            return WBMath.Round(baseAttack * modifiedAttack);
        }

        public int GetUnitDesorganisedStatusAttack(UnitData unit)
        {
            float baseAttack = GetUnitBaseAttack(unit);
            float modifiedAttack = GetAttackModifiers(unit, ScenarioConstants.UnitStatus.Desorganised);

            return WBMath.Round(baseAttack * modifiedAttack);
        }

        private float GetAttackSupplyModifier(UnitData unit)
        {
            float supplySet = 1;
            // A supply level at or past the scenario's attack limit, in enum order, cancels the
            // attack with a factor of 0; below it the factor is 1.
            ScenarioConstants.SupplyLevel attackSupplyLowerLimit = m_scenarioLogic.GetAttackDesappearenceSupplyLimit();

            if (unit.SupplyLevel >= attackSupplyLowerLimit)
                supplySet = 0;

            return supplySet;
        }

        private float GetAttackWeatherModifier(UnitData unit)
        {
            float modifier = 1f;

            // Weather numbers 1 to 10 read columns 115 to 124, weather n using column 114 + n; any
            // other value leaves the factor at 1.
            switch (m_scenarioLogic.CurrentWeather)
            {
                case 1:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 115);
                    break;
                case 2:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 116);
                    break;
                case 3:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 117);
                    break;
                case 4:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 118);
                    break;
                case 5:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 119);
                    break;
                case 6:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 120);
                    break;
                case 7:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 121);
                    break;
                case 8:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 122);
                    break;
                case 9:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 123);
                    break;
                case 10:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 124);
                    break;
            }
            return modifier;
        }

        /// <summary>
        /// Gets whether or not this unit can attack or not
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public bool CanUnitAttack(UnitData unit)
        {
            // Every condition must hold: available, positive normal attack, no attack yet this
            // impulsion, not a commander, no strategic move, and either no move or the
            // attack-after-move flag. The checks run left to right and stop at the first false
            // one, so the status refresh inside GetUnitNormalAttack only happens for available
            // units.
            bool toReturn = unit.IsAvailable &&//check avilability
                GetUnitNormalAttack(unit) > 0 && //we compute if the normal attack is positive (otherwise redundant checks and caches everywhere
                !unit.m_unitImpulsionData.HasAlreadyAttack &&//check has already attacked
                !IsUnitCommander(unit) && !unit.m_unitImpulsionData.HasStratMove
                && (!unit.m_unitImpulsionData.HasMove || CanUnitAttackAfterMove(unit));

            return toReturn;
        }

        public bool CanUnitRangeAttackHex(UnitData unit, HexagonLogic hex)
        {
            // The range from column 48 must cover the distance from the occupied hexagon, and
            // CanUnitCurveAttack must also allow the shot.
            if (GetUnitAttackRange(unit) >= CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(hex.m_gridCoordinates) && CanUnitCurveAttack(hex, unit))
            {
                return true;
            }
            return false;
        }

        public bool CanUnitAttackAfterMove(UnitData unit)
        {
            // Column 21: 0 forbids attacking after a move, any other value allows it.
            int result = ParametersData.GetParameterInt(unit.ExcelId, 21);

            if (result == 0)
            {
                return false;
            }

            return true;
        }

        public int GetUnitBaseDefense(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 55);
        }

        public float GetUnitNormalDefense(UnitData unit)
        {
            // Same pattern as the attack: status refresh, then the base from column 55 times the
            // defense factors, rounded.
            ComputeUnitStatus(unit);

            // Retrieve the attack of this equipement according to the action
            float defense = GetUnitBaseDefense(unit);

            float modifiedDefense = GetDefenseModifiers(unit, unit.Status);

            defense *= modifiedDefense;

            return WBMath.Round(defense);
        }

        public float GetUnitBaseArmouredDefense(UnitData unit)
        {
            ComputeUnitStatus(unit);
            return ParametersData.GetParameterFloat(unit.ExcelId, 56);

        }

        public float GetUnitArmouredDefenseConverter(UnitData unit)
        {
            return ParametersData.GetParameterFloat(unit.ExcelId, 59);
        }

        public float GetUnitArmouredDefense(UnitData unit)
        {
            // Retrieve the attack of this equipement according to the action
            float defense = GetUnitBaseArmouredDefense(unit);
            // Only the status factor applies to armoured defense, with no supply or weather
            // factor.
            float statusModifier = GetAttackAndDefenseStatusModifier(unit, unit.Status);
            defense *= statusModifier;

            return WBMath.Round(defense);
        }

        public int GetUnitFullStatusDefense(UnitData unit)
        {
            float baseDefense = GetUnitBaseDefense(unit);
            float modifiedDefense = GetDefenseModifiers(unit, ScenarioConstants.UnitStatus.Full);

            return WBMath.Round(baseDefense * modifiedDefense);
        }

        public int GetUnitOkStatusDefense(UnitData unit)
        {
            float baseDefense = GetUnitBaseDefense(unit);
            float modifiedDefense = GetDefenseModifiers(unit, ScenarioConstants.UnitStatus.Ok);

            return WBMath.Round(baseDefense * modifiedDefense);
        }

        public int GetUnitReducedStatusDefense(UnitData unit)
        {
            float baseDefense = GetUnitBaseDefense(unit);
            float modifiedDefense = GetDefenseModifiers(unit, ScenarioConstants.UnitStatus.Reduced);

            return WBMath.Round(baseDefense * modifiedDefense);
        }

        public int GetUnitDesorganisedStatusDefense(UnitData unit)
        {
            float baseDefense = GetUnitBaseDefense(unit);
            float modifiedDefense = GetDefenseModifiers(unit, ScenarioConstants.UnitStatus.Desorganised);

            return WBMath.Round(baseDefense * modifiedDefense);
        }

        private float GetDefenseTerrainModifier(UnitData unit)
        {
            //Return modifier depending on hex terrain effect
            return 1;
        }

        private float GetDefenseNightModifier(UnitData unit, bool isNightTurn = false)
        {
            float modifier = 1;
            return modifier;
        }

        private float GetDefenseModifiers(UnitData unit, ScenarioConstants.UnitStatus status, bool isNightTurn = false)
        {
            // Product of the status, terrain and night factors for the given status.
            float statusModifier = GetAttackAndDefenseStatusModifier(unit, status);
            float terrainModifier = GetDefenseTerrainModifier(unit);
            float nightModifier = GetDefenseNightModifier(unit, isNightTurn);

            return statusModifier * terrainModifier * nightModifier;
        }

        public int GetUnitAntiAircraftRange(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 54);
        }

        public int GetUnitBaseMovement(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 28);
        }

        public int GetUnitNormalMovement(UnitData unit, bool isNightTurn = false)
        {
            // Normal movement from column 28 times the supply, weather and night factors, rounded.
            float unitMovement = GetUnitFloatNormalMovement(unit, isNightTurn);
            return WBMath.Round(unitMovement);
        }

        public int GetUnitStrategicMovement(UnitData unit, bool isNightTurn = false)
        {
            // Derived from the unit's current remaining points, not from its base movement, so it
            // shrinks as the unit moves.
            float unitMovement = GetUnitFloatStrategicMovement(unit, isNightTurn);
            return WBMath.Round(unitMovement);
        }

        public float GetUnitCurrentMovement(UnitData unit, bool isNightTurn = false)
        {
            return unit.m_unitImpulsionData.MovementPoints;
        }

        #region Private movement uses
        private float GetUnitFloatNormalMovement(UnitData unit, bool isNightTurn)
        {
            ComputeUnitStatus(unit);
            // Retrieve the attack of this equipement according to the action
            float unitMovement = ParametersData.GetParameterFloat(unit.ExcelId, 28);
            float modifier = GetMovementModifiers(unit, isNightTurn);

            return unitMovement * modifier;
        }

        private float GetUnitFloatStrategicMovement(UnitData unit, bool isNightTurn)
        {
            float strategicMovementPercent = ParametersData.GetParameterFloat(unit.ExcelId, 29);
            float unitMovement = GetUnitCurrentMovement(unit, isNightTurn);

            //Get modifier
            float strategicMoveWeatherModifier = m_scenarioLogic.GetWeatherStratMovePercent(GetStackFaction());

            // The faction's weather factor w scales the extra part of the unit's strategic
            // percentage p: points × (1 + w × (p - 1)). With 4 points and p = 2, w = 1 gives 8, w
            // = 0.5 gives 6, and w = 0 leaves 4.
            return unitMovement * (1 + (strategicMoveWeatherModifier * (strategicMovementPercent - 1)));
        }

        private float GetMovementModifiers(UnitData unit, bool isNightTurn)
        {
            float supplyModifier = GetMovementSupplyModifier(unit);
            float weatherModifier = GetMovementWeatherModifier(unit);
            float nightModifier = GetMovementNightModifier(unit, isNightTurn);

            return supplyModifier * weatherModifier * nightModifier;
        }

        private float GetMovementSupplyModifier(UnitData unit)
        {
            float ret = 1;
            // A supply level at or past the movement limit, in enum order, halves the movement.
            ScenarioConstants.SupplyLevel unitMovementSupplyModifierLowerLimit = m_scenarioLogic.GetMovementDivisionSupplyLimit();
            if (unit.SupplyLevel >= unitMovementSupplyModifierLowerLimit)
                ret = 0.5f;

            return ret;
        }

        private float GetMovementWeatherModifier(UnitData unit)
        {
            float modifier = 1;
            // Weather numbers 1 to 10 read columns 88 to 97; any other value keeps the factor at
            // 1.
            switch (m_scenarioLogic.CurrentWeather)
            {
                case 1:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 88);
                    break;
                case 2:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 89);
                    break;
                case 3:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 90);
                    break;
                case 4:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 91);
                    break;
                case 5:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 92);
                    break;
                case 6:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 93);
                    break;
                case 7:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 94);
                    break;
                case 8:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 95);
                    break;
                case 9:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 96);
                    break;
                case 10:
                    modifier = ParametersData.GetParameterFloat(unit.ExcelId, 97);
                    break;
            }

            return modifier;
        }

        public int GetMovementLossBySupply(UnitData unit)
        {
            // Points lost to supply compared with the base: a base of 6 with a factor of 0.5 loses
            // 3, and a factor of 1 loses 0.
            float movModifier = GetMovementSupplyModifier(unit);
            float baseMov = GetUnitBaseMovement(unit);
            return WBMath.Round(baseMov - (baseMov * movModifier));
        }

        public int GetMovementLossByWeather(UnitData unit)
        {
            float movModifier = GetMovementWeatherModifier(unit);
            float baseMov = GetUnitBaseMovement(unit);
            return WBMath.Round(baseMov - (baseMov * movModifier));
        }

        public float GetUsedMovementPoints(UnitData unit)
        {
            // Rounded normal movement minus the remaining points, so 6 and 2.5 remaining give 3.5
            // used.
            float totalMov = GetUnitNormalMovement(unit);
            float unitCurrentMov = GetUnitCurrentMovement(unit);

            return totalMov - unitCurrentMov;
        }

        private float GetMovementNightModifier(UnitData unit, bool isNightTurn)
        {
            float modifier = 1;

            return modifier;
        }

        public float GetEnterHexagonPMCostWithCache(UnitData unit, NeighborHexagonLink neighborHexagonLink)
        {
            float cost = 0;
            // Cache shared by all stacks through ScenarioLogic, keyed by unit then link. The cost
            // depends only on the unit's table row and the map, not on movement points or zones of
            // control, so the searches never clear it.
            if (m_scenarioLogic.m_enterHexagonPMCostCache.TryGetValue(unit, out m_enterHexagonPMCostOutDictionary))
            {
                if (m_enterHexagonPMCostOutDictionary.TryGetValue(neighborHexagonLink, out cost))
                {
                    return cost;
                }
                else
                {
                    cost = GetEnterHexagonPMCost(unit, neighborHexagonLink);
                    m_enterHexagonPMCostOutDictionary.Add(neighborHexagonLink, cost);
                    return cost;
                }
            }
            else
            {
                Dictionary<NeighborHexagonLink, float> toAdd = new Dictionary<NeighborHexagonLink, float>();
                cost = GetEnterHexagonPMCost(unit, neighborHexagonLink);
                toAdd.Add(neighborHexagonLink, cost);
                m_scenarioLogic.m_enterHexagonPMCostCache.Add(unit, toAdd);
                return cost;
            }
        }

        /// <summary>
        /// Gets the movement point cost for a specific unit to cross a Hexagon
        /// </summary>
        /// <param name="unit">Unit concerned</param>
        /// <param name="neighborHexagonLink">Neighbour hexagon link to determine if it is a separator, a terrain or an infrastructure</param>
        /// <returns></returns>
        private float GetEnterHexagonPMCost(UnitData unit, NeighborHexagonLink neighborHexagonLink)
        {
            float pmCost = 0;

            // An infrastructure on the link replaces the terrain and separator costs entirely.
            // Otherwise the separator cost is added to the destination terrain's cost: a separator
            // at 1 and terrain at 2 give 3, while a link with infrastructure costing 0.5 gives 0.5
            // whatever the terrain.
            if (neighborHexagonLink.infrastructureType != InfrastructureTypes.none)
            {
                pmCost = ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.InfrastructureCostColumns[neighborHexagonLink.infrastructureType]);
            }
            else
            {
                if (neighborHexagonLink.separatorType != SeparatorTypes.none)
                {
                    pmCost += ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.SeparatorCostColumns[neighborHexagonLink.separatorType]);
                }

                // The destination is the hexagon at the link's neighborCoordinate; it must exist
                // on the map for this lookup.
                TerrainTypes tempTerrain = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(neighborHexagonLink.neighborCoordinate).m_terrainType;
                if (tempTerrain != TerrainTypes.none)
                {
                    pmCost += ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.TerrainCostColumns[tempTerrain]);
                }
                else
                {
                    // If there is no terrain we can go, we put a very high number so the result will be 99 in any case
                    pmCost += 99;
                }
            }

            return pmCost;
        }
        #endregion

        public float GetEnterHexagonPMCostByHex(UnitData unit, HexagonLogic hexagon)
        {
            float pmCost = 0;
            // Only neighbors of the occupied hexagon have a link from it; any other hexagon costs
            // 99.
            NeighborHexagonLink neighborHexagonLink = CurrentOccupiedHexagon.GetNeighborLinkByGridCoords(hexagon.m_gridCoordinates);

            if (neighborHexagonLink == null)
            {
                return 99;
            }

            pmCost = GetEnterHexagonPMCostWithCache(unit, neighborHexagonLink);

            return pmCost;
        }

        public float GetSupplyEnterHexagonPMCost(NeighborHexagonLink neighborHexagonLink, TerrainTypes terrain)
        {
            // Same rule as GetEnterHexagonPMCost, with costs read from the battle's GRUNUM400 row
            // and the terrain passed in by the caller.
            float pmCost = 0;

            if (neighborHexagonLink.infrastructureType != InfrastructureTypes.none)
            {
                pmCost = ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + @"GRUNUM400", (int)ParametersConstantsHelper.InfrastructureCostColumns[neighborHexagonLink.infrastructureType]);
            }
            else
            {
                if (neighborHexagonLink.separatorType != SeparatorTypes.none)
                {
                    pmCost += ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + @"GRUNUM400", (int)ParametersConstantsHelper.SeparatorCostColumns[neighborHexagonLink.separatorType]);
                }

                if (terrain != TerrainTypes.none)
                {
                    pmCost += ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + @"GRUNUM400", (int)ParametersConstantsHelper.TerrainCostColumns[terrain]);
                }
                else
                {
                    // If there is no terrain we can go, we put a very high number so the result will be 99 in any case
                    pmCost += 99;
                }
            }

            return pmCost;
        }

        /// <summary>
        /// Gets the movement point cost for a terrain category
        /// </summary>
        /// <param name="unit">Unit concerned</param>
        /// <param name="terrain">Terrain to cross</param>
        /// <returns>The cost in PM to cross the terrain</returns>
        public float GetTerrainPMCost(UnitData unit, TerrainTypes terrain)
        {
            // Cost from the unit's row at the column mapped to the terrain; a missing terrain
            // costs 99.
            if (terrain != TerrainTypes.none)
            {
                return ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.TerrainCostColumns[terrain]);
            }
            else
            {
                // If there is no terrain we can go, we put a very high number so the result will be 99 in any case
                return 99;
            }

        }

        /// <summary>
        /// Gets the movement point cost for a specific infrastructure
        /// </summary>
        /// <param name="unit">Unit concerned</param>
        /// <param name="infra">Infrastructure to use</param>
        /// <returns></returns>
        public float GetInfraPMCost(UnitData unit, InfrastructureTypes infra)
        {
            return ParametersData.GetParameterFloat(unit.ExcelId, (int)ParametersConstantsHelper.InfrastructureCostColumns[infra]);
        }

        /// <summary>
        /// Gets the base life points to compute status with
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public int GetBaseLifePoints(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 25);
        }

        /// <summary>
        /// Compute the life points victims of the lack of supply.
        /// </summary>
        /// <param name="unit"></param>
        private void ComputeLifePointsSupply(UnitData unit)
        {
            // Each call at NoSupply adds one turn. Once the count exceeds the delay, every further
            // call removes the configured loss, never below 1 life point: with a delay of 2, the
            // first two turns cost nothing and the third removes points. Any supply resets the
            // count.
            if (unit.SupplyLevel == ScenarioConstants.SupplyLevel.NoSupply)
            {
                unit.NbTurnsWithoutSupply += 1;

                int delayTurns = GetNoSupplyNbTurnBeforeLifeLost(unit);
                int currentLifeLost = GetNbNoSupplyLifeLost(unit);

                if (unit.NbTurnsWithoutSupply > delayTurns)
                {
                    unit.CurrentLifePoint -= currentLifeLost;
                    if (unit.CurrentLifePoint < 1) // Unit can't be destroyed.
                    {
                        unit.CurrentLifePoint = 1;
                    }
                }
            }
            else
            {
                unit.NbTurnsWithoutSupply = 0;
            }
        }

        /// <summary>
        /// Get the number of turns before life lost.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private int GetNoSupplyNbTurnBeforeLifeLost(UnitData unit)
        {
            //Get the first letters of unit Excel id that encodes scenario on 5 letters.
            return ParametersData.GetParameterInt(unit.ExcelId.Substring(0, 5) + "FLPNSP001", 1);
        }

        /// <summary>
        /// Get the number of life lost if a unit has no supply.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private int GetNbNoSupplyLifeLost(UnitData unit)
        {
            //Get the first letters of unit Excel id that encodes scenario on 5 letters.
            return ParametersData.GetParameterInt(unit.ExcelId.Substring(0, 5) + "FLPNSP002", 1);
        }

        /// <summary>
        /// Gets the unit weight from excel
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public int GetUnitWeightFromExcel(UnitData unit)
        {
            return m_scenarioLogic.ParametersData.GetParameterInt(unit.ExcelId, 32);
        }

        /// <summary>
        /// Gets the unit weight from the dictionary cache if subject is in it, otherwise
        /// gets and adds it.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public int GetUnitWeight(UnitData unit)
        {
            // With stacking off every unit weighs 1. Otherwise column 32 is cached per unit in
            // ScenarioLogic and shared by all stacks.
            if (!m_scenarioLogic.StackingActivated)
            {
                return 1;
            }

            if (!m_scenarioLogic.m_unitWeightDictionary.ContainsKey(unit))
            {
                m_scenarioLogic.m_unitWeightDictionary.Add(unit, GetUnitWeightFromExcel(unit));
            }

            return m_scenarioLogic.m_unitWeightDictionary[unit];
        }

        public string GetUnitCampString(UnitData unit)
        {
            string faction = ParametersData.GetParameterString(unit.ExcelId, 0);
            if (faction == null)
            {
                return "";
            }
            return faction;
        }

        public ScenarioConstants.Faction GetUnitFaction(UnitData unit)
        {
            string faction = "";
            // The faction letter from column 0 is cached per unit in ScenarioLogic; "B" is Blue,
            // "R" Red, and anything else Invalid.
            if (!m_scenarioLogic.m_unitFactionDictionary.ContainsKey(unit))
            {
                string type = ParametersData.GetParameterString(unit.ExcelId, 0);
                m_scenarioLogic.m_unitFactionDictionary.Add(unit, type);
            }

            faction = m_scenarioLogic.m_unitFactionDictionary[unit];

            if (faction.Equals("B"))
            {
                return ScenarioConstants.Faction.Blue;
            }
            else if (faction.Equals("R"))
            {
                return ScenarioConstants.Faction.Red;
            }
            else
            {
                return ScenarioConstants.Faction.Invalid;
            }
        }

        public float[] GetUnitColor(UnitData unit)
        {
            float[] unitColor = new float[] { 1, 1, 1, 1 };
            string faction = ParametersData.GetParameterString(unit.ExcelId, 0);

            // Any value other than "B" uses the Red faction color, unlike GetUnitFaction, which
            // returns Invalid for unknown letters.
            if (faction.Equals("B"))
            {
                unitColor = m_scenarioLogic.GetFactionColor(ScenarioConstants.Faction.Blue);
            }
            else
            {
                unitColor = m_scenarioLogic.GetFactionColor(ScenarioConstants.Faction.Red);
            }
            return unitColor;
        }

        public float[] GetUnitFontUnavailableColor(UnitData unit)
        {
            float[] unitFontUnavailableColor = new float[] { 1, 1, 1, 1 };
            unitFontUnavailableColor = ParametersData.GetParameterColor(unit.ExcelId, 11);

            return unitFontUnavailableColor;
        }

        public float[] GetUnitLightColor(UnitData unit)
        {
            float[] unitColor = new float[] { 1, 1, 1, 1 };
            string faction = ParametersData.GetParameterString(unit.ExcelId, 0);

            if (faction.Equals("B"))
            {
                unitColor = m_scenarioLogic.GetFactionLightColor(ScenarioConstants.Faction.Blue);
            }
            else
            {
                unitColor = m_scenarioLogic.GetFactionLightColor(ScenarioConstants.Faction.Red);
            }
            return unitColor;
        }

        public ScenarioConstants.UnitQuality GetUnitQuality(UnitData unit)
        {
            // Column 24 cast straight to the quality enum, without a range check.
            int indexColumn = ParametersData.GetParameterInt(unit.ExcelId, 24);
            ScenarioConstants.UnitQuality quality = (ScenarioConstants.UnitQuality)indexColumn;
            return quality;
        }

        public string GetUnitQualityLocalstringId(UnitData unit)
        {
            ScenarioConstants.UnitQuality qualityType = GetUnitQuality(unit);
            string locId = "";

            // Values outside the five listed qualities leave the id empty.
            switch (qualityType)
            {
                case ScenarioConstants.UnitQuality.elite:
                    locId = "WB000TRAUMT022";
                    break;
                case ScenarioConstants.UnitQuality.high:
                    locId = "WB000TRAUMT023";
                    break;
                case ScenarioConstants.UnitQuality.low:
                    locId = "WB000TRAUMT025";
                    break;
                case ScenarioConstants.UnitQuality.medium:
                    locId = "WB000TRAUMT024";
                    break;
                case ScenarioConstants.UnitQuality.none:
                    locId = "WB000TRAUMT021";
                    break;
            }

            return locId;
        }

        public ScenarioConstants.UnitType GetUnitType(UnitData unit)
        {
            int indexColumn = ParametersData.GetParameterInt(unit.ExcelId, 4);
            ScenarioConstants.UnitType unitType = (ScenarioConstants.UnitType)indexColumn;
            return unitType;
        }

        public int GetShootType()
        {
            // No top unit gives 0; otherwise column 53 of the top unit's first equipment row.
            UnitData unit = GetStackTopUnitId();
            if (unit == null)
            {
                return 0;
            }
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            int indexColumn = ParametersData.GetParameterInt(equipmentExcelId, 53);
            return indexColumn;
        }

        public int GetDeathType()
        {
            // The unit captured for the animations is used so the value matches it; the current
            // top unit is stored only when none was.
            if (StoredUnit == null)
            {
                StoreTopUnitForAnimations();
            }
            UnitData unit = StoredUnit;
            string equipmentExcelId = GetMainEquipmentExcelId(unit, 1);
            int indexColumn = ParametersData.GetParameterInt(equipmentExcelId, 54);
            return indexColumn;
        }

        public int GetUnitTurnAvailability(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 22);
        }

        public float GetUnitAvailabilityChance(UnitData unit)
        {
            return ParametersData.GetParameterFloat(unit.ExcelId, 23);
        }

        public void ComputeTurnAvailability(UnitData unit, WBRandom rand, int currentTurn, bool isFirstTurn)
        {
            int exhaustedTurns = GetUnitTurnAvailability(unit);
            float chance = GetUnitAvailabilityChance(unit);

            // A unit used within the last exhaustedTurns turns stays unavailable: last used on
            // turn 4 with 1 exhausted turn, it is unavailable on turn 5 and may come back on turn
            // 6.
            if (m_scenarioLogic.ScenarioDatas.CurrentTurn - unit.LastUsedTurn <= exhaustedTurns)
            {
                unit.IsAvailable = false;
            }
            else
            {
                if (!isFirstTurn)
                {
                    // Availability draw
                    if (chance < 1)
                    {
                        float rapport = (float)rand.NextSingle(true);
                        if (rapport > chance)
                        {
                            unit.IsAvailable = false;
                            return;
                        }
                    }
                }

                // The currentTurn argument is compared with the unit's first available turn, while
                // the exhaustion test above uses ScenarioDatas.CurrentTurn.
                if (currentTurn < unit.AvailableTurn)
                {
                    unit.IsAvailable = false;
                }
                else
                {
                    unit.IsAvailable = true;

                    // We're reset unitData at the beginning of turn
                    unit.m_unitImpulsionData.Activated = false;
                    unit.m_unitImpulsionData.HasAlreadyAttack = false;
                }
            }
        }

        /// <summary>
        /// Does this unit use supply?
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public bool DoesUnitUseSupply(UnitData unit)
        {
            // Column 36 equal to 99 marks a unit that does not use supply.
            if (ParametersData.GetParameterInt(unit.ExcelId, 36) == 99)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is done at the beginning of each turn.
        /// Computes the supply level of each unit of this stack, and invokes
        /// computation of life points based on this
        /// </summary>
        public void ComputeSupplyLevelStartTurn(UnitData unit)
        {
            if (!DoesUnitUseSupply(unit))
            {
                // Units outside the supply system are always at Ok, and still go through
                // ComputeLifePointsSupply, which then resets their count of turns without supply.
                unit.SupplyLevel = ScenarioConstants.SupplyLevel.Ok;
            }
            else
            {
                Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> supplyHexes = null;

                ScenarioConstants.Faction unitFaction = GetUnitFaction(unit);

                // Any faction other than Blue reads the Red supply map.
                if (unitFaction == ScenarioConstants.Faction.Blue)
                {
                    supplyHexes = this.ScenarioLogic.BlueSupplyHexes;
                }
                else
                {
                    supplyHexes = this.ScenarioLogic.RedSupplyHexes;
                }

                //Compute supply level on the given unit's hex

                HexagonLogic myHex = this.ScenarioLogic.LogicMap.GetHexagonByGridCoord(unit.Coordinates);

                // The unit's own coordinates give the hexagon, which must be a key of the
                // faction's map; a missing entry means no supply.
                if (supplyHexes.ContainsKey(myHex))
                {
                    unit.SupplyLevel = supplyHexes[myHex];
                }
                else
                {
                    unit.SupplyLevel = ScenarioConstants.SupplyLevel.NoSupply;
                }
            }

            ComputeLifePointsSupply(unit);
        }

        public int GetSupplyIntDisplayedValue(UnitData unit)
        {
            int returnValue = 0;

            // Displayed scale from 4 for Ok down to 0 for no supply; any other level gives 0.
            switch (unit.SupplyLevel)
            {
                case ScenarioConstants.SupplyLevel.Ok:
                    returnValue = 4;
                    break;
                case ScenarioConstants.SupplyLevel.Medium:
                    returnValue = 3;
                    break;
                case ScenarioConstants.SupplyLevel.Low:
                    returnValue = 2;
                    break;
                case ScenarioConstants.SupplyLevel.VeryLow:
                    returnValue = 1;
                    break;
                case ScenarioConstants.SupplyLevel.NoSupply:
                    returnValue = 0;
                    break;
            }

            return returnValue;
        }

        private ScenarioConstants.SupplyLevel GetSupplyLevelByDistance(float distance)
        {
            ScenarioConstants.SupplyLevel level;

            // A negative distance means no source was reached. Otherwise the distance is compared
            // with column 2 of four battle rows in order, and the first bound it stays under
            // decides: with bounds 3, 6, 9 and 12, a distance of 7 gives Low.
            if (distance < 0)
                level = ScenarioConstants.SupplyLevel.NoSupply;
            else if (distance < m_scenarioLogic.ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + "SUPDSH003", 2))
                level = ScenarioConstants.SupplyLevel.Ok;
            else if (distance < m_scenarioLogic.ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + "SUPDSH004", 2))
                level = ScenarioConstants.SupplyLevel.Medium;
            else if (distance < m_scenarioLogic.ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + "SUPDSH005", 2))
                level = ScenarioConstants.SupplyLevel.Low;
            else if (distance < m_scenarioLogic.ParametersData.GetParameterFloat(m_scenarioLogic.BattleName + "SUPDSH006", 2))
                level = ScenarioConstants.SupplyLevel.VeryLow;
            else
                level = ScenarioConstants.SupplyLevel.NoSupply;

            return level;
        }


        public string GetStackSupplyLevel()
        {
            string val = "";
            // One line per unit with its id and supply level, in stack order.
            foreach (UnitData unitData in m_units)
            {
                val += unitData.ExcelId + " " + unitData.SupplyLevel.ToString() + "\n";
            }

            return val;
        }

        public bool CanUnitBeExhaustible(UnitData unit)
        {
            // Column 5 equal to 99, the Commander kind value, makes the unit immune to exhaustion.
            if (ParametersData.GetParameterInt(unit.ExcelId, 5) == 99)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compute a data that encode the energy of a unit.
        /// </summary>
        /// <param name="unit">Unit to check exhaustion.</param>
        /// <returns></returns>
        public bool IsUnitExhausted(UnitData unit)
        {
            if (!CanUnitBeExhaustible(unit))
            {
                return false;
            }

            float unitEnergyThreshold = GetUnitEnergyThreshold(unit);

            // Energy is 1 minus fatigue: fatigue 0.7 gives energy 0.3, which is exhausted when the
            // quality threshold is above it, say 0.4.
            float unitEnergy = 1 - unit.Fatigue;

            if (unitEnergy < unitEnergyThreshold)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compute movement fatigue.
        /// </summary>
        /// <param name="unit">Moved unit.</param>
        public void ComputeNightMovementFatigue(UnitData unit)
        {
            // Adds the battle's night movement increase, then caps fatigue at 1.
            float nightMovementFatigueGrow = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF006", 1);

            unit.Fatigue += nightMovementFatigueGrow;
            if (unit.Fatigue > 1)
            {
                unit.Fatigue = 1;
            }
        }

        public string GetEnergyString(UnitData unit)
        {
            string enrValue = "";
            // Energy as a percentage. Fatigue from 0 up to 0.1 prints at least one digit, so
            // fatigue 0.05 gives "95%"; below 1 it prints at least two digits, so fatigue 0.95
            // gives "05%".
            float force = (1 - unit.Fatigue) * 100;
            if (unit.Fatigue >= 0 && unit.Fatigue < .1)
            {
                enrValue = String.Format("{0:0}", force);
            }
            else if (unit.Fatigue < 1)
            {
                enrValue = String.Format("{0:00}", force);
            }
            else
            {
                enrValue = "100";
            }
            return enrValue + "%";
        }

        /// <summary>
        /// Return unit energy value
        /// </summary>
        /// <param name="unit">The unit for which we want get energy value</param>
        /// <returns>Returns the unit energy</returns>
        public float GetUnitEnergy(UnitData unit)
        {
            return 1 - unit.Fatigue;
        }

        /// <summary>
        /// Compute after fighting fatigue.
        /// </summary>
        public void ComputeAfterFightingFatigue(UnitData unit, bool isNightTurn = false)
        {
            // Adds a fixed increase, then one per life point lost this impulsion, one for a
            // retreat and one for a night engagement. Fatigue is capped at 1 only after all
            // additions, so 0.1 plus 0.05 per point with 2 points lost adds 0.2 in total.
            float afterFightingFatigueIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF001", 1);
            unit.Fatigue += afterFightingFatigueIncreaseValue;

            // If Unit has lost some hp
            if (unit.m_unitImpulsionData.LifePointsLost > 0)
            {
                float afterfigtingLifeLossFatigueIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF002", 1);
                unit.Fatigue += afterfigtingLifeLossFatigueIncreaseValue * unit.m_unitImpulsionData.LifePointsLost;
            }

            // If Unit has retreated
            if (unit.m_unitImpulsionData.HasRetreat)
            {
                float afterfigtingRetreatMoveFatigueIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF003", 1);
                unit.Fatigue += afterfigtingRetreatMoveFatigueIncreaseValue;
            }

            // If Unit is engaged during the night
            if (isNightTurn)
            {
                float afterfightingNightMoveFatigueIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF007", 1);
                unit.Fatigue += afterfightingNightMoveFatigueIncreaseValue;
            }

            if (unit.Fatigue > 1)
            {
                unit.Fatigue = 1;
            }
        }

        /// <summary>
        /// Compute after bombing fatigue.
        /// </summary>
        public void ComputeAfterBombingFatigue(UnitData unit)
        {
            float afterBombingFatigueIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF004", 1);
            unit.Fatigue += afterBombingFatigueIncreaseValue;


            if (unit.m_unitImpulsionData.LifePointsLost > 0)
            {
                float afterfigtingLifeLossFatigueIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIIF002", 1);
                unit.Fatigue += afterfigtingLifeLossFatigueIncreaseValue * unit.m_unitImpulsionData.LifePointsLost;
            }

            if (unit.Fatigue > 1)
            {
                unit.Fatigue = 1;
            }
            // Status is refreshed because the new fatigue can move the unit one status lower; an
            // eliminated unit is handed to ScenarioLogic.KillLogicUnitInStack with this stack.
            ComputeUnitStatus(unit);

            if (unit.Status == ScenarioConstants.UnitStatus.Eliminated)
            {
                m_scenarioLogic.KillLogicUnitInStack(unit, this);
            }
        }

        public void ComputeEndTurnFatigueConditional(UnitData unit)
        {
            // Recovery applies only after the first displayed turn, during impulsions 1 or 2, and
            // only to units of the active faction.
            if (m_scenarioLogic.GetCurrentTurnDisplayed() != 1)
            {
                if (m_scenarioLogic.ScenarioDatas.CurrentImpulsion == 1 || m_scenarioLogic.ScenarioDatas.CurrentImpulsion == 2)
                {
                    if (unit.GetUnitFaction(ParametersData) == m_scenarioLogic.ScenarioDatas.ActiveFaction)
                    {
                        ComputeEndTurnFatigue(unit);
                    }
                }
            }
        }

        /// <summary>
        /// Compute end turn fatigue
        /// </summary>
        /// <param name="unit">Unit to compute the fatigue for</param>
        private void ComputeEndTurnFatigue(UnitData unit)
        {
            // Available units also recover the extra amount; every unit recovers the base amount,
            // and fatigue stops at 0.
            if (unit.IsAvailable)
            {
                float afterfightingEndTurnFreshIncreaseValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIDC002", 1);
                unit.Fatigue -= afterfightingEndTurnFreshIncreaseValue;
            }
            // The finish turn is done for enemy to, so the state switch without end turn computing
            float afterfightingEndTurnFatigueValue = ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "FLPIDC001", 1);
            unit.Fatigue -= afterfightingEndTurnFatigueValue;

            if (unit.Fatigue < 0)
            {
                unit.Fatigue = 0;
            }
        }

        /// <summary>
        /// Gets the energy threshold of the given unit. Based on its quality.
        /// </summary>
        /// <param name="unit">The unit to get the energy threshold for</param>
        /// <returns>The energy threshold of the unit. Depends on its quality</returns>
        public float GetUnitEnergyThreshold(UnitData unit)
        {
            int offset;

            // Quality picks the column of the battle's threshold row: elite 1, high 2, medium 3,
            // low 4. The none quality and any other value throw.
            switch (GetUnitQuality(unit))
            {
                case ScenarioConstants.UnitQuality.elite:
                    offset = 0;
                    break;
                case ScenarioConstants.UnitQuality.high:
                    offset = 1;
                    break;
                case ScenarioConstants.UnitQuality.medium:
                    offset = 2;
                    break;
                case ScenarioConstants.UnitQuality.low:
                    offset = 3;
                    break;
                default:
                    throw new Exception("Invalid unit quality (" + unit.ExcelId + ")");
            }

            return ParametersData.GetParameterFloat(unit.ExcelId.Substring(0, 5) + "CMOCME001", 1 + offset);
        }

        /// <summary>
        /// Computes the unit status
        /// You need to pass it when the unit gets hit for example
        /// </summary>
        /// <param name="unit"></param>
        public void ComputeUnitStatus(UnitData unit)
        {
            float baseLifePoints = GetBaseLifePoints(unit);

            // lifePourc is the remaining share of life, current over base: base 8 with 5 left
            // gives 0.625, which is Ok. The comparisons are strict, so exactly 75% is Ok, not
            // Full, and 0 left is Eliminated.
            float lifePerc = (baseLifePoints - unit.CurrentLifePoint) / baseLifePoints;

            float lifePourc = 1 - lifePerc;

            float fullValue = 0.75f;
            float okValue = 0.5f;
            float reducedValue = 0.25f;
            float desorgValue = 0.0f;
            if (lifePourc > fullValue)
            {
                unit.Status = ScenarioConstants.UnitStatus.Full;
            }
            else if (lifePourc > okValue)
            {
                unit.Status = ScenarioConstants.UnitStatus.Ok;
            }
            else if (lifePourc > reducedValue)
            {
                unit.Status = ScenarioConstants.UnitStatus.Reduced;
            }
            else if (lifePourc > desorgValue)
            {
                unit.Status = ScenarioConstants.UnitStatus.Desorganised;
            }
            else
            {
                unit.Status = ScenarioConstants.UnitStatus.Eliminated;
            }

            // Exhaustion moves a living status one step to the next enum value; Eliminated and
            // Invalid never move.
            if (IsUnitExhausted(unit))
            {
                if (unit.Status != ScenarioConstants.UnitStatus.Eliminated && unit.Status != ScenarioConstants.UnitStatus.Invalid)
                {
                    unit.Status = unit.Status + 1;
                }
            }
        }

        /// <summary>
        /// Converts the unit status enum to int 
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public int GetIntUnitStatus(UnitData unit)
        {
            int status = 0;
            // Display order 1 for Full to 4 for Desorganised; Invalid and Eliminated give -1, and
            // any other value 0.
            switch (unit.Status)
            {
                case ScenarioConstants.UnitStatus.Full:
                    status = 1;
                    break;
                case ScenarioConstants.UnitStatus.Ok:
                    status = 2;
                    break;
                case ScenarioConstants.UnitStatus.Reduced:
                    status = 3;
                    break;
                case ScenarioConstants.UnitStatus.Desorganised:
                    status = 4;
                    break;
                case ScenarioConstants.UnitStatus.Invalid:
                case ScenarioConstants.UnitStatus.Eliminated:
                    status = -1;
                    break;
            }
            return status;
        }

        public ScenarioConstants.UnitStatus GetStackStatus()
        {
            // Averages the enum values of the units' stored statuses and rounds with WBMath.Round;
            // two units at values 1 and 2 give 1.5 before rounding. The statuses are read as
            // stored, not recomputed.
            float avgStatusFloat = 0;
            foreach (UnitData unit in Units)
            {
                avgStatusFloat += (int)unit.Status;
            }

            avgStatusFloat /= Units.Count;
            int statusInt = WBMath.Round(avgStatusFloat);

            return (ScenarioConstants.UnitStatus)statusInt;
        }

        public float GetAttackAndDefenseStatusModifier(UnitData unit, ScenarioConstants.UnitStatus status)
        {
            float multiplyValue = 1;
            string operationId = m_scenarioLogic.BattleName + "CMOCMT";
            // Status picks the row, Full 001 to Desorganised 004, and any other status uses row
            // 002. The unit type then picks column 2 to 5, and other types keep the factor at 1.
            switch (status)
            {
                case ScenarioConstants.UnitStatus.Full:
                    operationId += "001";
                    break;
                case ScenarioConstants.UnitStatus.Ok:
                    operationId += "002";
                    break;
                case ScenarioConstants.UnitStatus.Reduced:
                    operationId += "003";
                    break;
                case ScenarioConstants.UnitStatus.Desorganised:
                    operationId += "004";
                    break;
                default:
                    operationId += "002";
                    break;
            }

            switch (GetUnitType(unit))
            {
                case ScenarioConstants.UnitType.Type1:
                    multiplyValue = ParametersData.GetParameterFloat(operationId, 2);
                    break;
                case ScenarioConstants.UnitType.Type2:
                    multiplyValue = ParametersData.GetParameterFloat(operationId, 3);
                    break;
                case ScenarioConstants.UnitType.Type3:
                    multiplyValue = ParametersData.GetParameterFloat(operationId, 4);
                    break;
                case ScenarioConstants.UnitType.Type4:
                    multiplyValue = ParametersData.GetParameterFloat(operationId, 5);
                    break;
            }
            return multiplyValue;
        }

        public int GetEquipmentYearOfCommissioning(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);
            int year = ParametersData.GetParameterInt(equipmentExcelId, 7);
            // 0 in the table means unknown and is returned as -1.
            if (year == 0)
            {
                return -1;
            }
            return year;
        }

        public List<float> GetEquipmentAllDataFirstPart(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);
            List<float> allInfo = new List<float>();
            int debut = 0;
            int end = 0;
            // Metric columns 8 to 22 or US columns 23 to 37, fifteen values each in the same
            // order, read with GetParameterFloatUnsafe.
            if (!isUSMeasures)
            {
                debut = 8;
                end = 22;
            }
            else
            {
                debut = 23;
                end = 37;
            }
            for (int i = debut; i <= end; i++)
            {
                allInfo.Add(ParametersData.GetParameterFloatUnsafe(equipmentExcelId, i));
            }
            return allInfo;
        }

        public List<string> GetEquipmentAllDataSecondPart(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);
            List<string> allInfo = new List<string>();
            // Text columns 38 to 66 of the equipment row, 29 values.
            for (int i = 38; i <= 66; i++)
            {
                allInfo.Add(ParametersData.GetParameterString(equipmentExcelId, i));
            }
            return allInfo;
        }

        public float GetEquipmentWeight(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            float weight;
            // The US column is the metric one plus 15. A 0 in the table is returned as -1, meaning
            // no value; the other dimension getters below follow the same rule.
            if (!isUSMeasures)
            {
                weight = ParametersData.GetParameterFloat(equipmentExcelId, 8);
            }
            else
            {
                weight = ParametersData.GetParameterFloat(equipmentExcelId, 23);
            }

            if (weight == 0)
            {
                return -1;
            }
            return weight;
        }

        public float GetEquipmentLength(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            float length;
            if (!isUSMeasures)
            {
                length = ParametersData.GetParameterFloat(equipmentExcelId, 9);
            }
            else
            {
                length = ParametersData.GetParameterFloat(equipmentExcelId, 24);
            }

            if (length == 0)
            {
                return -1;
            }
            return length;
        }

        public float GetEquipmentWidth(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            float width;
            if (!isUSMeasures)
            {
                width = ParametersData.GetParameterFloat(equipmentExcelId, 10);
            }
            else
            {
                width = ParametersData.GetParameterFloat(equipmentExcelId, 25);
            }

            if (width == 0)
            {
                return -1;
            }
            return width;
        }

        public float GetEquipmentHeight(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            float height;
            if (!isUSMeasures)
            {
                height = ParametersData.GetParameterFloat(equipmentExcelId, 11);
            }
            else
            {
                height = ParametersData.GetParameterFloat(equipmentExcelId, 26);
            }

            if (height == 0)
            {
                return -1;
            }
            return height;
        }

        public int GetEquipmentMaxSpeed(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            int maxSpeed;
            // US values are read as floats and cut toward zero by the int cast, as in the range,
            // ceiling and climb getters below.
            if (!isUSMeasures)
            {
                maxSpeed = ParametersData.GetParameterInt(equipmentExcelId, 12);
            }
            else
            {
                maxSpeed = (int)ParametersData.GetParameterFloat(equipmentExcelId, 27);
            }

            if (maxSpeed == 0)
            {
                return -1;
            }
            return maxSpeed;
        }

        public int GetEquipmentOperationalRange(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            int operationalRange;
            if (!isUSMeasures)
            {
                operationalRange = ParametersData.GetParameterInt(equipmentExcelId, 13);
            }
            else
            {
                operationalRange = (int)ParametersData.GetParameterFloat(equipmentExcelId, 28);
            }

            if (operationalRange == 0)
            {
                return -1;
            }
            return operationalRange;
        }

        public int GetEquipmentMaxRange(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            int maxRange;
            if (!isUSMeasures)
            {
                maxRange = ParametersData.GetParameterInt(equipmentExcelId, 14);
            }
            else
            {
                maxRange = (int)ParametersData.GetParameterFloat(equipmentExcelId, 29);
            }

            if (maxRange == 0)
            {
                return -1;
            }
            return maxRange;
        }

        public int GetEquipmentServiceCeiling(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            int serviceCeiling;
            if (!isUSMeasures)
            {
                serviceCeiling = ParametersData.GetParameterInt(equipmentExcelId, 15);
            }
            else
            {
                serviceCeiling = (int)ParametersData.GetParameterFloat(equipmentExcelId, 30);
            }

            if (serviceCeiling == 0)
            {
                return -1;
            }
            return serviceCeiling;
        }

        public int GetEquipmentRateOfClimb(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            int rateOfClimb;
            if (!isUSMeasures)
            {
                rateOfClimb = ParametersData.GetParameterInt(equipmentExcelId, 16);
            }
            else
            {
                rateOfClimb = (int)ParametersData.GetParameterFloat(equipmentExcelId, 31);
            }

            if (rateOfClimb == 0)
            {
                return -1;
            }
            return rateOfClimb;
        }

        public float GetEquipmentWingspan(UnitData unit, int mainEquipmentNumber, bool isUSMeasures = false)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            float wingspan;
            if (!isUSMeasures)
            {
                wingspan = ParametersData.GetParameterFloat(equipmentExcelId, 17);
            }
            else
            {
                wingspan = ParametersData.GetParameterFloat(equipmentExcelId, 32);
            }

            if (wingspan == 0)
            {
                return -1;
            }
            return wingspan;
        }

        public int GetEquipmentCrew(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            // A crew of 0 is returned as -1, like the passengers count below.
            int crew = ParametersData.GetParameterInt(equipmentExcelId, 38);

            if (crew == 0)
            {
                return -1;
            }
            return crew;
        }

        public string GetEquipmentArmor(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            string armor = ParametersData.GetParameterString(equipmentExcelId, 39);

            // "0" in the table is returned as null, as with the other text getters below.
            if (armor.Equals("0"))
            {
                return null;
            }

            return armor;
        }

        public string GetEquipmentMainArmement(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            string mainArmement = ParametersData.GetParameterString(equipmentExcelId, 40);

            if (mainArmement.Equals("0"))
            {
                return null;
            }

            return mainArmement;
        }

        public string GetEquipmentSecondaryArmement(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            string secondaryArmement = ParametersData.GetParameterString(equipmentExcelId, 41);

            if (secondaryArmement.Equals("0"))
            {
                return null;
            }

            return secondaryArmement;
        }

        public string GetEquipmentEngine(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            string engine = ParametersData.GetParameterString(equipmentExcelId, 42);

            if (engine.Equals("0"))
            {
                return null;
            }

            return engine;
        }

        public int GetEquipmentPassengers(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            int passengers = ParametersData.GetParameterInt(equipmentExcelId, 43);

            if (passengers == 0)
            {
                return -1;
            }
            return passengers;
        }

        public string GetEquipmentRateOfFire(UnitData unit, int mainEquipmentNumber)
        {
            string equipmentExcelId = GetMainEquipmentExcelId(unit, mainEquipmentNumber);

            string rateOfFire = ParametersData.GetParameterString(equipmentExcelId, 44);

            if (rateOfFire.Equals("0"))
            {
                return null;
            }

            return rateOfFire;
        }

        public int GetUnitZoCSize(UnitData unit)
        {
            return m_scenarioLogic.ParametersData.GetParameterInt(unit.ExcelId, 41);
        }

        public ZocType GetUnitZoCType(UnitData unit)
        {
            return (ZocType)m_scenarioLogic.ParametersData.GetParameterInt(unit.ExcelId, 40);
        }

        public string GetUnitGroup(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 1);
        }

        public string GetUnitSubGroupA(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 2);
        }

        public string GetUnitSubGroupB(UnitData unit)
        {
            return ParametersData.GetParameterString(unit.ExcelId, 3);
        }

        /// <summary>
        /// Compute a unit with a given life point number and return it course.
        /// Notice : because the Unit is considered as a value type (not copied in memory) we can pass it a his structure.
        /// </summary>
        /// <param name="unit">Unit of which we want to compute course.</param>
        /// <param name="fakeLifePoints">Number of life points to simulate life.</param>
        /// <returns></returns>
        public ScenarioConstants.UnitStatus ComputeFakeUnitStatusReplenishment(UnitData unit, int fakeLifePoints)
        {
            // Same thresholds as ComputeUnitStatus, applied to fakeLifePoints without touching the
            // unit's status. Base 8 with 7 simulated points gives 0.875, Full, or Ok if the unit
            // is currently exhausted.
            float baseLifePoints = ParametersData.GetParameterInt(unit.ExcelId, 25);

            float lifePerc = (baseLifePoints - fakeLifePoints) / baseLifePoints;
            float lifePourc = 1 - lifePerc;
            ScenarioConstants.UnitStatus computedCourse = ScenarioConstants.UnitStatus.Invalid;

            // Minimum life points to be considered full is 75%.
            float fullValue = 0.75f;

            // 50% to 75 % of life point is ok, else...
            float okValue = 0.5f;

            // 25% to 50 % of life point is reduced, else...
            float reducedValue = 0.25f;

            // 0% to 24 % of life point is desorganisated, else the unit is destroyed!
            float desorgValue = 0.0f;

            if (lifePourc > fullValue)
            {
                computedCourse = ScenarioConstants.UnitStatus.Full;
            }
            else if (lifePourc > okValue)
            {
                computedCourse = ScenarioConstants.UnitStatus.Ok;
            }
            else if (lifePourc > reducedValue)
            {
                computedCourse = ScenarioConstants.UnitStatus.Reduced;
            }
            else if (lifePourc > desorgValue)
            {
                computedCourse = ScenarioConstants.UnitStatus.Desorganised;
            }
            else
            {
                computedCourse = ScenarioConstants.UnitStatus.Eliminated;
            }


            //fatigue add
            if (IsUnitExhausted(unit))
            {
                if (computedCourse != ScenarioConstants.UnitStatus.Eliminated && computedCourse != ScenarioConstants.UnitStatus.Invalid)
                {
                    computedCourse = computedCourse + 1;
                }
            }

            return computedCourse;
        }


        /// <summary>
        /// Determines if the unit can attack at range
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public int GetUnitAttackRange(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 48);
        }

        /// <summary>
        /// Determines if the unit is a support or not according to the excel file
        /// </summary>
        /// <param name="unit">The unit considered</param>
        /// <returns>Returns true if the unit is a support, returns false in any other case</returns>
        public bool IsUnitSupport(UnitData unit)
        {
            // Support kinds run from Artillery included to EndSupport excluded, so kinds 10 to 19;
            // the Commander value 99 is outside that range.
            return ParametersData.GetParameterInt(unit.ExcelId, 5) >= ((int)FieldOrSupportUnitType.Artillery) && ParametersData.GetParameterInt(unit.ExcelId, 5) < ((int)FieldOrSupportUnitType.EndSupport);
        }



        /// <summary>
        /// Determines if the unit can curve attack the hexagons or not according to the excel file
        /// </summary>
        /// <param name="unit">The unit considered</param>
        /// <returns>Returns true if the unit can curve attack, returns false in any other case</returns>
        public bool CanUnitCurveAttack(HexagonLogic targetHexagon, UnitData unit)
        {
            // Column 57 set to 1 allows the shot without sight. Otherwise the unit's own sight
            // from the occupied hexagon must give at least PartlyIdentified, compared as enum
            // values.
            return ParametersData.GetParameterInt(unit.ExcelId, 57) == 1 || !(ComputeVisibilityLevel(CurrentOccupiedHexagon.m_gridCoordinates, targetHexagon.m_gridCoordinates, unit) < StackVisibility.PartlyIdentified);
        }

        /// <summary>
        /// Deselect all the units that are unavailable during a bombing impulsion or during a political impulsion
        /// </summary>
        public void DeselectUnvailableUnitsForBombing()
        {
            // Starts from every unit, then drops non-support units, unavailable ones, and, once no
            // activation points remain, units not already activated. Removals go through a second
            // list because a List cannot change during foreach.
            SelectAllUnits();
            List<UnitData> ListOfunitsToDelete = new List<UnitData>();
            foreach (UnitData u in SelectedUnits)
            {
                UnitData unit = u;
                if (!IsUnitSupport(unit) || !unit.IsAvailable || (m_scenarioLogic.ActivationPoints <= 0 && !unit.m_unitImpulsionData.Activated)) ListOfunitsToDelete.Add(unit);
            }
            foreach (UnitData u in ListOfunitsToDelete)
            {
                UnitData unit = u;
                SelectedUnits.Remove(unit);
            }
        }

        /// <summary>
        /// Determines if all the selected units are support units
        /// </summary>
        /// <returns>True or false depending the situation</returns>
        public bool OnlySupportsAreSelected()
        {
            // An empty selection returns true.
            foreach (UnitData unit in SelectedUnits)
            {
                if (!IsUnitSupport(unit)) return false;
            }
            return true;
        }

        ///<summary>
        ///Determine if the unit is a field one.
        ///</summary>
        ///<param name="unit">Unit considered.</param>
        public bool IsUnitField(UnitData unit)
        {
            // Any kind below Artillery counts as a field unit, not only the Field value.
            return ParametersData.GetParameterInt(unit.ExcelId, 5) < (int)FieldOrSupportUnitType.Artillery;
        }

        ///<summary>
        ///Determine if the unit is an Artillery Support Unit.
        ///</summary>
        ///<param name="unit">Unit considered.</param>
        public bool IsUnitArtillery(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 5) == (int)FieldOrSupportUnitType.Artillery;
        }

        /// <summary>
        /// Determines if all the units of the stack are artillery units
        /// </summary>
        /// <returns>False if the stack is empty</returns>
        public bool IsStackArtillery()
        {
            bool isArtillery = true;
            if (Units.Count > 0)
            {
                foreach (UnitData unit in Units)
                {
                    if (!IsUnitArtillery(unit))
                    {
                        isArtillery = false;
                    }
                }
            }
            else
            {
                isArtillery = false;
            }
            return isArtillery;
        }

        ///<summary>
        ///Determine if the unit is an Naval Support Unit.
        ///</summary>
        ///<param name="unit">Unit considered.</param>
        public bool IsUnitNaval(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 5) == (int)FieldOrSupportUnitType.Boat;
        }

        /// <summary>
        /// Determines if all the units of the stack are naval units
        /// </summary>
        /// <returns>False if the stack is empty</returns>
        public bool IsStackNaval()
        {
            bool isNaval = true;
            if (Units.Count > 0)
            {
                foreach (UnitData unit in Units)
                {
                    if (!IsUnitNaval(unit))
                    {
                        isNaval = false;
                    }
                }
            }
            else
            {
                isNaval = false;
            }
            return isNaval;
        }

        /// <summary>
        /// Determine if the unit is a commander unit
        /// </summary>
        /// <param name="unit">The concerned unit</param>
        /// <returns>Returns true is the unit is a commander unit, false in any other case</returns>
        public bool IsUnitCommander(UnitData unit)
        {
            return ParametersData.GetParameterInt(unit.ExcelId, 5) == (int)FieldOrSupportUnitType.Commander;
        }

        /// <summary>
        /// Determines if the stack contains only commander units
        /// </summary>
        /// <returns>False if the stack is empty</returns>
        public bool IsOnlyCommanders()
        {
            if (Units.Count > 0)
            {
                bool onlyCommanders = true;
                bool isCommander;
                foreach (UnitData unit in Units)
                {
                    isCommander = ParametersData.GetParameterInt(unit.ExcelId, 5) == (int)FieldOrSupportUnitType.Commander;
                    if (!isCommander)
                    {
                        onlyCommanders = false;
                        break;
                    }
                }
                return onlyCommanders;
            }
            return false;
        }



        /// <summary>
        /// Gets the modifier that the commander grants for field units
        /// OR
        /// Gets the modifier that the artillery grants to hexes
        /// This is only to this 1 unit. This method does NOT sum up the modifiers of the stack.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public CombatModifier GetUnitCommanderOrBonusModifier(UnitData unit)
        {
            return ParametersData.GetParameterCombatModifier(unit.ExcelId, 20);
        }

        public float GetUnitSeparatorDefBonus(UnitData unit, SeparatorTypes separator)
        {
            float toReturn = 1;

            return toReturn;
        }

        /// <summary>
        /// Determines whether this unit can pursuit or not.
        /// </summary>
        /// <param name="unit">The given unit</param>
        /// <returns>Returns whether it can or not pursuit in defiance of excel file</returns>
        public bool CanUnitPursuit(UnitData unit)
        {
            // Column 30 equal to 1 allows pursuit; any other value forbids it.
            return ParametersData.GetParameterInt(unit.ExcelId, 30) == 1;
        }

        /// <summary>
        /// Determines the ambush attack of the unit
        /// </summary>
        /// <param name="unit">Unit considered to determine the atk</param>
        /// <returns>The ambush attack</returns>
        public int GetUnitAmbushAttack(UnitData unit)
        {
            // Raw column 51 without any factor, unlike the float overload, which applies the
            // status, supply and weather factors.
            int ambushAttackValue = ParametersData.GetParameterInt(unit.ExcelId, 51);

            return ambushAttackValue;
        }

        /// <summary>
        /// All the units of the stack
        /// </summary>
        public List<UnitData> Units
        {
            get
            {
                return m_units;
            }
            set
            {
                m_units = value;
            }
        }

        /// <summary>
        /// The selected units of the stack
        /// </summary>
        public List<UnitData> SelectedUnits
        {
            get
            {
                return m_selectedUnits;
            }
            set
            {
                m_selectedUnits = value;
            }
        }

        /// <summary>
        /// The units of the stack that are not selected
        /// </summary>
        public List<UnitData> NotSelectedUnits
        {
            get
            {
                // A new list built on each read, in stack order; changing it does not change the
                // selection.
                List<UnitData> notSelectedUnits = new List<UnitData>();
                foreach (UnitData unit in m_units)
                {
                    if (!m_selectedUnits.Contains(unit))
                    {
                        notSelectedUnits.Add(unit);
                    }
                }
                return notSelectedUnits;
            }
        }

        /// <summary>
        /// The hexagons in the zone of control of the stack
        /// </summary>
        public List<HexagonLogic> ZocList { get; private set; }

        public HexagonLogic CurrentOccupiedHexagon
        {
            get
            {
                return m_currentOccupiedHexagon;
            }
            set
            {
                m_currentOccupiedHexagon = value;
            }
        }

        public WBParametersData ParametersData
        {
            get
            {
                // Null only when no ScenarioLogic was given to the constructor.
                if (m_scenarioLogic != null)
                {
                    return m_scenarioLogic.ParametersData;
                }
                return null;
            }
        }

        public ScenarioLogic ScenarioLogic
        {
            get
            {
                return m_scenarioLogic;
            }
        }

        public bool selectedUnitsHasChange
        {
            get
            {
                return m_selectedUnitsHasChange;
            }
            set
            {
                m_selectedUnitsHasChange = value;
            }
        }

        public StackLogic(ScenarioLogic scenarioLogic, HexagonLogic hexagonLogic)
        {
            // Creates every working list and cache so the searches can clear them without null
            // checks; the faction starts Invalid and is read from the first unit on demand.
            m_scenarioLogic = scenarioLogic;
            m_currentOccupiedHexagon = hexagonLogic;
            m_units = new List<UnitData>();
            m_selectedUnits = new List<UnitData>();
            m_availablesHexagons = new List<HexagonLogic>();
            m_visibleZocHexagons = new List<HexagonLogic>();
            m_stratAvailablesHexagons = new List<HexagonLogic>();
            m_linkCostForCurrentPathfind = new Dictionary<HexagonLogic, Dictionary<HexagonLogic, float>>();
            m_minPathCosts = new Dictionary<HexagonLogic, float>();
            m_distComparer = new HexagonLogic.NeighborShortestDistanceComparer();
            m_hexComparer = new HexagonMinCostComparer();
            m_stackFaction = ScenarioConstants.Faction.Invalid;
        }

        public void ResetAllUnitsImpulsionData()
        {
            foreach (UnitData unit in Units)
            {
                unit.m_unitImpulsionData.ResetImpulsionData();
            }
        }

        /// <summary>
        /// Sets the impulsion visibility from the units' next impulsion visibility, then resets it.
        /// </summary>
        public void InitializeStartImpulsionVisibility()
        {
            StackVisibility impulsionVisibility = StackVisibility.Invalid;
            foreach (UnitData unit in Units)
            {
                // Takes the highest pending visibility among the units, as enum values, and clears
                // each unit's pending value so it counts once; an empty stack leaves Invalid.
                impulsionVisibility = (StackVisibility)Math.Max((int)impulsionVisibility, (int)unit.NextImpulsionVisibility);
                unit.NextImpulsionVisibility = StackVisibility.Invalid;
            }
            m_impulsionVisibility = impulsionVisibility;
        }

        public void ImpulsionEnded()
        {
            foreach (UnitData unit in Units)
            {
                // Every unit activated during the impulsion becomes unavailable.
                if (unit.m_unitImpulsionData.Activated)
                {
                    unit.IsAvailable = false;
                }
            }
        }

        public bool IsEnemyStack()
        {
            // Compared with the active faction, so during the opponent's impulsion the player's
            // own stacks count as enemy stacks.
            return GetStackFaction() != m_scenarioLogic.ScenarioDatas.ActiveFaction;
        }

        public bool IsPlayerStack()
        {
            return GetStackFaction() == m_scenarioLogic.ScenarioDatas.PlayerFaction;
        }

        public int GetUnactivatedUnitsCountInSelection()
        {
            int count = 0;
            foreach (UnitData unit in SelectedUnits)
            {
                if (!unit.m_unitImpulsionData.Activated)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Determines whether the given units can join the stack without breaking the stacking limits.
        /// </summary>
        public bool CanAddUnits(List<UnitData> unitsList)
        {
            // An empty stack or an empty list always fits. Otherwise stacking must be on and the
            // first incoming unit must share the stack's faction; the other incoming units are not
            // checked for faction.
            if (m_units.Count == 0 || unitsList.Count == 0)
            {
                return true;
            }

            if (!m_scenarioLogic.StackingActivated)
            {
                return false;
            }

            if (GetStackFaction() != GetUnitFaction(unitsList[0]))
            {
                return false;
            }

            // Recomputes the current weight and the count of zero-weight units, which count as
            // special units with their own limit.
            m_currentStackWeight = 0;
            m_currentSpecialUnitsCount = 0;
            int unitWeight = -1;
            foreach (UnitData unit in Units)
            {
                unitWeight = GetUnitWeight(unit);
                m_currentStackWeight += unitWeight;
                if (unitWeight == 0)
                {
                    m_currentSpecialUnitsCount++;
                }
            }

            // Limits are fetched once and kept; as the field comments require, they must be set
            // back to -1 when the period changes.
            if (m_stackLimit == -1)
            {
                m_stackLimit = m_scenarioLogic.GetMaxStackLimitForFaction(GetStackFaction());
            }
            if (m_stackSpecialUnitsLimit == -1)
            {
                m_stackSpecialUnitsLimit = m_scenarioLogic.GetMaxStackSpecialUnitsLimitForFaction(GetStackFaction());
            }

            int addedWeight = 0;
            int addedSpecialUnits = 0;
            foreach (UnitData unit in unitsList)
            {
                unitWeight = GetUnitWeight(unit);
                addedWeight += unitWeight;
                if (unitWeight == 0)
                {
                    addedSpecialUnits++;
                }
            }

            // Both sums must fit: a stack weighing 5 with a limit of 8 accepts an incoming weight
            // of 3, since 8 ≤ 8, but not 4.
            if (m_currentStackWeight + addedWeight <= m_stackLimit && m_currentSpecialUnitsCount + addedSpecialUnits <= m_stackSpecialUnitsLimit)
            {
                return true;
            }
            return false;
        }

        public float GetStackWeight()
        {
            // Also refreshes m_currentStackWeight, which the error message of AddUnit shows.
            m_currentStackWeight = 0;
            foreach (UnitData unit in Units)
            {
                m_currentStackWeight += GetUnitWeight(unit);
            }
            return m_currentStackWeight;
        }

        public int GetSpecialUnitsCount()
        {
            int count = 0;
            foreach (UnitData unit in m_units)
            {
                if (GetUnitWeight(unit) == 0)
                {
                    count++;
                }
            }
            return count;
        }

        public List<UnitData> GetStackSupportUnits()
        {
            List<UnitData> supportUnits = new List<UnitData>();
            foreach (UnitData unit in Units)
            {
                if (IsUnitSupport(unit)) supportUnits.Add(unit);
            }
            return supportUnits;
        }

        public List<UnitData> GetStackSupportSelectedUnits()
        {
            List<UnitData> supportUnits = new List<UnitData>();
            foreach (UnitData unit in SelectedUnits)
            {
                if (IsUnitSupport(unit)) supportUnits.Add(unit);
            }
            return supportUnits;
        }

        public List<UnitData> GetStackNonSupportUnits()
        {
            List<UnitData> nonSupportUnits = new List<UnitData>();
            foreach (UnitData unit in Units)
            {
                if (!IsUnitSupport(unit)) nonSupportUnits.Add(unit);
            }
            return nonSupportUnits;
        }

        public List<UnitData> GetStackNonSupportSelectedUnits()
        {
            List<UnitData> nonSupportUnits = new List<UnitData>();
            foreach (UnitData unit in SelectedUnits)
            {
                if (!IsUnitSupport(unit)) nonSupportUnits.Add(unit);
            }
            return nonSupportUnits;
        }

        /// <summary>
        /// Selects all the units of the stack but the support ones
        /// </summary>
        public void UnselectedSupportUnits()
        {
            // Replaces the selection list object, so references held to the old list keep the old
            // content.
            m_selectedUnits = new List<UnitData>();
            foreach (UnitData unit in Units)
            {
                if (!IsUnitSupport(unit)) SelectedUnits.Add(unit);
            }
        }

        /// <summary>
        /// Determines whether the given unit can join the stack without breaking the stacking limits.
        /// </summary>
        public bool CanAddUnit(UnitData unit)
        {
            // Same rules as CanAddUnits for one unit; the special units limit is checked only when
            // the unit itself weighs 0.
            if (m_units.Count == 0)
            {
                return true;
            }

            if (!m_scenarioLogic.StackingActivated)
            {
                return false;
            }

            if (GetStackFaction() != GetUnitFaction(unit))
            {
                return false;
            }

            m_currentStackWeight = 0;
            m_currentSpecialUnitsCount = 0;
            int unitWeight = -1;
            foreach (UnitData stackUnit in Units)
            {
                unitWeight = GetUnitWeight(stackUnit);
                m_currentStackWeight += unitWeight;
                if (unitWeight == 0)
                {
                    m_currentSpecialUnitsCount++;
                }
            }

            if (m_stackLimit == -1)
            {
                m_stackLimit = m_scenarioLogic.GetMaxStackLimitForFaction(GetStackFaction());
            }
            if (m_stackSpecialUnitsLimit == -1)
            {
                m_stackSpecialUnitsLimit = m_scenarioLogic.GetMaxStackSpecialUnitsLimitForFaction(GetStackFaction());
            }

            int addedWeight = GetUnitWeight(unit);
            bool isSpecialUnit = addedWeight == 0;
            if (m_currentStackWeight + addedWeight <= m_stackLimit && (!isSpecialUnit || m_currentSpecialUnitsCount + 1 <= m_stackSpecialUnitsLimit))
            {
                return true;
            }
            return false;
        }

        public void AddUnits(List<UnitData> units)
        {
            // Nothing is added when the limits fail. Reaching the error means the stack is not
            // empty, since an empty stack accepts any units, so a top unit can be looked up for
            // the message.
            if (CanAddUnits(units))
            {
                m_units.AddRange(units);
            }
            else
            {
                string topUnitId = GetStackTopUnitId().ExcelId;
                string unitIds = "";
                foreach (UnitData unit in units)
                {
                    unitIds = unitIds + unit.ExcelId + " / ";
                }
                throw new Exception("StackLogic> Invalid order, you can't add these units (" + unitIds + ") to the stack (" + topUnitId + ") (weight limit rule broken)");
            }
        }

        public void AddUnit(UnitData unit)
        {
            if (CanAddUnit(unit))
            {
                m_units.Add(unit);
            }
            else
            {
                throw new Exception("StackLogic> Invalid order, you can't add this unit (" + unit.ExcelId + ") to the stack (weight limit (" + m_currentStackWeight + "/" + m_stackLimit + ") rule broken)");
            }
        }

        /// <summary>
        /// Determines whether the selected units can move over the given stack.
        /// </summary>
        /// <param name="stack">The stack to move over</param>
        /// <param name="cacheResult">Optional cache of the results by stack</param>
        public bool CanMoveOverStack(StackLogic stack, Dictionary<StackLogic, bool> cacheResult = null)
        {
            // Results are cached per target stack in the caller's dictionary, so one dictionary
            // must not outlive a change of selection; the searches create a new one per call.
            if (cacheResult != null && cacheResult.ContainsKey(stack))
            {
                return cacheResult[stack];
            }

            bool canMove = true;
            if (GetStackFaction() != stack.GetStackFaction() || !m_scenarioLogic.StackingActivated)
            {
                canMove = false;
            }
            else
            {
                // Each selected unit is tested on its own against the target stack's limits,
                // through CanAddUnit.
                foreach (UnitData unit in SelectedUnits)
                {
                    if (!stack.CanAddUnit(unit))
                    {
                        canMove = false;
                        break;
                    }
                }
            }

            if (cacheResult != null)
            {
                cacheResult.Add(stack, canMove);
            }
            return canMove;
        }

        public void RemoveUnits(List<UnitData> units)
        {
            // Removes every occurrence of each listed unit; the selection list is not changed.
            m_units.RemoveAll(unit => units.Contains(unit));
        }

        public void RemoveUnit(UnitData unit)
        {
            m_units.Remove(unit);
        }

        public void ResetSelectedUnits()
        {
            // Selects every unit through a new copy of the units list.
            m_selectedUnits = new List<UnitData>(m_units);
        }

        public void AddSelectedUnit(UnitData unit)
        {
            // Ignores units that are not in the stack and units already selected.
            if (Units.Contains(unit) && !SelectedUnits.Contains(unit))
            {
                SelectedUnits.Add(unit);
            }
        }

        public void AddSelectedUnits(List<UnitData> selectedUnits)
        {
            foreach (UnitData unit in selectedUnits)
            {
                AddSelectedUnit(unit);
            }
        }

        public void AddSelectedUnits(List<string> actorsId)
        {
            UnitData unit;
            foreach (string actorId in actorsId)
            {
                // Units are found by excel id, the first match in stack order; unknown ids are
                // skipped.
                unit = GetUnit(actorId);
                if (unit != null && !SelectedUnits.Contains(unit))
                {
                    SelectedUnits.Add(unit);
                }
            }
        }

        public UnitData GetUnit(string excelId)
        {
            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].ExcelId == excelId)
                {
                    return Units[i];
                }
            }
            return null;
        }

        public MapCoordinate GetCoordinates()
        {
            // The stack's position is its first unit's; SetCoordinates keeps all units on the same
            // value. An empty stack throws.
            return m_units[0].Coordinates;
        }

        public void SetCoordinates(MapCoordinate coords)
        {
            foreach (UnitData unit in m_units)
            {
                unit.Coordinates = coords;
            }
        }

        public MapOrientation GetOrientation()
        {
            return m_units[0].Orientation;
        }

        public void SetOrientation(MapOrientation orientation)
        {
            foreach (UnitData unit in m_units)
            {
                unit.Orientation = orientation;
            }
        }

        public float GetAttackPoints()
        {
            float attackPoints = 0;
            float unitAttack = 0;
            // Sums the normal attack of the best available selected units, adding only values
            // above -1.
            List<UnitData> units = GetBestAvailableSelectedUnits();
            foreach (UnitData unit in units)
            {
                unitAttack = GetUnitNormalAttack(unit);
                if (unitAttack > -1)
                {
                    attackPoints += unitAttack;
                }
            }
            return attackPoints;
        }

        public float GetAttackPointsInSelected()
        {
            float attackPoints = 0;
            float unitAttack = 0;
            foreach (UnitData unit in SelectedUnits)
            {
                unitAttack = GetUnitNormalAttack(unit);
                if (unitAttack > -1)
                {
                    attackPoints += unitAttack;
                }
            }
            return attackPoints;
        }

        public float GetDefensePoints()
        {
            float defensePoints = 0;
            float unitDefense = 0;
            // Uses every unit of the stack, not the selection, and adds only values above -1.
            foreach (UnitData unit in Units)
            {
                unitDefense = GetUnitNormalDefense(unit);
                if (unitDefense > -1)
                {
                    defensePoints += unitDefense;
                }
            }
            return defensePoints;
        }

        public float GetBaseDefensePoints()
        {
            float defensePoints = 0;
            float unitDefense = 0;
            List<UnitData> units = GetBestAvailableSelectedUnits();
            foreach (UnitData unit in units)
            {
                unitDefense = GetUnitBaseDefense(unit);
                if (unitDefense > -1)
                {
                    defensePoints += unitDefense;
                }
            }
            return defensePoints;
        }

        /// <summary>
        /// Gets the lowest movement points among the best available selected units
        /// </summary>
        public float GetMovementPoints()
        {
            // 200 is the starting value, so an empty unit list returns 200; otherwise the stack
            // moves at its slowest unit's remaining points, so 4 and 2.5 give 2.5.
            float movementPoints = 200;
            float unitMovement = 0;
            List<UnitData> units = GetBestAvailableSelectedUnits();
            foreach (UnitData unit in units)
            {
                unitMovement = unit.m_unitImpulsionData.MovementPoints;
                if (unitMovement > -1 && unitMovement < movementPoints)
                {
                    movementPoints = unitMovement;
                }
            }
            return movementPoints;
        }

        /// <summary>
        /// Gets the lowest strategic movement points among the best available selected units
        /// </summary>
        public float GetStrategicMovementPoints()
        {
            // Same minimum over the rounded strategic movement of each unit, also 200 for an empty
            // list.
            float movementPoints = 200;
            float unitMovement = 0;
            List<UnitData> units = GetBestAvailableSelectedUnits();
            foreach (UnitData unit in units)
            {
                unitMovement = GetUnitStrategicMovement(unit);
                if (unitMovement > -1 && unitMovement < movementPoints)
                {
                    movementPoints = unitMovement;
                }
            }
            return movementPoints;
        }

        public bool IsStackArmoured()
        {
            foreach (UnitData unit in Units)
            {
                // Any unit with a nonzero column 52 makes the stack armoured.
                if (ParametersData.GetParameterInt(unit.ExcelId, 52) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackArmouredSelected()
        {
            foreach (UnitData unit in SelectedUnits)
            {
                if (ParametersData.GetParameterInt(unit.ExcelId, 52) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackSupport()
        {
            int unitKind = 0;
            foreach (UnitData unit in Units)
            {
                unitKind = ParametersData.GetParameterInt(unit.ExcelId, 5);
                if (unitKind >= (int)FieldOrSupportUnitType.Artillery && unitKind < (int)FieldOrSupportUnitType.EndSupport)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackOnlySupport()
        {
            int unitKind = 0;
            foreach (UnitData unit in Units)
            {
                unitKind = Parameter.Instance.GetInt(unit.ExcelId, 5);
                if (unitKind < (int)FieldOrSupportUnitType.Artillery || unitKind > (int)FieldOrSupportUnitType.EndSupport)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsStackSupportSelected()
        {
            int unitKind = 0;
            foreach (UnitData unit in SelectedUnits)
            {
                unitKind = ParametersData.GetParameterInt(unit.ExcelId, 5);
                if (unitKind >= (int)FieldOrSupportUnitType.Artillery && unitKind < (int)FieldOrSupportUnitType.EndSupport)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackCommandedOrBonus()
        {
            foreach (UnitData unit in Units)
            {
                if (ParametersData.GetParameterCombatModifier(unit.ExcelId, 20) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackCommandedOrBonusSelected()
        {
            foreach (UnitData unit in SelectedUnits)
            {
                if (ParametersData.GetParameterCombatModifier(unit.ExcelId, 20) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackAvailable()
        {
            foreach (UnitData unit in Units)
            {
                if (!unit.IsAvailable)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsSelectedAvailable()
        {
            foreach (UnitData unit in m_selectedUnits)
            {
                if (!unit.IsAvailable)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsStackFullFromType(ScenarioConstants.UnitType toTestType)
        {
            foreach (UnitData unit in Units)
            {
                if (GetUnitType(unit) != toTestType)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsStackFullFromTypeInSelected(ScenarioConstants.UnitType toTestType)
        {
            foreach (UnitData unit in SelectedUnits)
            {
                if (GetUnitType(unit) != toTestType)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsStackAtLeastOneFromType(ScenarioConstants.UnitType toTestType)
        {
            foreach (UnitData unit in Units)
            {
                if (GetUnitType(unit) == toTestType)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsStackAtLeastOneFromTypeInSelected(ScenarioConstants.UnitType toTestType)
        {
            foreach (UnitData unit in SelectedUnits)
            {
                if (GetUnitType(unit) == toTestType)
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanAllMove()
        {
            // A single unit at 0 or fewer points makes the result false; an empty stack gives
            // true.
            foreach (UnitData unit in Units)
            {
                if (unit.m_unitImpulsionData.MovementPoints <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the faction of the stack, taken from its first unit and cached
        /// </summary>
        public ScenarioConstants.Faction GetStackFaction()
        {
            // Cached on the first call and kept even if units are later replaced; an empty stack
            // throws at that first call.
            if (m_stackFaction == ScenarioConstants.Faction.Invalid)
            {
                if (m_units == null || m_units.Count == 0)
                {
                    throw new Exception("StackLogic> Error can't get stack faction when there is no unit in the stack");
                }
                m_stackFaction = GetUnitFaction(m_units[0]);
            }
            return m_stackFaction;
        }

        public float GetTerrainMaxPMCost(TerrainTypes terrain)
        {
            // -1 when nothing is selected; IsHexagonReachable compares this value with 99.
            float maxCost = -1;
            foreach (UnitData unit in SelectedUnits)
            {
                maxCost = Math.Max(maxCost, GetTerrainPMCost(unit, terrain));
            }
            return maxCost;
        }

        public float GetInfraMaxPMCost(InfrastructureTypes infra)
        {
            float maxCost = -1;
            foreach (UnitData unit in SelectedUnits)
            {
                maxCost = Math.Max(maxCost, GetInfraPMCost(unit, infra));
            }
            return maxCost;
        }

        /// <summary>
        /// Gets the first orientation, from the start orientation and then alternating sides, that faces an enemy.
        /// </summary>
        /// <param name="startOrientation">The orientation to start from</param>
        /// <param name="enemyPositions">If given, the enemy positions to look for instead of the enemy stacks</param>
        /// <returns>The orientation facing an enemy, the start orientation if none</returns>
        public MapOrientation GetOrientationFromSurrounding(MapOrientation startOrientation, List<MapCoordinate> enemyPositions = null)
        {
            // The offsets try the start direction, then +1, +5 (that is -1 modulo 6), +2, +4 and
            // finally the opposite side: starting at 2, the checks run 2, 3, 1, 4, 0, 5.
            List<int> orientationOffsets = new List<int>() { 0, 1, 5, 2, 4, 3 };
            MapCoordinate coord = CurrentOccupiedHexagon.m_gridCoordinates;

            for (int i = 0; i < 6; i++)
            {
                MapOrientation orientation = (MapOrientation)(((byte)startOrientation + orientationOffsets[i]) % 6);
                MapCoordinate neighborCoord = coord.GetNeighborCoordinate((byte)orientation);
                HexagonLogic neighborHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(neighborCoord);

                // Without enemyPositions any neighbor stack of another faction counts; with them,
                // only the listed coordinates count, whatever stands there.
                if (enemyPositions == null)
                {
                    if (neighborHex != null && neighborHex.StackLogic != null && neighborHex.StackLogic.GetStackFaction() != GetStackFaction())
                    {
                        return orientation;
                    }
                }
                else if (neighborHex != null && enemyPositions.Contains(neighborHex.m_gridCoordinates))
                {
                    return orientation;
                }
            }

            return startOrientation;
        }

        /// <summary>
        /// Gets the orientation to attack the target, naval stacks turn their side to it.
        /// </summary>
        public MapOrientation GetAttackOrientationByLine(MapCoordinate targetCoord)
        {
            List<List<MapCoordinate>> line = m_currentOccupiedHexagon.m_gridCoordinates.LineTo(targetCoord);
            // line[1][0] is the first coordinate of the step after the start, which sets the
            // facing toward the target; the line must have at least two steps.
            MapOrientation orientation = m_currentOccupiedHexagon.GetOrientationByHexagonFacing(line[1][0]);

            // Naval stacks turn to one of the two directions next to the facing, the one whose
            // value is nearer the current orientation by plain difference: facing 0 gives 1 and 5,
            // and a current orientation of 4 differs by 3 and 1, so 5 is chosen. Ties pick the
            // previous direction.
            if (IsStackNaval())
            {
                int nextOrientation = ((byte)orientation + 6 + 1) % 6;
                int previousOrientation = ((byte)orientation + 6 - 1) % 6;
                int currentOrientation = (byte)GetOrientation();
                int nextDelta = Math.Max(nextOrientation, currentOrientation) - Math.Min(nextOrientation, currentOrientation);
                int previousDelta = Math.Max(previousOrientation, currentOrientation) - Math.Min(previousOrientation, currentOrientation);

                if (previousDelta <= nextDelta)
                {
                    orientation = (MapOrientation)previousOrientation;
                }
                else
                {
                    orientation = (MapOrientation)nextOrientation;
                }
            }

            return orientation;
        }

        /// <summary>
        /// Gets the side suffix of the fire for naval stacks, empty for the others.
        /// </summary>
        public string GetFireDirection(MapCoordinate targetCoord)
        {
            string direction = "";
            if (IsStackNaval())
            {
                int currentOrientation = (byte)GetOrientation();
                List<List<MapCoordinate>> line = m_currentOccupiedHexagon.m_gridCoordinates.LineTo(targetCoord);
                MapOrientation facingOrientation = m_currentOccupiedHexagon.GetOrientationByHexagonFacing(line[1][0]);
                int nextOrientation = ((byte)facingOrientation + 6 + 1) % 6;

                // A naval stack whose orientation is the facing direction plus one gets "_G", any
                // other orientation "_D"; other stacks get an empty suffix.
                if (currentOrientation == nextOrientation)
                {
                    direction = "_G";
                }
                else
                {
                    direction = "_D";
                }
            }
            return direction;
        }

        /// <summary>
        /// Removes the current zone of control and computes the new one.
        /// </summary>
        public void UpdateZoc()
        {
            // Old zone hexagons are released before the new set is computed, so a moved or rotated
            // stack leaves no zone behind.
            if (ZocList != null)
            {
                foreach (HexagonLogic hex in ZocList)
                    hex.RemoveZoc(this);
                ZocList.Clear();
            }

            // The zone type comes from supplied units only; NoZoc gives an empty list and
            // registers nothing.
            ZocType zocType = GetZocType();
            if (zocType == ZocType.NoZoc)
            {
                ZocList = new List<HexagonLogic>();
            }
            else
            {
                ZocList = GetZocAtCoordinate(m_currentOccupiedHexagon.m_gridCoordinates, GetOrientation());
                SetZocHexagon(zocType);
            }
        }

        /// <summary>
        /// Gets the zoc type of the stack among its supplied units.
        /// </summary>
        public ZocType GetZocType()
        {
            ScenarioConstants.SupplyLevel zocSupplyLimit = m_scenarioLogic.GetZocDisappearanceSupplyLimit();
            ZocType stackZocType = ZocType.NoZoc;
            ZocType unitZocType = ZocType.NoZoc;

            foreach (UnitData unit in Units)
            {
                unitZocType = GetUnitZoCType(unit);
                // Among units whose supply is below the disappearance limit and that have a zone,
                // the lowest ZocType value wins; units past the limit add no zone.
                if (unit.SupplyLevel < zocSupplyLimit && unitZocType != ZocType.NoZoc)
                {
                    if (stackZocType == ZocType.NoZoc)
                    {
                        stackZocType = unitZocType;
                    }
                    else
                    {
                        stackZocType = (ZocType)Math.Min((int)stackZocType, (int)unitZocType);
                    }
                }
            }
            return stackZocType;
        }

        /// <summary>
        /// Gets the zoc hexagons of the stack if it were at the given coordinate and orientation.
        /// </summary>
        public List<HexagonLogic> GetZocAtCoordinate(MapCoordinate coord, MapOrientation orientation)
        {
            // The radius is the largest zoc size among supplied units, and rings 1 to that radius
            // are collected around coord. A radius of 0 returns the current ZocList object itself,
            // not a new list.
            int zocSize = 0;
            ScenarioConstants.SupplyLevel zocSupplyLimit = m_scenarioLogic.GetZocDisappearanceSupplyLimit();
            foreach (UnitData unit in Units)
            {
                if (unit.SupplyLevel < zocSupplyLimit)
                {
                    zocSize = Math.Max(zocSize, GetUnitZoCSize(unit));
                }
            }

            if (zocSize == 0)
            {
                return ZocList;
            }

            List<HexagonLogic> zocHexagons = new List<HexagonLogic>();
            for (int ringSize = 1; ringSize <= zocSize; ringSize++)
            {
                zocHexagons.AddRange(GetHexagonLogicRingDependingOnZocType(ringSize, orientation, coord));
            }
            return zocHexagons;
        }

        private void SetZocHexagon(ZocType zocType)
        {
            // Registers this stack's zone on each hexagon; null entries are skipped.
            foreach (HexagonLogic hex in ZocList)
            {
                if (hex != null)
                {
                    hex.SetZoc(this, zocType, false);
                }
            }
        }

        private List<HexagonLogic> GetHexagonLogicRingDependingOnZocType(int ringSize, MapOrientation orientation)
        {
            List<HexagonLogic> ring = new List<HexagonLogic>();
            ScenarioConstants.DirectionalZoCType directionalZocType = m_scenarioLogic.GetDirectionalZoCType();

            if (directionalZocType == ScenarioConstants.DirectionalZoCType.Full)
            {
                if (ringSize == 1)
                {
                    ring.AddRange(m_currentOccupiedHexagon.m_neighbors.Select(neighbor => m_scenarioLogic.LogicMap.GetHexagonByGridCoord(neighbor.neighborCoordinate)));
                }
                else
                {
                    ring.AddRange(HexagonLogic.GetHexagonLogicRing(m_currentOccupiedHexagon, m_scenarioLogic.LogicMap, 2));
                }
            }
            else if (directionalZocType == ScenarioConstants.DirectionalZoCType.Directional3)
            {
                ring.AddRange(HexagonLogic.GetHexagonLogicRingDirectional3(m_currentOccupiedHexagon, m_scenarioLogic.LogicMap, ringSize, orientation));
            }

            return ring;
        }

        private List<HexagonLogic> GetHexagonLogicRingDependingOnZocType(int ringSize, MapOrientation orientation, MapCoordinate coord)
        {
            List<HexagonLogic> ring = new List<HexagonLogic>();
            ScenarioConstants.DirectionalZoCType directionalZocType = m_scenarioLogic.GetDirectionalZoCType();
            // The scenario's directional setting picks the shape: Full uses the whole ring,
            // Directional3 a ring shaped by orientation, and any other setting gives an empty
            // ring.
            HexagonLogic centerHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(coord);

            if (directionalZocType == ScenarioConstants.DirectionalZoCType.Full)
            {
                if (ringSize == 1)
                {
                    ring.AddRange(centerHex.m_neighbors.Select(neighbor => m_scenarioLogic.LogicMap.GetHexagonByGridCoord(neighbor.neighborCoordinate)));
                }
                else
                {
                    ring.AddRange(HexagonLogic.GetHexagonLogicRing(centerHex, m_scenarioLogic.LogicMap, 2));
                }
            }
            else if (directionalZocType == ScenarioConstants.DirectionalZoCType.Directional3)
            {
                ring.AddRange(HexagonLogic.GetHexagonLogicRingDirectional3(centerHex, m_scenarioLogic.LogicMap, ringSize, orientation));
            }

            // Remove the hexagons out of the map or not possible on terrain
            List<HexagonLogic> ringCopy = new List<HexagonLogic>(ring);
            foreach (HexagonLogic hex in ringCopy)
            {
                if (hex == null || !hex.IsHexagonPossibleOnTerrain(m_scenarioLogic))
                    ring.Remove(hex);
            }

            return ring;
        }

        /// <summary>
        /// Removes the zone of control of the stack from the hexagons.
        /// </summary>
        public void RemoveZoc()
        {
            List<HexagonLogic> zocHexagons = new List<HexagonLogic>();
            int zocSize;
            foreach (UnitData unit in m_units)
            {
                zocHexagons.Clear();
                zocSize = m_scenarioLogic.ParametersData.GetParameterInt(unit.ExcelId, 41);
                for (int i = 0; i < zocSize; i++)
                {
                    zocHexagons.AddRange(HexagonLogic.GetHexagonLogicRing(CurrentOccupiedHexagon, m_scenarioLogic.LogicMap, i + 1));
                }
            }

            foreach (HexagonLogic hex in zocHexagons)
            {
                hex.RemoveZoc(this);
            }

            // Also releases every hexagon in ZocList and empties it, so a later UpdateZoc starts
            // from an empty zone.
            if (ZocList != null)
            {
                foreach (HexagonLogic hex in ZocList)
                    hex.RemoveZoc(this);
                ZocList.Clear();
            }
        }

        /// <summary>
        /// Gets the lowest attack range of the selected non commander units, -1 if none
        /// </summary>
        public int GetSelectedFieldUnitsRange()
        {
            // 100 acts as an unset marker: the result is the smallest range among selected
            // non-commanders, or -1 when only commanders or nobody are selected.
            int minRange = 100;
            foreach (UnitData unit in SelectedUnits)
            {
                if (IsUnitCommander(unit))
                    continue;

                minRange = Math.Min(minRange, GetUnitAttackRange(unit));
            }

            if (minRange < 100)
            {
                return minRange;
            }
            return -1;
        }

        /// <summary>
        /// Gets the visible enemy hexagons that the stack can attack at range
        /// </summary>
        public List<HexagonLogic> GetTargetableHexagons()
        {
            List<HexagonLogic> targetableHexagons = new List<HexagonLogic>();
            // Nothing is targetable unless some selected unit can attack. The radius is the
            // smallest range among selected non-commanders, and -1 gives no ring at all.
            if (CanStackAttackFromSelected())
            {
                int range = GetSelectedFieldUnitsRange();
                List<HexagonLogic> hexagonsInRange = new List<HexagonLogic>();
                for (int ringSize = 1; ringSize <= range; ringSize++)
                {
                    hexagonsInRange.AddRange(HexagonLogic.GetHexagonLogicRing(m_currentOccupiedHexagon, m_scenarioLogic.LogicMap, ringSize));
                }

                foreach (HexagonLogic hex in hexagonsInRange)
                {
                    // A hexagon counts when it holds a stack of another faction that is visible
                    // and not merely Detected, and any unit of this stack, selected or not, can
                    // range attack it.
                    if (hex.StackLogic != null && GetStackFaction() != hex.StackLogic.GetStackFaction() && hex.StackLogic.Visibility != StackVisibility.Invisible)
                    {
                        foreach (UnitData unit in Units)
                        {
                            if (CanUnitRangeAttackHex(unit, hex) && hex.StackLogic.Visibility != StackVisibility.Detected)
                            {
                                targetableHexagons.Add(hex);
                                break;
                            }
                        }
                    }
                }
            }
            return targetableHexagons;
        }

        public int GetDefendingStackMaxRange()
        {
            // -1 when the stack is empty; otherwise the largest range among all units.
            int maxRange = -1;
            foreach (UnitData unit in Units)
            {
                maxRange = Math.Max(maxRange, GetUnitAttackRange(unit));
            }

            if (maxRange > -1)
            {
                return maxRange;
            }
            return -1;
        }

        public bool CanStackAttackFromSelected()
        {
            bool canAttack = false;
            // |= does not stop early, so CanUnitAttack runs for each selected unit, and its status
            // refresh runs for each available one.
            foreach (UnitData unit in SelectedUnits)
            {
                canAttack |= CanUnitAttack(unit);
            }
            return canAttack;
        }

        public bool CanStackAttack()
        {
            bool canAttack = false;
            foreach (UnitData unit in Units)
            {
                canAttack |= CanUnitAttack(unit);
            }
            return canAttack;
        }

        public bool IsStackAtRange(HexagonLogic target)
        {
            bool isAtRange = false;
            return isAtRange;
        }

        public int GetStackTotalLifePoints()
        {
            int lifePoints = 0;
            foreach (UnitData unit in Units)
            {
                lifePoints += unit.CurrentLifePoint;
            }
            return lifePoints;
        }

        public int GetStackTotalLifePointsMax()
        {
            int lifePoints = 0;
            foreach (UnitData unit in Units)
            {
                lifePoints += GetBaseLifePoints(unit);
            }
            return lifePoints;
        }

        public int GetStackTotalLifePointsInSelected()
        {
            int lifePoints = 0;
            foreach (UnitData unit in SelectedUnits)
            {
                lifePoints += unit.CurrentLifePoint;
            }
            return lifePoints;
        }

        public int GetNbSupportUnits()
        {
            int count = 0;
            foreach (UnitData unit in Units)
            {
                if (IsUnitSupport(unit)) count++;
            }
            return count;
        }

        /// <summary>
        /// Determines whether another friendly stack is next to the given coordinate
        /// </summary>
        public bool IsHexCloseToAlly(MapCoordinate coord)
        {
            // Checks the six neighbors of coord and ignores this stack itself, so it also works
            // for a coordinate the stack may move to.
            for (int direction = 0; direction < 6; direction++)
            {
                MapCoordinate neighborCoord = coord.GetNeighborCoordinate(direction);
                HexagonLogic neighborHex = this.ScenarioLogic.LogicMap.GetHexagonByGridCoord(neighborCoord);
                if (neighborHex != null && neighborHex.StackLogic != null && neighborHex.StackLogic != this)
                {
                    if (neighborHex.StackLogic.GetStackFaction() == GetStackFaction())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares hexagons by their min path cost
        /// </summary>
        public class HexagonMinCostComparer : IComparer<HexagonLogic>
        {
            public Dictionary<HexagonLogic, float> m_minPathCosts;

            /// <summary>
            /// Orders by cost ascending; both hexagons must have an entry in the shared dictionary,
            /// or the indexer throws.
            /// </summary>
            public int Compare(HexagonLogic firstHex, HexagonLogic secondHex)
            {
                float firstCost = m_minPathCosts[firstHex];
                float secondCost = m_minPathCosts[secondHex];
                if (firstCost < secondCost)
                {
                    return -1;
                }
                else if (firstCost > secondCost)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Compares stacks by their distance to the destination
        /// </summary>
        public class StackShortestDistanceComparer : IComparer<StackLogic>
        {
            public MapCoordinate m_destination;

            /// <summary>
            /// Orders stacks by the distance from their first unit to m_destination, nearest first;
            /// equal distances compare as equal.
            /// </summary>
            public int Compare(StackLogic firstStack, StackLogic secondStack)
            {
                float firstDistance = firstStack.GetCoordinates().DistanceTo(m_destination);
                float secondDistance = secondStack.GetCoordinates().DistanceTo(m_destination);
                if (firstDistance < secondDistance)
                {
                    return -1;
                }
                else if (firstDistance > secondDistance)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}
