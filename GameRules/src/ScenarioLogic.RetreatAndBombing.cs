/*
 * Resolves what follows a combat (defender retreat, pursuit and ambush) and the bombing phase for
 * the scenario. ComputeDefRetreat places each defending unit on one of up to three hexes behind it
 * and records (stack, result) pairs in m_retreatResultsList. InitializeRetreatDisplayInfos then
 * merges those pairs into one entry per hex in m_retreatDisplayResult. RetreatEndLogic applies
 * eliminations, settles stacks on their hexes and clears the retreat and pursuit lists, so the
 * three calls must run in that order. ComputePursuit reads the retreat list, so it belongs before
 * RetreatEndLogic. Bombing collects targetable hexes, sums attack points into
 * m_bombingAttackPoints, turns them into a table step and a dice row in m_combatTableResult, and
 * applies defensive losses through m_combatLosses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScenarioConstants;

namespace GameRules
{
    public partial class ScenarioLogic
    {
        #region compute result

        #region Retreat

        /// <summary>
        /// Runs only when the combat table asked for a defender retreat (defRetreat equal to 1),
        /// unless m_retreatDebug is set. Each defending unit is moved into a new single-unit stack
        /// on the first acceptable hex among the straight-back hex and the two flank hexes. Hexes
        /// free of visible enemy ZOC are tried first and ZOC hexes second, at a life-point cost. A
        /// unit that finds no hex loses all its life points.
        /// </summary>
        public void ComputeDefRetreat(List<StackLogic> attackStacks, StackLogic defenseStack)
        {
            // Both lists are cleared before any early return, so a call that ends without a
            // retreat still leaves no results from an earlier combat.
            m_retreatResultsList.Clear();
            m_retreatDisplayResult.Clear();

            if (!m_retreatDebug && (m_combatTableResult.defRetreat != 1 || attackStacks == null))
                return;

            // Only the first attacking stack sets the retreat direction and is used for the ZOC
            // status checks below.
            StackLogic stackAttacking = attackStacks[0];

            if (stackAttacking == null || defenseStack == null || defenseStack.CurrentOccupiedHexagon == null || stackAttacking.CurrentOccupiedHexagon == null)
                return;

            // The retreat direction is taken from the attacker's side of the defending hex, so an
            // attacker that is not adjacent produces no retreat.
            if (stackAttacking.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates) != 1)
                return;

            WBDebug.Log("Retreat !");

            MapOrientation attValidOri = defenseStack.CurrentOccupiedHexagon.GetNeighborLinkByGridCoords(stackAttacking.CurrentOccupiedHexagon.m_gridCoordinates).orientation;
            // Orientations run 0 to 5 around the hex, so adding 3 modulo 6 gives the opposite
            // side: an attacker on side 1 sends the defender out through side 4.
            MapOrientation validRetreatOri = (MapOrientation)(((byte)attValidOri + (int)3) % 6);

            UnitLifeComparer lifeComparer = new UnitLifeComparer(defenseStack);
            List<UnitData> defUnitsList = new List<UnitData>(defenseStack.Units);
            // Units are retreated in the order set by UnitLifeComparer, so units earlier in that
            // order get first choice of the destination hexes and of their capacity.
            defUnitsList.Sort(lifeComparer);

            List<HexagonLogic> hexList = new List<HexagonLogic>();
            // Hexes are tried in list order: straight back first, then the two flanks. A missing
            // neighbour is left out, so the list can hold zero to three hexes.
            HexagonLogic validRetreatHex = defenseStack.CurrentOccupiedHexagon.GetNeighborByOrientation(LogicMap, validRetreatOri);
            if (validRetreatHex != null)
                hexList.Add(validRetreatHex);

            // The flanks are the retreat side minus one (plus 5 modulo 6) and plus one, and the
            // coin flip only decides which flank is tried first. With a retreat side of 4, the
            // flanks are 3 and 5.
            int random = m_impulsionRandom.Next(0, 2);
            MapOrientation randomOri1;
            MapOrientation randomOri2;
            if (random == 0)
            {
                randomOri1 = (MapOrientation)(((byte)validRetreatOri + 5) % 6);
                randomOri2 = (MapOrientation)(((byte)validRetreatOri + 1) % 6);
            }
            else
            {
                randomOri1 = (MapOrientation)(((byte)validRetreatOri + 1) % 6);
                randomOri2 = (MapOrientation)(((byte)validRetreatOri + 5) % 6);
            }

            HexagonLogic semiRetreatHex1 = defenseStack.CurrentOccupiedHexagon.GetNeighborByOrientation(LogicMap, randomOri1);
            HexagonLogic semiRetreatHex2 = defenseStack.CurrentOccupiedHexagon.GetNeighborByOrientation(LogicMap, randomOri2);
            if (semiRetreatHex1 != null)
                hexList.Add(semiRetreatHex1);
            if (semiRetreatHex2 != null)
                hexList.Add(semiRetreatHex2);

            // These dictionaries hold the weight and special-unit count each destination hex will
            // carry as units arrive. Retreating units go into separate new stacks rather than into
            // the stack already on the hex, so that stack's own figures would miss them.
            // RetreatFakeCanAddUnit is given these running totals instead.
            Dictionary<HexagonLogic, float> hexStackWeightDic = new Dictionary<HexagonLogic, float>();
            Dictionary<HexagonLogic, int> hexStackSpeciaUnitDic = new Dictionary<HexagonLogic, int>();

            float currentStackWeight = 0f;
            int currentSpecialUnitsCount = 0;

            foreach (HexagonLogic hex in hexList)
            {
                HexagonLogic currHex = hex;

                if (currHex.StackLogic != null)
                {
                    // An occupied hex starts from its stack's current weight and special count,
                    // and an empty hex starts from zero.
                    currentStackWeight = currHex.StackLogic.GetStackWeight();
                    currentSpecialUnitsCount = currHex.StackLogic.GetSpecialUnitsCount();
                }
                else
                {
                    currentStackWeight = 0f;
                    currentSpecialUnitsCount = 0;
                }

                hexStackWeightDic.Add(currHex, currentStackWeight);
                hexStackSpeciaUnitDic.Add(currHex, currentSpecialUnitsCount);
            }

            bool retreatToken = false;
            // Each unit goes through up to three stages: a hex free of ZOC, then any reachable hex
            // with a ZOC penalty, then elimination.
            foreach (UnitData def_unit in defUnitsList)
            {
                bool unitRetreated = false;

                foreach (HexagonLogic hex in hexList)
                {
                    HexagonLogic currHex = hex;

                    // First pass: the hex must be empty or able to take the unit under the running
                    // totals. It must also lie outside any visible enemy ZOC for the defender's
                    // faction, and the unit's normal movement must cover the cost of entering it.
                    if ((currHex.StackLogic == null ||
                        (currHex.StackLogic != null && RetreatFakeCanAddUnit(def_unit, currHex.StackLogic, hexStackWeightDic[currHex], hexStackSpeciaUnitDic[currHex])))
                        && !currHex.IsHexagonVisibleZoc(defenseStack.GetStackFaction()) && defenseStack.GetUnitNormalMovement(def_unit, false) >= defenseStack.GetEnterHexagonPMCostByHex(def_unit, currHex))
                    {
                        // Each retreating unit gets its own stack on the destination hex, even
                        // when other units already retreated there. InitializeRetreatDisplayInfos
                        // and RetreatEndLogic later merge stacks that share a hex.
                        StackLogic logicStack = new StackLogic(this, currHex);

                        // The unit's coordinates are set before it leaves the defending stack,
                        // because the step after this loop reads Units[0].Coordinates to move the
                        // whole defending stack.
                        def_unit.Coordinates = currHex.m_gridCoordinates;
                        defenseStack.RemoveUnit(def_unit);
                        logicStack.AddUnit(def_unit);

                        // Add logicStack to the Stack List, we'll remove it later if it was just a fake stack needed to compute the retreat
                        m_stacks.Add(logicStack);

                        // The new stack, and any stack already on the hex, is turned to face the
                        // hex the defender left.
                        MapOrientation retreatOri = currHex.GetOrientationByHexagonFacing(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates);
                        logicStack.SetOrientation(retreatOri);
                        if (currHex.StackLogic != null)
                        {
                            currHex.StackLogic.SetOrientation(retreatOri);
                        }

                        WBDebug.Log("RetreatResult.Move");

                        m_retreatResultsList.Add(new KeyValuePair<StackLogic, RetreatResult>(logicStack, RetreatResult.Move));
                        // The unit's weight is read through defenseStack and its special status
                        // through logicStack. A weight of 0 marks a special unit, the same test
                        // RetreatFakeCanAddUnit uses.
                        hexStackWeightDic[currHex] = hexStackWeightDic[currHex] + defenseStack.GetUnitWeight(def_unit);
                        if (logicStack.GetUnitWeight(def_unit) == 0)
                        {
                            hexStackSpeciaUnitDic[currHex] = hexStackSpeciaUnitDic[currHex] + 1;
                        }
                        unitRetreated = true;

                        WBDebug.Log("Unit : " + def_unit.ExcelId + ", retreating at : " + currHex.m_gridCoordinates.PrintString() + " !");
                        break;
                    }
                }

                if (unitRetreated)
                    continue;

                // Second pass, reached only when no hex free of ZOC fitted: the same capacity and
                // movement tests apply, but enemy ZOC is allowed.
                foreach (HexagonLogic hex in hexList)
                {
                    HexagonLogic currHex = hex;

                    if ((currHex.StackLogic == null ||
                        (currHex.StackLogic != null && RetreatFakeCanAddUnit(def_unit, currHex.StackLogic, hexStackWeightDic[currHex], hexStackSpeciaUnitDic[currHex])))
                        && defenseStack.GetUnitNormalMovement(def_unit, false) >= defenseStack.GetEnterHexagonPMCostByHex(def_unit, currHex))
                    {
                        StackLogic logicStack = new StackLogic(this, currHex);

                        def_unit.Coordinates = currHex.m_gridCoordinates;
                        defenseStack.RemoveUnit(def_unit);
                        logicStack.AddUnit(def_unit);

                        m_stacks.Add(logicStack);

                        MapOrientation retreatOri = currHex.GetOrientationByHexagonFacing(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates);
                        logicStack.SetOrientation(retreatOri);
                        if (currHex.StackLogic != null)
                        {
                            currHex.StackLogic.SetOrientation(retreatOri);
                        }

                        // ZOC retreat penalty during battle
                        def_unit.CurrentLifePoint = def_unit.CurrentLifePoint - ParametersData.GetParameterInt(m_battleName + "FLPZOC001", 1);
                        // The life-point loss comes from the battle parameter with suffix
                        // FLPZOC001 and is applied before the status is recomputed. A unit can
                        // therefore die from the ZOC penalty alone, and it is then recorded as
                        // ZocDeath rather than ZocHit.
                        stackAttacking.ComputeUnitStatus(def_unit);

                        if (def_unit.CurrentLifePoint <= 0 || def_unit.Status == UnitStatus.Eliminated)
                        {
                            m_retreatResultsList.Add(new KeyValuePair<StackLogic, RetreatResult>(logicStack, RetreatResult.ZocDeath));
                        }
                        else
                        {
                            m_retreatResultsList.Add(new KeyValuePair<StackLogic, RetreatResult>(logicStack, RetreatResult.ZocHit));
                        }

                        // A unit killed by the penalty still counts toward the hex's running
                        // weight, because it stays in its new stack until RetreatEndLogic removes
                        // eliminated units.
                        hexStackWeightDic[currHex] = hexStackWeightDic[currHex] + defenseStack.GetUnitWeight(def_unit);
                        if (logicStack.GetUnitWeight(def_unit) == 0)
                        {
                            hexStackSpeciaUnitDic[currHex] = hexStackSpeciaUnitDic[currHex] + 1;
                        }

                        unitRetreated = true;

                        WBDebug.Log("Unit : " + def_unit.ExcelId + ", retreating in Zoc at : " + currHex.m_gridCoordinates.PrintString() + " !");
                        break;
                    }
                }

                if (unitRetreated)
                    continue;

                // No hex was reachable. The unit stays in defenseStack with zero life points and
                // is removed by RetreatEndLogic through the Surrender entry added for that stack.
                def_unit.CurrentLifePoint = 0;

                // Only one Surrender entry is added for the defending stack, however many units
                // fail. retreatToken also tells the code after the loop that the stack does not
                // retreat as a whole.
                if (!retreatToken)
                {
                    retreatToken = true;
                    m_retreatResultsList.Add(new KeyValuePair<StackLogic, RetreatResult>(defenseStack, RetreatResult.Surrender));
                }

                WBDebug.Log("Unit : " + def_unit.ExcelId + ", couldn't retreat and died !");
            }

            // if at least one unit was able to retreat, the entire stack must retreat
            if (!retreatToken)
            {
                // remove the last retreat result and remove the fake stack
                KeyValuePair<StackLogic, RetreatResult> lastRetreatResult = m_retreatResultsList[m_retreatResultsList.Count - 1];
                // Every unit found a hex here. The stack made for the last unit is dissolved: its
                // units rejoin defenseStack, which leaves its old hex and takes over that unit's
                // hex. Units that went to other hexes keep their own new stacks.
                m_retreatResultsList.Remove(lastRetreatResult);
                lastRetreatResult.Key.RemoveZoc();
                m_stacks.Remove(lastRetreatResult.Key);

                // get back all units from fake stack
                StackLogic tempStack = lastRetreatResult.Key;
                defenseStack.AddUnits(tempStack.Units);
                defenseStack.CurrentOccupiedHexagon.StackLogic = null;//on remet à vide l'hex actuel ou l'on va mettre la pile orientée dans le sens opposé de l'attaque
                // The new hex is the one stored in the first returned unit's Coordinates. The
                // hex's StackLogic is assigned later by RetreatEndLogic if it is still empty.
                defenseStack.CurrentOccupiedHexagon = LogicMap.GetHexagonByGridCoord(tempStack.Units[0].Coordinates);

                // The defending stack inherits the dissolved stack's result, so a ZocHit or
                // ZocDeath of that last unit is shown for the whole stack.
                m_retreatResultsList.Add(new KeyValuePair<StackLogic, RetreatResult>(defenseStack, lastRetreatResult.Value));
            }
            else
            {
                // At least one unit surrendered, so the defenseStack entry is moved to the end of
                // the list. InitializeRetreatDisplayInfos walks the list from the end, which puts
                // the defending stack first in m_retreatDisplayResult.
                int uIndex = -1;
                foreach (KeyValuePair<StackLogic, RetreatResult> retreatResult in m_retreatResultsList)
                {
                    if (retreatResult.Key == defenseStack)
                    {
                        uIndex = m_retreatResultsList.IndexOf(retreatResult);
                        break;
                    }
                }

                if (uIndex != -1)
                {
                    KeyValuePair<StackLogic, RetreatResult> retreatRes = m_retreatResultsList[uIndex];
                    m_retreatResultsList.Remove(retreatRes);
                    m_retreatResultsList.Add(retreatRes);
                }
            }
        }

        /// <summary>
        /// Capacity is checked against the weight and special count passed in rather than the
        /// stack's own, so callers can include units already sent to the hex in separate stacks. An
        /// empty toStack is accepted at once, whatever those totals are. With a limit of 3 and a
        /// running weight of 2, a unit of weight 1 fits (3 &lt;= 3) but one of weight 2 does not. A
        /// weight-0 unit with a sub-limit of 1 and one special already counted is refused (2 &gt;
        /// 1).
        /// </summary>
        public bool RetreatFakeCanAddUnit(UnitData unit, StackLogic toStack, float currentStackWeight, int currentSpecialUnitsCount)
        {
            // Si la pile est vide, pas de problème.
            if (toStack.Units.Count == 0)
            {
                return true;
            }

            // Si l'ajout d'unité dans les piles n'est pas activé, impossible d'ajouter de nouvelles unités.
            if (!StackingActivated)
            {
                return false;
            }

            // Une pile doit être composée d'unité de même camp
            if (toStack.GetStackFaction() != toStack.GetUnitFaction(unit))
            {
                return false;
            }

            // Le nombre d'unité max que peut contenir une pile
            int stackLimit = GetMaxStackLimitForFaction(toStack.GetStackFaction());
            // Le nombre d'unité spéciales que peut contenir une pile
            int specialUnitsSubLimit = GetMaxStackSpecialUnitsLimitForFaction(toStack.GetStackFaction());

            int unitWeight = toStack.GetUnitWeight(unit);
            bool isSpecialUnit = unitWeight == 0;

            if (currentStackWeight + unitWeight <= stackLimit && (!isSpecialUnit || (currentSpecialUnitsCount + 1 <= specialUnitsSubLimit)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the raw (stack, result) pairs into one display entry per hex. The first stack
        /// processed for a hex becomes its destination, and later stacks on that hex are merged
        /// into it and removed from Stacks, so afterwards each hex holds one retreat stack.
        /// </summary>
        public void InitializeRetreatDisplayInfos()
        {
            m_retreatDisplayResult.Clear();

            Dictionary<MapCoordinate, RetreatResultAnimation> retreatDicByHexs = new Dictionary<MapCoordinate, RetreatResultAnimation>();

            if (m_retreatResultsList.Count > 0)
            {
                // result are sorted by importance, if a retreated unit died we will get 2 refs on the same stack
                for (int i = m_retreatResultsList.Count - 1; i >= 0; --i)
                {
                    KeyValuePair<StackLogic, RetreatResult> retreatResult = m_retreatResultsList[i];
                    StackLogic stackToRetreat = retreatResult.Key;
                    RetreatResult action = retreatResult.Value;

                    // Grouping is by coordinates, not by stack reference, so separate stacks that
                    // retreated to the same hex share a single entry.
                    if (!retreatDicByHexs.ContainsKey(stackToRetreat.GetCoordinates()))
                    {
                        RetreatResultAnimation res = new RetreatResultAnimation();
                        res.m_retreatAction = action;
                        // A ZocDeath is shown as ZocHit when the hex already holds a stack. Only
                        // the first result processed for a hex goes through this change.
                        if (stackToRetreat.CurrentOccupiedHexagon.StackLogic != null && action == RetreatResult.ZocDeath)
                        {
                            res.m_retreatAction = RetreatResult.ZocHit;
                        }
                        res.m_destinationOrientation = stackToRetreat.GetOrientation();
                        m_retreatDisplayResult.Add(new KeyValuePair<StackLogic, RetreatResultAnimation>(stackToRetreat, res));
                        retreatDicByHexs.Add(stackToRetreat.GetCoordinates(), res);
                    }
                    else
                    {
                        RetreatResultAnimation retreatResultAnimation = retreatDicByHexs[stackToRetreat.GetCoordinates()];
                        // The shown action becomes the RetreatResult with the larger underlying
                        // value, so enum order decides which result wins for a shared hex. This
                        // can raise the action back to ZocDeath after the change above.
                        retreatResultAnimation.m_retreatAction =  (RetreatResult) Math.Max((int)retreatResultAnimation.m_retreatAction, (int)action);
                        // The destination stack is found through the animation object, which is
                        // the same instance stored in retreatDicByHexs.
                        KeyValuePair<StackLogic, RetreatResultAnimation> currRetreatKeyAnimPair = m_retreatDisplayResult.Find(kp => kp.Value == retreatResultAnimation);
                        StackLogic destinationStackLogic = currRetreatKeyAnimPair.Key;

                        WBDebug.Log("*** destinationStackLogic " + destinationStackLogic.Units[0].ExcelId + " status " + destinationStackLogic.Units[0].UnitState);
                        // Units move into the first stack recorded for the hex. The emptied stack
                        // drops its ZOC and leaves Stacks, but its raw entry stays in
                        // m_retreatResultsList until RetreatEndLogic clears it.
                        destinationStackLogic.AddUnits(stackToRetreat.Units);
                        stackToRetreat.RemoveZoc();
                        stackToRetreat.Units.Clear();
                        this.Stacks.Remove(stackToRetreat);
                        // soulder deux piles avec le meme hexagone
                    }
                }
            }

            // log results
            foreach (KeyValuePair<StackLogic, RetreatResultAnimation> retreatResult in m_retreatDisplayResult)
            {
                string msg = "";
                msg += "*** Retreat infos *** \n";
                msg += "coord " + retreatResult.Key.GetCoordinates() + "\n";
                msg += "ori " + retreatResult.Value.m_destinationOrientation + "\n";
                msg += "action " + retreatResult.Value.m_retreatAction + "\n";
                WBDebug.Log(msg);
            }
        }

        /// <summary>
        /// Applies the shown results: it removes eliminated units, settles each stack onto its hex,
        /// updates borders and clears the retreat and pursuit lists. It returns the stacks that
        /// were already on a destination hex and absorbed a retreating stack.
        /// </summary>
        public List<StackLogic> RetreatEndLogic()
        {
            List<StackLogic> attackingStacks = new List<StackLogic>();
            List<MapCoordinate> retreatCoords = new List<MapCoordinate>();
            foreach (KeyValuePair<StackLogic, RetreatResultAnimation> retreatResultPair in m_retreatDisplayResult)
            {
                StackLogic myStack = retreatResultPair.Key;
                if (myStack != null && myStack.Units != null && myStack.Units.Count > 0 && myStack.CurrentOccupiedHexagon != null)
                {
                    // Each hex coordinate is collected once for the border update at the end.
                    if(!retreatCoords.Contains(myStack.CurrentOccupiedHexagon.m_gridCoordinates))
                        retreatCoords.Add(myStack.CurrentOccupiedHexagon.m_gridCoordinates);

                    // The loop runs over a copy, so it is unaffected if KillLogicUnitInStack
                    // changes myStack.Units.
                    List<UnitData> units = new List<UnitData>(myStack.Units);
                    foreach (UnitData unit in units)
                    {
                        // compute unit status before photonService removes it
                        myStack.ComputeUnitStatus(unit);
                        // Life points were lowered in ComputeDefRetreat (ZOC penalty, or set to 0
                        // on surrender) without removing units. This is where those units are
                        // actually killed.
                        if (unit.CurrentLifePoint <= 0 || unit.Status == UnitStatus.Eliminated)
                        {
                            KillLogicUnitInStack(unit, myStack);
                        }
                    }
                }
                
                // A stack emptied by the kills above is skipped.
                if (myStack != null && myStack.Units.Count > 0)
                {
                    if (myStack.CurrentOccupiedHexagon.StackLogic != null)
                    {
                        // Another stack already owns the hex, so the retreating units join it and
                        // take the retreat orientation. The emptied retreat stack is then removed
                        // from Stacks.
                        if (myStack.CurrentOccupiedHexagon.StackLogic != myStack)
                        {
                            StackLogic cleanStackLogic = myStack.CurrentOccupiedHexagon.StackLogic;
                            cleanStackLogic.AddUnits(myStack.Units);
                            cleanStackLogic.SetOrientation(retreatResultPair.Value.m_destinationOrientation);
                            cleanStackLogic.UpdateZoc();
                            attackingStacks.Add(cleanStackLogic);
                            myStack.RemoveZoc();
                            myStack.Units.Clear();
                            this.Stacks.Remove(myStack);
                        }
                    }
                    else
                    {
                        // An unowned hex is claimed by the retreat stack. This also covers a
                        // defending stack that changed hex in ComputeDefRetreat.
                        myStack.CurrentOccupiedHexagon.StackLogic = myStack;
                        myStack.UpdateZoc();
                    }
                }
            }

            // Borders are updated for every hex retreated into, for the faction that ScenarioDatas
            // reports as the enemy.
            UpdateBorder(retreatCoords, ScenarioDatas.GetEnemyFaction());
            m_retreatResultsList.Clear();
            m_retreatDisplayResult.Clear();
            m_pursuitList.Clear();

            return attackingStacks;
        }

        /// <summary>
        /// Picks the units that may advance into the defender's hex. Pursuit is possible when the
        /// defending stack no longer has a hex or when any retreat result exists.
        /// </summary>
        public void ComputePursuit(List<StackLogic> attackStacks, StackLogic defenseStack, HexagonLogic defendingHex)
        {
            // All three pursuit fields are reset first, so when no pursuit is possible
            // m_pursuitStack and m_pursuitHex stay null and the list stays empty.
            this.m_pursuitList.Clear();
            this.m_pursuitStack = null;
            this.m_pursuitHex = null;

            StackLogic stackAttacking = attackStacks[0];

            bool noValidRetreatNextToMe = true;
            bool attStackStepForward = defenseStack != null && defenseStack.CurrentOccupiedHexagon == null;

            bool hasRetreated = m_retreatResultsList.Count > 0;
            if (noValidRetreatNextToMe)
            {
                if (attStackStepForward || hasRetreated)
                {
                    // The stack and hex are set whenever pursuit is possible, even if no unit
                    // qualifies and m_pursuitList stays empty.
                    m_pursuitStack = stackAttacking;
                    m_pursuitHex = defendingHex;

                    foreach (UnitData unit in stackAttacking.Units)
                    {
                        // A unit qualifies when it can pursue, its normal movement covers the cost
                        // of entering defendingHex, and it is among the stack's selected units.
                        bool canPersuitUnitGoToHex = stackAttacking.GetUnitNormalMovement(unit, false) >= stackAttacking.GetEnterHexagonPMCostByHex(unit, defendingHex);
                        if (stackAttacking.CanUnitPursuit(unit) && canPersuitUnitGoToHex != false && stackAttacking.SelectedUnits.Contains(unit))
                        {
                            m_pursuitList.Add(unit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the defender a chance to take life points from adjacent attacking units of
        /// ambushable types. The chance depends on the best unit-type percentage in the defending
        /// stack and on the defending hex's terrain. The number of points lost depends on the
        /// stack's total ambush points and a six-sided roll, and the outcome is written into
        /// m_combatLosses.
        /// </summary>
        public void ComputeAmbush(List<StackLogic> attackStacks, StackLogic defenseStack, CombatAttackStrength attackStrength = CombatAttackStrength.Normal)
        {
            // Get defender ambush
            int totalAmbushPoints = 0;
            foreach (UnitData unit in defenseStack.Units)
            {
                totalAmbushPoints += defenseStack.GetUnitAmbushAttack(unit);
            }

            // The defending stack has no ambush capacity, no need to continue
            if (totalAmbushPoints <= 0)
            {
                return;
            }

            // The highest type percentage among defending units is kept, so one unit of a
            // favourable type is enough.
            float defenseTypePercentage = 0.0f;
            foreach (UnitData unit in defenseStack.Units)
            {
                defenseTypePercentage = Math.Max(GetAmbushPercentageByUnitType(defenseStack.GetUnitType(unit)), defenseTypePercentage);
            }

            List<UnitData> ambushableUnits = new List<UnitData>();
            foreach (StackLogic attackStack in attackStacks)
            {
                // Stacks are examined in list order, and the loop stops at the first stack more
                // than one hex away, so stacks after it are not checked.
                if (attackStack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates) > 1.0f)
                {
                    break;
                }

                // Only selected units of the listed types can be hit.
                List<UnitType> unitTypes = GetAmbushableTypes();
                foreach (UnitData unit in attackStack.SelectedUnits)
                {
                    if (unitTypes.Contains(attackStack.GetUnitType(unit)))
                    {
                        ambushableUnits.Add(unit);
                    }
                }
            }


            // there is no ambuschable unit
            if(ambushableUnits.Count <= 0)
            {
                return;
            }
            // The type and terrain factors are multiplied and scaled to percent: factors of 0.5
            // and 0.5 give 25. The roll runs 0 to 99 and is compared with <=, so rolls 0 to 25 (26
            // of 100) trigger the ambush.
            float finalAmbushPercentage = defenseTypePercentage * GetAmbushPercentageByTerrain(defenseStack.CurrentOccupiedHexagon.m_terrainType) * 100;
            int randAmbushPercentage = m_impulsionRandom.Next(0, 100);


            if (randAmbushPercentage <= finalAmbushPercentage)
            {
                // The ambush is flagged once the roll succeeds, even if ambushValue later turns
                // out to be 0 and no point is lost.
                m_combatLosses.hasAmbushOccured = true;

                // Determine ambush value
                int ambushResult = m_impulsionRandom.Next(1, 7);
                // Up to five thresholds are read from ids AMCATT001 to AMCATT005. The first zero
                // ends the list, and threshCount becomes the index of the last non-zero value.
                // With 3, 6, 10 then 0, threshCount is 2; with no zero it stays 4; a zero first
                // value gives -1, so no threshold can match.
                int[] threshList = new int[5];
                int threshCount = 4;
                for(int i = 0; i < 5; ++i)
                {
                    int threshValue = ParametersData.GetParameterInt(m_battleName + "AMCATT" + (i + 1).ToString("000"), 0);
                    if (threshValue == 0)
                    {
                        threshCount = i - 1;
                        break;
                    }
                    threshList[i] = threshValue;
                }

                int ambushValue = 0;
                // Searching from the last threshold down, the first one not above
                // totalAmbushPoints sets i, and 1 + i is passed when reading the AMCACT id for the
                // roll. With thresholds 3, 6, 10 and 7 points, 10 fails and 6 matches at i = 1,
                // reading with 2. Below every threshold, ambushValue stays 0.
                for (int i = threshCount; i >= 0; --i)
                {
                    if(totalAmbushPoints >= threshList[i])
                    {
                        ambushValue = ParametersData.GetParameterInt(m_battleName + "AMCACT" + ambushResult.ToString("000"), 1 + i);
                        break;
                    }
                }

                int currAmbush = ambushValue;
                int attulostunits = 0;
                List<UnitData> losingUnits = new List<UnitData>();
                // Each ambush point takes one life point from a randomly chosen ambushable unit,
                // so a unit can be hit again until it is eliminated. It then leaves the pool and
                // is killed in whichever attacking stack holds it. The loop ends when the points
                // run out or no unit remains.
                while(ambushableUnits.Count > 0 && currAmbush > 0)
                {
                    int randUnit = m_impulsionRandom.Next(0, ambushableUnits.Count);
                    UnitData unit = ambushableUnits[randUnit];

                    unit.CurrentLifePoint -= 1;
                    unit.m_unitImpulsionData.LifePointsLost += 1; ;

                    defenseStack.ComputeUnitStatus(unit);

                    if (unit.CurrentLifePoint <= 0 || unit.Status == UnitStatus.Eliminated)
                    {
                        ambushableUnits.Remove(unit);
                        KillLogicUnitInStacksList(unit, attackStacks);
                        ++attulostunits;
                    }

                    currAmbush = currAmbush - 1;
                }

                // ambush result struct update
                m_combatLosses.attPVLosses += ambushValue - currAmbush;
                // Losses count the points actually applied, ambushValue - currAmbush. With 4
                // points and a single unit eliminated after 2 hits, only 2 are recorded.
                m_combatLosses.attUnitLosses += attulostunits;
                m_combatLosses.ambushPVLosses = ambushValue - currAmbush;
            }
        }

        /// <summary>
        /// Reads the ambushable types as an integer list from the battle's AMCACH001 parameter and
        /// casts each value to UnitType.
        /// </summary>
        public List<UnitType> GetAmbushableTypes()
        {
            List<int> intItemSources = new List<int>();
            List<UnitType> itemSources = new List<UnitType>();
            intItemSources = m_parametersData.GetParameterIntList(BattleName + "AMCACH001", 1);
            foreach (int type in intItemSources)
            {
                itemSources.Add((UnitType)type);
            }

            return itemSources;
        }

        public float GetAmbushPercentageByUnitType(UnitType unitType)
        {
            // The parameter id is built from the type's integer value plus 2, so type 1 reads the
            // id ending AMCACH003.
            return ParametersData.GetParameterFloat(BattleName + "AMCACH00" + ((int)unitType + 2), 1);
        }

        public float GetAmbushPercentageByTerrain(TerrainTypes terrainType)
        {
            // Terrain none returns 0, which makes the ambush percentage 0 in ComputeAmbush. Other
            // terrains are looked up through their suffix in TerrainAmbushEndingExcelId.
            if (terrainType != TerrainTypes.none)
            {
                return ParametersData.GetParameterFloat(BattleName + ParametersConstantsHelper.TerrainAmbushEndingExcelId[terrainType], 1);
            }
            return 0f;
        }

        /// <summary>
        /// Builds display modifiers from m_combatModifiers, copying only type and camp. A zero
        /// value is skipped. A negative value is shown on the opposing camp, so an attack penalty
        /// appears as a defense advantage, and a positive value keeps its camp. A modifier whose
        /// camp stays Invalid is dropped.
        /// </summary>
        public List<ResultModifier> GetResultDisplayModifiers()
        {
            List<ResultModifier> resultModifiers = new List<ResultModifier>();

            foreach (var scenarioLogicModifier in m_combatModifiers)
            {
                ResultModifier currentBtLogicModifier = new ResultModifier();

                if (scenarioLogicModifier.m_value == 0)
                    continue;

                currentBtLogicModifier.m_type = scenarioLogicModifier.m_type;

                if (scenarioLogicModifier.m_value < 0)
                {
                    if (scenarioLogicModifier.m_camp == CombatCamp.Attack)
                    {
                        currentBtLogicModifier.m_camp = CombatCamp.Defense;
                    }
                    else if (scenarioLogicModifier.m_camp == CombatCamp.Defense)
                    {
                        currentBtLogicModifier.m_camp = CombatCamp.Attack;
                    }
                }
                else
                {
                    if (scenarioLogicModifier.m_camp == CombatCamp.Attack)
                    {
                        currentBtLogicModifier.m_camp = CombatCamp.Attack;
                    }
                    else if (scenarioLogicModifier.m_camp == CombatCamp.Defense)
                    {
                        currentBtLogicModifier.m_camp = CombatCamp.Defense;
                    }
                }

                // invalid modifier
                if (currentBtLogicModifier.m_camp == CombatCamp.Invalid)
                    continue;

                resultModifiers.Add(currentBtLogicModifier);
            }

            return resultModifiers;
        }

        public float GetAttackingLossesPercent()
        {
            // Percent of the attacker's starting life points lost: 3 lost of 12 gives 25.
            return ((m_combatLosses.attPVLosses * 100) / m_combatLosses.attTotalPVAtStart);
        }

        public float GetDefendingLossesPercent()
        {
            // Same ratio for the defender. After ComputeBombingLosses, defTotalPVAtStart holds the
            // stack's life points from before the bombing.
            return ((m_combatLosses.defPVLosses * 100) / m_combatLosses.defTotalPVAtStart);
        }
        #endregion

        #region Bombing
        /*
         * Utilisable une fois par tour au maximum, le bombardement peut être initié par chaque camp.
         * 
         * Chaque type d'unité d'artillerie doit atteindre une portée avec une valeur basée sur son statu offensive+défensive :
         * Exemple : la 22nd AD à un status combiné de 4 
         *   1/2 portée si < = 3 hex
         *   Portée d'avions
         * La logique veut que les bombardements de navires et d'artillerie se basent sur une ligne de visibilité
         * Les avions, eux pourrait bien bombarder même si aucune unité ennemies n'est visible.
         * La ligne d'attaque est droites, les pertes par ennemi sont par hex
        */
        public int BombingAttackPoints { get { return m_bombingAttackPoints; } }

        /// <summary>
        /// Collects every hex the active faction can bomb, without duplicates. The faction's
        /// parameter (SUP003 for Blue, SUP004 for Red) limits the sources: 3 skips air bombing, 2
        /// skips artillery and naval bombing, and any other value allows both. Any other active
        /// faction throws NotImplementedException.
        /// </summary>
        public List<HexagonLogic> GetBombableHexs()
        {
            List<HexagonLogic> hexList = new List<HexagonLogic>();

            int stopRule4Index;
            switch (ScenarioDatas.ActiveFaction)
            {
                case Faction.Blue:
                    stopRule4Index = Parameter.Instance.GetInt(ScenarioDatas.ExcelId + "SUP003", 1);
                    break;
                case Faction.Red:
                    stopRule4Index = Parameter.Instance.GetInt(ScenarioDatas.ExcelId + "SUP004", 1);
                    break;
                default:
                    throw new NotImplementedException("The ScenarioDatas have no faction.");
            }

            if (stopRule4Index != 3)
            {
                // Air bombing
                List<AirUnitLogic> bombingAirUnitLogics = GetAirUnits(StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.Bombing);

                // Air bombing needs at least one friendly, available bombing air unit and a
                // remaining activation point.
                if (bombingAirUnitLogics.Count > 0 && ActivationPoints > 0)
                {
                    List<StackLogic> attackableEnemyStackLogics = GetStacks(StackGetterFlags.Enemy);

                    foreach (StackLogic attackableEnemyStackLogic in attackableEnemyStackLogics)
                    {
                        StackVisibility stackVisibility = attackableEnemyStackLogic.GetStackVisibilityByEnemy();

                        // Only identified or partly identified enemy stacks are offered as air
                        // targets.
                        if (stackVisibility == StackVisibility.Identified || stackVisibility == StackVisibility.PartlyIdentified)
                        {
                            // Some units can't bomb the hexagon
                            List<AirUnitLogic> restrictedAirUnitLogics = GetAirUnitsRestricted(bombingAirUnitLogics, attackableEnemyStackLogic.CurrentOccupiedHexagon.m_gridCoordinates);

                            // The hex is added only if at least one air unit remains after
                            // GetAirUnitsRestricted filters by the target coordinates.
                            if (restrictedAirUnitLogics.Count > 0)
                            {
                                if (!hexList.Contains(attackableEnemyStackLogic.CurrentOccupiedHexagon))
                                {
                                    hexList.Add(attackableEnemyStackLogic.CurrentOccupiedHexagon);
                                }
                            }
                        }
                    }
                }
            }

            if (stopRule4Index != 2)
            {
                // Artilley/Naval bombing
                List<StackLogic> friendlyStackLogics = GetStacks(StackGetterFlags.Friendly);

                foreach (StackLogic friendlyStackLogic in friendlyStackLogics)
                {
                    // The selection is trimmed here only to test availability, and
                    // ResetSelectedUnits runs at the end of each iteration.
                    friendlyStackLogic.DeselectUnvailableUnitsForBombing();
                    
                    bool oneUnitCanAttack = false;
                    foreach (UnitData selectedUnit in friendlyStackLogic.SelectedUnits)
                    {
                        // A selected unit can fire if it is already activated or activation points
                        // remain; the expression reduces to Activated || ActivationPoints > 0.
                        if ((selectedUnit.m_unitImpulsionData.Activated || !selectedUnit.m_unitImpulsionData.Activated && ActivationPoints > 0))
                        {
                            oneUnitCanAttack = true;
                            break;
                        }
                    }

                    // add bombing hexagons for the current stack
                    if (oneUnitCanAttack)
                    {
                        // Targetable hexes come from the stack as a whole. The selection check
                        // above only decides whether the stack contributes at all.
                        foreach (HexagonLogic hexLogic in friendlyStackLogic.GetTargetableHexagons())
                        {
                            if(!hexList.Contains(hexLogic))
                                hexList.Add(hexLogic);
                        }
                    }

                    friendlyStackLogic.ResetSelectedUnits();
                }
            }

            return hexList;
        }

        // empiler les units pour tourner les unit frame et pour que ze combat calcult
        // bombadement artillerie sur la table des pertes, séléction des unités
        public List<StackLogic> GetBombingArtilleryStacks(HexagonLogic targetHexagon)
        {
            // Returns each friendly stack that can attack and holds at least one support unit able
            // to range-attack targetHexagon. The break after the first such unit keeps each stack
            // in the list only once.
            List<StackLogic> bombingArtilleryStackLogics = new List<StackLogic>();

            List<StackLogic> stackLogics = GetStacks(StackGetterFlags.Friendly);
            foreach (StackLogic stackLogic in stackLogics)
            {
                if (stackLogic.CanStackAttack())
                {
                    foreach (UnitData unit in stackLogic.Units)
                    {
                        if (stackLogic.IsUnitSupport(unit) && stackLogic.CanUnitRangeAttackHex(unit, targetHexagon))
                        {
                            bombingArtilleryStackLogics.Add(stackLogic);
                            break;                            // all artillery and naval units can bomb
                        }
                    }
                }
            }

            return bombingArtilleryStackLogics;
        }

        // Attack Strenght main table
        public float GetBombingAttackPoints(List<StackLogic> attackStacks, List<AirUnitLogic> airUnits, StackLogic defenseStack)
        {
            // Sums the normal attack of every selected unit in the attacking stacks, scaled by
            // distance against range, plus the bombing value of every selected air unit.
            float result = 0.0f;

            foreach (StackLogic attackStack in attackStacks)
            {
                foreach (UnitData unit in attackStack.SelectedUnits)
                {
                    float output = attackStack.GetUnitNormalAttack(unit, false);
                    float range = attackStack.GetUnitAttackRange(unit);
                    float distance = attackStack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates);

                    // Adjacent units keep full attack. Beyond one hex, distance/range above 2/3
                    // multiplies by the unit's parameter 49, above 1/3 by parameter 50, and
                    // otherwise full attack applies. With range 9, distance 2 (0.22) is full, 4
                    // (0.44) uses 50, and 7 (0.78) uses 49.
                    if (distance > 1.0f)
                    {
                        if (distance / range > (2.0f / 3.0f))
                            output *= ParametersData.GetParameterFloat(unit.ExcelId, 49);
                        else if (distance / range > (1.0f / 3.0f))
                            output *= ParametersData.GetParameterFloat(unit.ExcelId, 50);
                    }

                    result += output;
                }
            }

            foreach(AirUnitLogic airUnit in airUnits)
            {
                if(airUnit.Selected)result += airUnit.GetBombingValue();
            }

            return result;
        }

        /// <summary>
        /// The air part of GetBombingAttackPoints on its own: only selected air units count.
        /// </summary>
        public float GetAirBombingAttackPoints(List<AirUnitLogic> airUnits)
        {
            float result = 0.0f;

            foreach(AirUnitLogic selectedAirUnit in airUnits)
            {
                if (selectedAirUnit.Selected)result += selectedAirUnit.GetBombingValue();
            }

            return result;
        }

        public void ComputeBombingAttackPoints(List<StackLogic> attackStacks, List<AirUnitLogic> airUnits, StackLogic defenseStack)
        {
            // The float total is truncated to int, so 12.9 points become 12 before GetBombingStep
            // classifies them.
            m_bombingAttackPoints = (int)GetBombingAttackPoints(attackStacks, airUnits, defenseStack);
            WBDebug.Log("m_bombingAttackPoints : " + m_bombingAttackPoints);
        }

        public void ComputeBombingRollDice()
        {
            m_diceRoll = GetCombatRollDice();
            WBDebug.Log("m_diceRoll : " + m_diceRoll);
        }

        /// <summary>
        /// Returns the first step from 1 to 10 whose min and max, read with 0 and 1 from that
        /// step's parameter id, contain the points. If step 3 covers 5 to 8, then 6 points give
        /// step 3. Points outside every range fall back to step 10.
        /// </summary>
        public int GetBombingStep(int bombingAttackPoints)
        {
            int step = 0;

            for (int i = 1; i <= 10; ++i)
            {
                string excelId = m_battleName + ParametersConstantsHelper.BombingStepExcelId[i];
                int mini = ParametersData.GetParameterInt(excelId, 0);
                int maxi = ParametersData.GetParameterInt(excelId, 1);

                if (bombingAttackPoints >= mini && bombingAttackPoints <= maxi)
                {
                    step = i;
                    break;
                }
            }

            if (step == 0)
                step = 10;

            return step;
        }

        /// <summary>
        /// Reads m_bombingAttackPoints, so ComputeBombingAttackPoints must run first. It rolls the
        /// dice; the roll picks the parameter id and the bombing step picks the entry through
        /// MainBombingTableColumnDefPVLost. Zero attack points give no defender loss whatever the
        /// table holds. The attacker never loses points or retreats from bombing.
        /// </summary>
        public void ComputeBombingMainTableResult()
        {
            ComputeBombingRollDice();
            
            m_combatTableResult = new MainCombatTableResult();

            int bombingStep = GetBombingStep(m_bombingAttackPoints);
            string excelId = m_battleName + ParametersConstantsHelper.MainBombingEndingExcelId[m_diceRoll];

            m_combatTableResult.attPVToLose = 0;
            m_combatTableResult.attRetreat = 0;
            if (m_bombingAttackPoints == 0)
                m_combatTableResult.defPVToLose = 0;
            else
                m_combatTableResult.defPVToLose = ParametersData.GetParameterInt(excelId, (int)ParametersConstantsHelper.MainBombingTableColumnDefPVLost[bombingStep]);
            m_combatTableResult.attRetreat = 0;

            WBDebug.Log("bombingStep : " + bombingStep + " / m_combatTableResult.defPVToLose : " + m_combatTableResult.defPVToLose);
        }

        /// <summary>
        /// Applies bombing losses to the single defending stack. The top unit is stored before any
        /// change, m_combatLosses is reset, and the starting life total is recorded before
        /// ComputeCombatDefendingLossesRandom runs. LostUnitPoint then receives the points lost
        /// together with the defender's faction.
        /// </summary>
        public void ComputeBombingLosses(StackLogic defenseStack)
        {
            m_stackToUpdate = new List<StackLogic>();

            m_stackToUpdate.Add(defenseStack);

            foreach (StackLogic stackTarget in m_stackToUpdate)
                stackTarget.StoreTopUnitForAnimations();

            m_combatLosses = new CombatLosses();
            Faction defenseFaction = defenseStack.GetStackFaction();
            m_combatLosses.defTotalPVAtStart = defenseStack.GetStackTotalLifePoints();

            ComputeCombatDefendingLossesRandom(defenseStack);

            LostUnitPoint(m_combatLosses.defPVLosses, defenseFaction);
        }

        /// <summary>
        /// Clears the previous selection, then selects in stack order each artillery or naval unit
        /// that can attack and can range-attack targetHexagon, until activationLimit units are
        /// chosen. With the default limit every qualifying unit is selected, and a limit of 0
        /// selects none.
        /// </summary>
        public void SelectBombingUnits(StackLogic stack, HexagonLogic targetHexagon, int activationLimit = int.MaxValue)
        {
            stack.SelectedUnits.Clear();

            foreach (UnitData unit in stack.Units)
            {
                if ((stack.IsUnitArtillery(unit) || stack.IsUnitNaval(unit)) && stack.CanUnitAttack(unit) && stack.CanUnitRangeAttackHex(unit, targetHexagon))
                {
                    if (activationLimit > 0)
                    {
                        stack.SelectedUnits.Add(unit);
                        --activationLimit;
                    }
                }
            }
        }
        #endregion Bombing

        #endregion compute result

        public List<string> RandomLogs
        {
            get { return m_randomLogs; }
        }

        public void AddLogForDebugRandom(string log)
        {
            // The list is created on the first call even when DEBUG_RANDOM_NETWORK is off, so
            // RandomLogs is non-null after any call. Entries are stored only when that flag is
            // set.
            if (m_randomLogs == null)
            {
                m_randomLogs = new List<string>();
            }

            if (ApplicationStaticParameters.DEBUG_RANDOM_NETWORK)
            {
                m_randomLogs.Add(log);
            }
        }

        public string GetDebugRandomLogs()
        {
            // Joins the stored logs with a newline after each one, the last included, and returns
            // an empty string when no log list exists.
            string msg = "";
            if (m_randomLogs != null)
            {
                foreach (string log in m_randomLogs)
                {
                    msg = msg + log + "\n";
                }
            }

            return msg;
        }

        public int ControledZoneCountDifference(Faction faction)
        {
            // Blue gets the blue difference; every other faction, not only Red, gets the red
            // difference.
            if(faction == Faction.Blue)
                return m_scenarioData.BlueControledZoneCountDifference;
            else
                return m_scenarioData.RedControledZoneCountDifference;
        }
    }
}
