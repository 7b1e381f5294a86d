/*
 * Collects candidate attack coordinates with the stacks able to use each, then searches for the
 * placement around a target stack that gives the best pre-combat force ratio.
 * ComputeBestCombatPositionning flattens the candidates, reads the support-unit limit and saves
 * the map state. It then runs several shuffled greedy passes that move and merge stacks on the
 * live map, measure the ratio and restore the saved state. The best placement, its ratio and the
 * support units it uses are exposed through BestPlacement, BestRatio and GetNbSupportDispo.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Used by IA to describe a combat and compute the best possible stack placement
    /// </summary>
    public class IACombatHelper
    {
        /// <summary>
        /// Normal constructor
        /// </summary>
        /// <param name="targetStack">the targeted stack in the combat</param>
        /// <param name="maxVariations">The maximum iterations for the stack positionning algorithm</param>
        public IACombatHelper(StackLogic targetStack, int maxVariations = 3)
        {
            // Candidate lists start empty; AddPosibility fills them, and CreateDataStructures
            // derives the flat lists later.
            m_possibleUnitsPositions = new Dictionary<MapCoordinate, List<StackLogic>>();
            m_allPositions = new List<MapCoordinate>();
            m_allStacks = new List<StackLogic>();
            m_maxVariations = maxVariations;
            m_scenarioLogic = targetStack.ScenarioLogic;
            m_target = targetStack;
        }

        /// <summary>
        /// Copy-constructor
        /// </summary>
        /// <param name="iaCombatHelper">the original combat-helper</param>
        /// <param name="toExcludeStack">the only difference of the original combat-helper</param>
        public IACombatHelper(IACombatHelper iaCombatHelper, StackLogic toExcludeStack)
        {
            // The flat lists are left empty and are rebuilt when ComputeBestCombatPositionning
            // runs.
            m_possibleUnitsPositions = new Dictionary<MapCoordinate, List<StackLogic>>();
            m_allPositions = new List<MapCoordinate>();
            m_allStacks = new List<StackLogic>();
            m_maxVariations = iaCombatHelper.m_maxVariations;
            m_scenarioLogic = iaCombatHelper.m_target.ScenarioLogic;
            m_target = iaCombatHelper.m_target;

            foreach (var posUnit in iaCombatHelper.m_possibleUnitsPositions) // foreach attaqueur
            {
                foreach (var stack in posUnit.Value)
                {
                    // A coordinate whose only candidate was the excluded stack is not recreated,
                    // so the copy can fail IsValid.
                    if (stack != toExcludeStack)
                    {
                        AddPosibility(posUnit.Key, stack);
                    }
                }
            }
        }

        public void SetSupportLimit()
        {
            // The faction of the player selects which of two parameter suffixes builds the key;
            // the limit is column 1 of that row, 0 when the row is absent.
            string defenseOrAttack;
            if (m_scenarioLogic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
                defenseOrAttack = "006";
            else
                defenseOrAttack = "005";

            m_supportLimit = m_scenarioLogic.ParametersData.GetParameterInt(m_scenarioLogic.ScenarioDatas.ExcelId + "SUP" + defenseOrAttack, 1); //SUP = Support limit
        }

        /// <summary>
        /// Returns the number of support units still available
        /// </summary>
        public int GetNbSupportDispo()
        {
            // Before any computation both counts are 0, giving 0. After
            // ComputeBestCombatPositionning, the selected count is the number of support units in
            // the best placement.
            return m_supportLimit - m_nbSelectedSupports;
        }

        /// <summary>
        /// Call this function to add a new possible attack placement
        /// </summary>
        /// <param name="coord">The attacking coordinates</param>
        /// <param name="logicStack">The stack used to attack</param>
        public void AddPosibility(MapCoordinate coord, StackLogic logicStack)
        {
            // A coordinate gets its list on first use; a stack appears at most once per coordinate
            // but may be listed under several.
            if (!m_possibleUnitsPositions.ContainsKey(coord))
            {
                var uoList = new List<StackLogic>();
                m_possibleUnitsPositions.Add(coord, uoList);
            }

            if (!m_possibleUnitsPositions[coord].Contains(logicStack))
            {
                m_possibleUnitsPositions[coord].Add(logicStack);
            }
        }

        /// <summary>
        /// Runs the internal algorithm to compute the best combat placement
        /// </summary>
        public void ComputeBestCombatPositionning()
        {
            CreateDataStructures();
            SetSupportLimit();

            m_bestPlacement = null;
            m_bestRatio = null;

            var sortedCoordinates = SortForCombat(m_allPositions);
            var random = new WBRandom();

            // The passes move stacks and merge units on the real map, so the starting state of
            // every stack and candidate hexagon is saved here and restored after each pass.
            IAStackPositionHelper.SavePositions(m_allStacks, m_allPositions, m_scenarioLogic);

            // Requires m_maxVariations of at least 1, since the code after the loop reads
            // m_bestPlacement.
            for (int loopPass = 0; loopPass < m_maxVariations; loopPass++)
            {
                m_nbSelectedSupports = 0;

                // insert commanders at the first place
                var commanders = IAUtility.ExtractCommanders(m_allStacks);
                // Commanders go back to the front after the shuffle, and each Insert at 0 reverses
                // their order. Because the inner loop walks remainingAttackers from the end, these
                // stacks are examined last at each coordinate.
                m_allStacks.Shuffle(random);
                foreach (var cmdr in commanders)
                {
                    m_allStacks.Insert(0, cmdr);
                }

                var positionnedStack = new Dictionary<MapCoordinate, List<StackLogic>>();
                bool commanderInPosition = false;
                var remainingAttackers = new List<StackLogic>(m_allStacks);

                // Coordinates are filled in the order given by CombatCoordinateComparer around the
                // target; a stack placed at one coordinate is not tried at later ones.
                foreach (var sCoord in sortedCoordinates)
                {
                    var stacksWithSupportHexa = new List<StackLogic>();
                    // Walking backwards keeps the index valid when the current stack is removed
                    // from remainingAttackers.
                    for (int i = remainingAttackers.Count - 1; i > -1; i--)
                    {
                        HexagonLogic hexaLogic = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(sCoord);
                        StackLogic stack = remainingAttackers[i];

                        // Occupants already counted at this coordinate are skipped; they leave
                        // remainingAttackers only after this loop.
                        if (stacksWithSupportHexa.Contains(stack))
                            continue;

                        if (!positionnedStack.ContainsKey(sCoord))
                        {
                            var list = new List<StackLogic>();
                            positionnedStack.Add(sCoord, list);
                        }

                        bool isCoordPossible = m_possibleUnitsPositions[sCoord].Contains(stack);
                        bool stackCanReachCoord = stack.CanReachWithMovement(hexaLogic);
                        // True when adding this stack's support units keeps the total within
                        // m_supportLimit: with limit 2, 1 already selected and a stack holding 1
                        // support, 2 <= 2 passes.
                        bool isLimitOfSupportUnitReached = m_nbSelectedSupports + stack.GetNbSupportUnits() <= m_supportLimit;
                        bool isOnlyCommanders = stack.IsOnlyCommanders();

                        if (isCoordPossible && stackCanReachCoord && isLimitOfSupportUnitReached)
                        {
                            if (hexaLogic.StackLogic != null)
                            {
                                // The stack already stands on the coordinate, so it is kept in
                                // place unless it holds only commanders.
                                if (hexaLogic.StackLogic == stack)
                                {
                                    if (!isOnlyCommanders)
                                    {
                                        positionnedStack[sCoord].Add(stack);
                                        remainingAttackers.Remove(stack);
                                        m_nbSelectedSupports += stack.GetNbSupportUnits();
                                    }
                                }
                                else
                                {
                                    // When the occupant is itself a remaining attacker it will be
                                    // counted too, so its support units enter the check; otherwise
                                    // only the moving stack's support units are added.
                                    bool isLimitOfSupportUnit2Reached = true;
                                    if (remainingAttackers.Contains(hexaLogic.StackLogic))
                                        isLimitOfSupportUnit2Reached = m_nbSelectedSupports + stack.GetNbSupportUnits() + hexaLogic.StackLogic.GetNbSupportUnits() <= m_supportLimit;

                                    // False only when both stacks hold nothing but commanders.
                                    bool onlyCmdr = !isOnlyCommanders || !hexaLogic.StackLogic.IsOnlyCommanders();

                                    if (hexaLogic.StackLogic.CanAddUnits(stack.Units) && isLimitOfSupportUnit2Reached && onlyCmdr)
                                    {
                                        if (isOnlyCommanders)
                                        {
                                            // Only a commander-only stack joining another stack
                                            // marks the pass as having a commander in position.
                                            commanderInPosition = true;
                                        }
                                        positionnedStack[sCoord].Add(stack);
                                        remainingAttackers.Remove(stack);

                                        m_nbSelectedSupports += stack.GetNbSupportUnits();
                                        if (remainingAttackers.Contains(hexaLogic.StackLogic) && !stacksWithSupportHexa.Contains(hexaLogic.StackLogic))
                                        {
                                            positionnedStack[sCoord].Add(hexaLogic.StackLogic);
                                            stacksWithSupportHexa.Add(hexaLogic.StackLogic);

                                            m_nbSelectedSupports += hexaLogic.StackLogic.GetNbSupportUnits();
                                        }

                                        // The moving stack's units are merged into the occupant,
                                        // so later stacks at this coordinate are checked by
                                        // CanAddUnits against the combined stack. The saved unit
                                        // lists undo this in RestorePositions.
                                        hexaLogic.StackLogic.AddUnits(stack.Units);
                                    }
                                }
                            }
                            else // move an attacking unit in an empty hexagon at the enemy location
                            {
                                // A commander-only stack never takes an empty hexagon. Any other
                                // stack is moved onto it, and its former hexagon is emptied.
                                if (!isOnlyCommanders)
                                {
                                    HexagonLogic attackHexa = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(sCoord);
                                    HexagonLogic hexaOri = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(stack.GetCoordinates());

                                    hexaOri.StackLogic = null;
                                    attackHexa.StackLogic = stack;
                                    stack.CurrentOccupiedHexagon = attackHexa;
                                    stack.SetCoordinates(attackHexa.m_gridCoordinates);
                                    positionnedStack[sCoord].Add(stack);
                                    remainingAttackers.Remove(stack);

                                    m_nbSelectedSupports += stack.GetNbSupportUnits();
                                }

                            }
                        }
                    }

                    foreach (var s in stacksWithSupportHexa)
                    {
                        if (remainingAttackers.Contains(s))
                            remainingAttackers.Remove(s);
                    }

                    // Stops scanning coordinates once every stack is placed.
                    if (remainingAttackers.Count == 0)
                        break;
                }

                var stackSelection = new List<StackLogic>();

                foreach (var posUnit in positionnedStack) // foreach attaqueur
                {
                    foreach (var stack in posUnit.Value)
                    {
                        // All units of every placed stack, occupants included, are selected before
                        // the ratio is computed against the target.
                        stack.SelectAllUnits();
                        stackSelection.Add(stack);
                    }
                }

                m_scenarioLogic.ComputePreCombatModifiedForceRatio(
                    stackSelection, m_target, null, CombatAttackStrength.Normal);

                if (m_bestPlacement == null)
                {
                    m_bestPlacement = positionnedStack;
                    m_bestRatio = new CombatRatio(m_scenarioLogic.ModifiedRatio);
                    m_hasCommander = commanderInPosition;
                }
                else
                {
                    if (m_bestRatio != null)
                    {
                        // CompareTo below 0 means the new ratio beats the stored one, which it
                        // then replaces. On a tie, a pass with a commander in position replaces
                        // one without.
                        if (m_bestRatio.CompareTo(m_scenarioLogic.ModifiedRatio) < 0)
                        {
                            m_bestPlacement = positionnedStack;
                            m_bestRatio = new CombatRatio(m_scenarioLogic.ModifiedRatio);
                            m_hasCommander = commanderInPosition;
                        }
                        else if (m_bestRatio.CompareTo(m_scenarioLogic.ModifiedRatio) == 0 && commanderInPosition && !m_hasCommander)
                        {
                            m_bestPlacement = positionnedStack;
                            m_bestRatio = new CombatRatio(m_scenarioLogic.ModifiedRatio);
                            m_hasCommander = commanderInPosition;
                        }
                    }
                }

                // Undoes this pass's moves and merges so the next pass starts from the saved
                // state; the kept placement holds only stack references.
                IAStackPositionHelper.RestorePositions(m_scenarioLogic);
            }

            // The support count is recomputed unit by unit over the best placement with
            // IsUnitSupport, so GetNbSupportDispo reflects that placement.
            m_nbSelectedSupports = 0;
            foreach (var kvp in m_bestPlacement)
            {
                foreach (var stack in kvp.Value)
                {
                    foreach (var unitdata in stack.Units)
                        if (stack.IsUnitSupport(unitdata))
                            m_nbSelectedSupports++;
                }
            }
        }

        /// <summary>
        /// Creates the internal data structures 
        /// </summary>
        public void CreateDataStructures()
        {
            m_allPositions.Clear();
            m_allStacks.Clear();

            // Order follows the dictionary enumeration. Each coordinate and each stack is listed
            // once, even when a stack is a candidate at several coordinates.
            foreach (var kvp in m_possibleUnitsPositions)
            {
                if (!m_allPositions.Contains(kvp.Key))
                {
                    m_allPositions.Add(kvp.Key);
                }

                foreach (var unit in kvp.Value)
                {
                    if (!m_allStacks.Contains(unit))
                    {
                        m_allStacks.Add(unit);
                    }
                }
            }

            if (m_allStacks.Count > 0)
            {
                // The weight limit is taken from the faction of the first stack only; with no
                // stacks it keeps its previous value.
                m_stackWeightLimit = m_scenarioLogic.GetMaxStackLimitForFaction(m_allStacks[0].GetStackFaction());
            }
        }

        /// <summary>
        /// Sorts the coordinates by distance of their attackers
        /// </summary>
        /// <param name="coords"></param>
        /// <returns></returns>
        public List<MapCoordinate> SortForCombat(List<MapCoordinate> coords)
        {
            // Sorting a copy leaves the caller's list, here m_allPositions, in its original order.
            var sorted = new List<MapCoordinate>(coords);
            var comparer = new CombatCoordinateComparer(m_scenarioLogic, m_target.GetCoordinates());

            sorted.Sort(comparer);
            return sorted;
        }

        /// <summary>
        /// It returns List<StackLogic> with all possible units.
        /// </summary>
        public List<StackLogic> AllStacks { get { return m_allStacks; } }
        public StackLogic Target { get { return m_target; } }
        private System.Collections.Generic.Dictionary<MapCoordinate, System.Collections.Generic.List<StackLogic>> m_bestPlacement = null;
        public System.Collections.Generic.Dictionary<MapCoordinate, System.Collections.Generic.List<StackLogic>> BestPlacement { get { return m_bestPlacement; } }
        private CombatRatio m_bestRatio = null;
        public CombatRatio BestRatio { get { return m_bestRatio; } }

        /// <summary>
        /// Helper to know if the placement has attackers
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Every coordinate key receives a stack when it is created, so any key means at least
            // one attacker.
            return m_possibleUnitsPositions.Count > 0;
        }

        #region variables

        /// <summary>
        /// Coordinate to the stacks that may attack from it; filled by AddPosibility and the copy
        /// constructor.
        /// </summary>
        private Dictionary<MapCoordinate, List<StackLogic>> m_possibleUnitsPositions;
        private List<MapCoordinate> m_allPositions;
        private List<StackLogic> m_allStacks;

        /// <summary>
        /// Whether the kept placement has a commander-only stack joined to another stack; breaks
        /// ties between equal ratios.
        /// </summary>
        private bool m_hasCommander = false;
        /// <summary>
        /// Support units taken so far in the current pass, then in the kept placement.
        /// </summary>
        private int m_nbSelectedSupports;
        private int m_supportLimit;
        /// <summary>
        /// Number of shuffled passes; defaults to 3.
        /// </summary>
        private int m_maxVariations;
        private ScenarioLogic m_scenarioLogic;
        private float m_stackWeightLimit;
        private StackLogic m_target;
        #endregion
    }
}
