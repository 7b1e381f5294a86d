/*
 * Computes the odds of a ground combat between the selected units of one or more attacking stacks
 * and a single defending stack, and finds the outer ring of a set of hexes.
 * GetCombatBaseForceRatio sums the units' attack and defense, applying elevation, attack-strength
 * and range factors read per unit from the parameter tables. It rounds the two sums to an
 * attack:defense ratio capped at 8:1 and 1:3. ComputePreCombatModifiedForceRatio stores that
 * ratio, empties and refills the shared m_combatModifiers list through a fixed sequence of
 * modifier methods, and nets the list with GetGlobalRatioModifier. It then shifts the ratio by the
 * net column total into m_modifiedRatio, which ModifiedRatio exposes. Most thresholds and
 * modifiers come from parameter rows whose keys join m_battleName or the scenario ExcelId with a
 * fixed code, read at a given column index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GameRules
{
    public partial class ScenarioLogic
    {
        #region Member Variables

        // CombatTable
        public MainCombatTableResult m_combatTableResult = new MainCombatTableResult();
        public CombatLosses m_combatLosses = new CombatLosses();

        private WBParametersData m_parametersData;

        /// <summary>
        /// Calls Clear on each dictionary rather than replacing it, so any holder of a reference to
        /// these caches sees them empty afterwards.
        /// </summary>
        public void ClearStackLogicDataCaches()
        {
            m_unitWeightDictionary.Clear();
            m_unitFactionDictionary.Clear();
            m_enterHexagonPMCostCache.Clear();
        }

        internal WBRandom m_impulsionRandom;
        internal WBRandom m_weatherRandom;

        private ScenarioData m_scenarioData;

        private ScenarioConstants.SupplyMode m_supplyMode;
        private List<MapCoordinate> m_redSupplyZones;
        private List<MapCoordinate> m_blueSupplyZones;

        private List<StackLogic> m_stacks;

        private bool m_isStackingActivated;
        private int m_activationPoints;

        private List<UnitData> m_unitsListToRemove;

        public DiceProfile m_diceProfile;

        public MapCoordinate m_upCorner;
        public MapCoordinate m_downCorner;

        public int m_startingTurn;
        public int m_endingTurn;
        private int m_turnBeforeChangeRandomWeather;

        public Dictionary<HexagonLogic, int> HexagonAttacked;

        private TBPInfos m_TBPinfos;

        #region support variables

        private List<AirUnitLogic> m_airUnits;
        public int m_maxAntiAircraftRange;
        private Dictionary<string, AirUnitResult> m_airUnitCombatResult;
        private int m_numberOfAirUnitAttacks;

        #endregion

        private int m_endTurn;

        private Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> m_redSupplyHexes;
        private Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> m_blueSupplyHexes;

        // The zones where reinforcements can be placed.
        private List<ReinforcementZone> m_redReinforcementZones;
        private List<ReinforcementZone> m_blueReinforcementZones;

        #endregion

        /// <summary>
        /// Returns the cells of hexList that touch at least one cell outside the set. A null set
        /// gives null and an empty set gives an empty set. A single cell is returned as its own
        /// border, since all six of its neighbours lie outside.
        /// </summary>
        public HashSet<MapCoordinate> GetHexBorder(HashSet<MapCoordinate> hexList)
        {
            HashSet<MapCoordinate> hexagonBorder = new HashSet<MapCoordinate>();
            // A null input returns null, not the empty set created just above, so callers must
            // handle null.
            if (hexList == null) return null;
            MapCoordinate mapCoordinate;
            foreach (MapCoordinate gc in hexList)
            {
                // Indices 0 to 5 cover the six sides of a hexagon. The loop stops at the first
                // neighbour missing from the set, because one outside neighbour is enough to put
                // gc on the border.
                for (int i = 0; i < 6; i++)
                {
                    mapCoordinate = gc.GetNeighborCoordinate(i);
                    if (!hexList.Contains(mapCoordinate))
                    {
                        hexagonBorder.Add(gc);
                        break;
                    }
                }
            }
            return hexagonBorder;
        }

        private int m_weatherCounter = 0;
        private int m_weatherStep = 1;
        private int m_weatherLevel = 1;

        private WeatherMode m_weatherMode = WeatherMode.NoWeather;
        private int m_nbTurnRandomWeather;
        private int m_forcedWeather;
        private int m_currentWeather;
        private int m_nbTurnInBattle;
        private List<MapCoordinate> m_immediateObjectifBlue;
        private List<MapCoordinate> m_immediateObjectifRed;
        private int m_weatherTableIndex = 1;

        private List<MapCoordinate> m_firstCoordinateList = new List<MapCoordinate>();

        private List<MapCoordinate> m_secondCoordinateList = new List<MapCoordinate>();

        private List<OccupationObjectif> m_occupationObjectives = new List<OccupationObjectif>();

        #region Combat

        /// <summary>
        /// Reflects the last call to ComputePreCombatModifiedForceRatio, after the net column shift
        /// has been applied.
        /// </summary>
        public CombatRatio ModifiedRatio
        {
            get { return m_modifiedRatio; }
        }



        /// <summary>
        /// Settable by callers, unlike ModifiedRatio, which has no setter.
        /// </summary>
        public CombatRatio RatioBeforeDCA
        {
            get { return m_ratioBeforeDCA; }
            set { m_ratioBeforeDCA = value; }
        }

        #endregion

        private CombatRatio m_modifiedRatio;

        private CombatRatio m_ratioBeforeDCA;

        private List<StackLogic> m_stackToUpdate;

        /// <summary>
        /// Returns the list object itself, so callers that add or remove entries change
        /// m_stackToUpdate directly.
        /// </summary>
        public List<StackLogic> StacksToUpdate
        {
            get { return m_stackToUpdate; }
        }

        public int m_diceRoll;
        public int m_modifiedRoll;

        private List<int> m_dicesList;

        public int AmbushRatioLoss
        {
            get { return m_AmbushRatioLoss; }
            set { m_AmbushRatioLoss = value; }
        }

        private int m_bombingAttackPoints;

        private List<string> m_randomLogs;

        public bool m_DCAHasBeen = false;


        /// <summary>
        /// Sums the attack of the attackers' selected field units and the defense of every unit in
        /// the defending stack. It then rounds their quotient to a ratio capped at 8:1 for the
        /// attacker and 1:3 for the defender. Example with rounding mode 1: attack 10 against
        /// defense 4 is 2.5, rounded up to 3:1.
        /// </summary>
        public CombatRatio GetCombatBaseForceRatio(List<StackLogic> attackStacks, StackLogic defenseStack, CombatAttackStrength attackStrength = CombatAttackStrength.Normal)
        {
            float combatAttackingStackPart = GetAttackingStackPartRatio(attackStacks, defenseStack, attackStrength);
            float combatDefendingStackPart = GetDefendingStackPartRatio(attackStacks, defenseStack);

            return GetRoundedRatio(combatAttackingStackPart, combatDefendingStackPart, 8, 3);
        }

        /// <summary>
        /// Adds up a base attack over every selected field unit of every attacking stack. Each base
        /// attack is multiplied by per-unit factors read by the unit's ExcelId: one when the
        /// attacker's hexagon is higher, one for Probe or AllOutAssault, and one for firing from
        /// more than one hex away. With isArmouredRatio the base is the unit's armoured attack, or
        /// its normal attack times its armoured converter when the armoured attack is zero.
        /// </summary>
        private float GetAttackingStackPartRatio(List<StackLogic> attackingStacks, StackLogic defenseStack, CombatAttackStrength attackStrength, bool isArmouredRatio = false)
        {
            float combatAttackingStackPart = 0;
            foreach (StackLogic stack in attackingStacks)
            {
                // The elevation difference is taken once per stack, since all its units share its
                // hexagon. Only a strictly positive difference applies the factor below; equal or
                // lower ground leaves the attack unchanged.
                int heightBonusDif = (int)stack.CurrentOccupiedHexagon.m_elevation - (int)defenseStack.CurrentOccupiedHexagon.m_elevation;
                foreach (UnitData unitData in stack.SelectedUnits)
                {
                    // Units for which IsUnitField is false contribute nothing to this sum.
                    if (!stack.IsUnitField(unitData)) continue;

                    float tmpUnitBaseAttack = 0;
                    if (isArmouredRatio)
                    {
                        float tmpArmoured = stack.GetUnitArmouredAttack(unitData);
                        // si l'unité a pas d'attaque blindé on utilise son attaque normale et on lui applique le coeff de 
                        // conversion. Sinon on utilise directement son attaque blindée
                        if (tmpArmoured == 0)
                        {
                            tmpUnitBaseAttack = stack.GetUnitNormalAttack(unitData) * stack.GetUnitArmouredAttackConverter(unitData);
                        }
                        else
                        {
                            tmpUnitBaseAttack = tmpArmoured;
                        }
                    }
                    else
                    {
                        tmpUnitBaseAttack = stack.GetUnitNormalAttack(unitData);
                    }

                    if (heightBonusDif > 0)
                    {
                        tmpUnitBaseAttack *= ParametersData.GetParameterFloat(unitData.ExcelId, 125);
                    }

                    // Normal strength applies no factor. Probe and AllOutAssault each multiply by
                    // their own parameter column.
                    if (attackStrength == CombatAttackStrength.Probe)
                    {
                        tmpUnitBaseAttack *= ParametersData.GetParameterFloat(unitData.ExcelId, 46);
                    }
                    else if (attackStrength == CombatAttackStrength.AllOutAssault)
                    {
                        tmpUnitBaseAttack *= ParametersData.GetParameterFloat(unitData.ExcelId, 47);
                    }

                    // AT Attack : Shot at range
                    float unitAttackRange = stack.GetUnitAttackRange(unitData);
                    float distanceToDefenseStack =
                        stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates);
                    // Adjacent or same-hex targets (distance 1 or less) get no range factor.
                    // Beyond that, distance as a fraction of the unit's range picks the factor.
                    // For range 9: distance 7 gives 0.78 and uses column 49, distance 4 gives 0.44
                    // and uses column 50, and distance 2 gives 0.22 and keeps the full attack.
                    if (distanceToDefenseStack > 1)
                    {
                        if (distanceToDefenseStack / unitAttackRange > 0.666666f)
                        {
                            tmpUnitBaseAttack *= ParametersData.GetParameterFloat(unitData.ExcelId, 49);
                        }
                        else if (distanceToDefenseStack / unitAttackRange > 0.333333f)
                        {
                            tmpUnitBaseAttack *= ParametersData.GetParameterFloat(unitData.ExcelId, 50);
                        }
                    }

                    combatAttackingStackPart += tmpUnitBaseAttack;
                }
            }

            return combatAttackingStackPart;
        }

        /// <summary>
        /// Sums the defense of every unit in the defending stack, selected or not. The armoured
        /// fallback matches the attacking side: armoured defense when non-zero, otherwise normal
        /// defense times the armoured converter. No elevation or range factor is applied on this
        /// side.
        /// </summary>
        private float GetDefendingStackPartRatio(List<StackLogic> attackingStacks, StackLogic defenseStack, bool isArmouredRatio = false)
        {
            float combatDefendingStackPart = 0;

            foreach (UnitData unitData in defenseStack.Units)
            {
                if (isArmouredRatio)
                {
                    float tmpArmoured = defenseStack.GetUnitArmouredDefense(unitData);
                    // si l'unité a pas de défense blindé on utilise sa défense normale et on lui applique le coeff de 
                    // conversion. Sinon on utilise directement sa défense blindée
                    if (tmpArmoured == 0)
                    {
                        combatDefendingStackPart += defenseStack.GetUnitNormalDefense(unitData) * defenseStack.GetUnitArmouredDefenseConverter(unitData);
                    }
                    else
                    {
                        combatDefendingStackPart += tmpArmoured;
                    }
                }
                else
                {
                    combatDefendingStackPart += defenseStack.GetUnitNormalDefense(unitData);
                }
            }

            return combatDefendingStackPart;
        }

        #region Modifiers

        // Compute all combat modifiers in the combat modifier list
        private void ComputeRatioModifiers(List<StackLogic> attackStacks, StackLogic defenseStack, List<AirUnitLogic> airUnits = null, CombatAttackStrength attackStrength = CombatAttackStrength.Normal)
        {
            // The list is shared state emptied at the start of each computation, so modifiers from
            // a previous combat never mix into this one. GetGlobalRatioModifier reads the list
            // once every step below has appended its entries.
            m_combatModifiers.Clear();

            ComputeCombatArmouredModifier(attackStacks, defenseStack, attackStrength);

            ComputeCombatTypeAndTerrainModifier(attackStacks, defenseStack);

            ComputeCombatSupportUnitsInStacksModifiers(attackStacks, defenseStack, airUnits);

            ComputeSoloModeCombatModifier();

            ComputeCommanderCombatModifiers(attackStacks, defenseStack);
            ComputeSpecialUnitsModifiers(attackStacks, defenseStack);

            ComputeFieldDefenseModifier(defenseStack);
            ComputeDividerDefenseModifier(attackStacks, defenseStack);
            ComputeFortificationDefenseModifier(defenseStack);
            ComputeHeightDefenseModifier(attackStacks, defenseStack);

            ComputeJoinFightModifiers(attackStacks, defenseStack);
            ComputeCombinedFightModifiers(attackStacks, defenseStack);

            ComputeEventsModifiers(attackStacks, defenseStack);

            ComputeOrientationDefenseModifier(defenseStack);

        }

        /// <summary>
        /// Nets the modifier list into one column total and one line total: attacker modifiers add
        /// their value and defender modifiers subtract it. Example: an attacker column +2 and a
        /// defender column +3 give a column total of -1. Entries whose impact is neither Column nor
        /// Line, or whose camp is neither Attack nor Defense, are left out.
        /// </summary>
        public GlobalCombatModifier GetGlobalRatioModifier()
        {
            GlobalCombatModifier ratioModsTotal = new GlobalCombatModifier();

            foreach (CombatModifier combatModifier in m_combatModifiers)
            {
                if (combatModifier.m_impact == CombatModifierImpact.Column)
                {
                    if (combatModifier.m_camp == CombatCamp.Attack)
                        ratioModsTotal.m_columnValue += combatModifier.m_value;
                    else if (combatModifier.m_camp == CombatCamp.Defense)
                        ratioModsTotal.m_columnValue -= combatModifier.m_value;
                }
                else if (combatModifier.m_impact == CombatModifierImpact.Line)
                {
                    if (combatModifier.m_camp == CombatCamp.Attack)
                        ratioModsTotal.m_lineValue += combatModifier.m_value;
                    else if (combatModifier.m_camp == CombatCamp.Defense)
                        ratioModsTotal.m_lineValue -= combatModifier.m_value;
                }
            }

            return ratioModsTotal;
        }

        /// <summary>
        /// Computes the base ratio, rebuilds the modifier list and moves the ratio along the scale
        /// 1:3, 1:2, 1:1, 2:1 … 8:1, one step per point of the net column total. A shift that
        /// passes 1:1 carries over from one side of the ratio to the other. The attack end stops at
        /// 8 and the defense end at 3. Only the column total changes the ratio here.
        /// </summary>
        public void ComputePreCombatModifiedForceRatio(List<StackLogic> attackStacks, StackLogic defenseStack,
                                                       List<AirUnitLogic> airUnits = null, CombatAttackStrength attackStrength = CombatAttackStrength.Normal)
        {
            // GetRoundedRatio puts 1 on at least one side in each of its branches, which is why
            // the branches below only test which side exceeds 1.
            m_modifiedRatio = GetCombatBaseForceRatio(attackStacks, defenseStack, attackStrength);

            string plop = m_modifiedRatio.PrintString();

            ComputeRatioModifiers(attackStacks, defenseStack, airUnits, attackStrength);

            GlobalCombatModifier ratioModsTotal = GetGlobalRatioModifier();

            string plop2 = ratioModsTotal.PrintString();

            // A zero column total leaves the base ratio unchanged.
            if (ratioModsTotal.m_columnValue == 0)
            {
            }
            else
            {
                // Attacker-favoured ratio, such as 3:1.
                if (m_modifiedRatio.m_attack > 1)
                {
                    if (ratioModsTotal.m_columnValue > 0)
                    {
                        m_modifiedRatio.m_attack += ratioModsTotal.m_columnValue;
                        if (m_modifiedRatio.m_attack > 8)
                            m_modifiedRatio.m_attack = 8;
                    }
                    else
                    {
                        // Example: 3:1 with a total of -2 gives 1:1. With -4 the attack side would
                        // fall to -1, so the else branch moves the remainder to the defense side.
                        int diff = -ratioModsTotal.m_columnValue;

                        if (m_modifiedRatio.m_attack - diff > 0)
                        {
                            m_modifiedRatio.m_attack -= diff;
                        }
                        else
                        {
                            // Continuing the example: reaching 1:1 uses attack - 1 = 2 of the 4
                            // steps. The remaining 4 - 3 + 1 = 2 go to the defense, giving 1:3
                            // (capped at 3).
                            m_modifiedRatio.m_defense += diff - m_modifiedRatio.m_attack + 1;
                            if (m_modifiedRatio.m_defense > 3)
                                m_modifiedRatio.m_defense = 3;
                            m_modifiedRatio.m_attack = 1;
                        }
                    }
                }
                else if (m_modifiedRatio.m_defense > 1)
                {
                    // Defender-favoured ratio, such as 1:2: a positive total first reduces the
                    // defense side.
                    if (ratioModsTotal.m_columnValue > 0)
                    {
                        if (m_modifiedRatio.m_defense - ratioModsTotal.m_columnValue > 0)
                        {
                            m_modifiedRatio.m_defense -= ratioModsTotal.m_columnValue;
                        }
                        else
                        {
                            // Example: 1:2 with +3 reaches 1:1 after one step and adds the
                            // remaining 3 - 2 + 1 = 2 to the attack, giving 3:1.
                            m_modifiedRatio.m_attack += ratioModsTotal.m_columnValue - m_modifiedRatio.m_defense + 1;
                            if (m_modifiedRatio.m_attack > 8)
                                m_modifiedRatio.m_attack = 8;
                            m_modifiedRatio.m_defense = 1;
                        }
                    }
                    else
                    {
                        int diff = -ratioModsTotal.m_columnValue;

                        // A negative total pushes further toward the defender, capped at 1:3, so
                        // 1:2 with -5 ends at 1:3.
                        m_modifiedRatio.m_defense += diff;
                        if (m_modifiedRatio.m_defense > 3)
                            m_modifiedRatio.m_defense = 3;
                    }
                }
                else
                {
                    // Even ratio 1:1: a positive total goes straight to the attack side (+2 gives
                    // 3:1) and a negative one to the defense side (-1 gives 1:2).
                    if (ratioModsTotal.m_columnValue > 0)
                    {
                        m_modifiedRatio.m_attack += ratioModsTotal.m_columnValue;
                        if (m_modifiedRatio.m_attack > 8)
                            m_modifiedRatio.m_attack = 8;
                    }
                    else
                    {
                        int diff = -ratioModsTotal.m_columnValue;

                        m_modifiedRatio.m_defense += diff;
                        if (m_modifiedRatio.m_defense > 3)
                            m_modifiedRatio.m_defense = 3;
                    }
                }
            }
        }

        /// <summary>
        /// Turns two strength sums into an attack:defense ratio with 1 on the weaker side. The
        /// stronger side is rounded by the scenario's rounding mode and capped at maxAttack or
        /// maxDefense. Equal sums fall into the defender branch and give 1:1. When both sums are
        /// zero or less, the defense test comes first, so the result is maxAttack:1.
        /// </summary>
        private CombatRatio GetRoundedRatio(float attackRatio, float defenseRatio, int maxAttack = 8, int maxDefense = 3)
        {
            // Mode 1 rounds in the attacker's favour (attack up, defense down) and mode 2 in the
            // defender's favour; mode 3 and any other value use WBMath.Round. With attack 10 and
            // defense 4, mode 1 gives 3:1 and mode 2 gives 2:1. With attack 4 and defense 10, mode
            // 1 gives 1:2 and mode 2 gives 1:3.
            int roundIndex = ParametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN018", 1);
            CombatRatio combatRatio = new CombatRatio();
            // A side with no strength gives the other side its maximum, and this also keeps both
            // divisions below away from a zero divisor.
            if (defenseRatio <= 0)
            {
                combatRatio.m_attack = maxAttack;
                combatRatio.m_defense = 1;
            }
            else if (attackRatio <= 0)
            {
                combatRatio.m_attack = 1;
                combatRatio.m_defense = maxDefense;
            }
            else if (attackRatio > defenseRatio)
            {
                // The quotient is above 1 here, so every rounding mode yields at least 1.
                float ratioValue = attackRatio / defenseRatio;
                switch (roundIndex)
                {
                    case 1:
                        combatRatio.m_attack = (int)Math.Ceiling(ratioValue);
                        break;
                    case 2:
                        combatRatio.m_attack = (int)Math.Floor(ratioValue);
                        break;
                    case 3:
                        combatRatio.m_attack = WBMath.Round(ratioValue);
                        break;
                    default:
                        combatRatio.m_attack = WBMath.Round(ratioValue);
                        break;
                }
                if (combatRatio.m_attack > maxAttack)
                    combatRatio.m_attack = maxAttack;
                combatRatio.m_defense = 1;
            }
            else
            {
                // The quotient is at least 1 here, because attackRatio is positive and not larger
                // than defenseRatio.
                float ratioValue = defenseRatio / attackRatio;
                combatRatio.m_attack = 1;
                switch (roundIndex)
                {
                    case 1:
                        combatRatio.m_defense = (int)Math.Floor(ratioValue);
                        break;
                    case 2:
                        combatRatio.m_defense = (int)Math.Ceiling(ratioValue);
                        break;
                    case 3:
                        combatRatio.m_defense = WBMath.Round(ratioValue);
                        break;
                    default:
                        combatRatio.m_defense = WBMath.Round(ratioValue);
                        break;
                }
                if (combatRatio.m_defense > maxDefense)
                    combatRatio.m_defense = maxDefense;
            }
            return combatRatio;
        }

        /// <summary>
        /// Returns the defender's multiplier for a separator on the side shared by the two
        /// hexagons. Each defending unit's separator bonus, as reported by the attacking stack, is
        /// weighted by that unit's base defense and divided by the stack's base defense points.
        /// Example: base defenses 2 and 3 with bonuses 1.5 and 1.0 give (3 + 3) / 5 = 1.2 when the
        /// base defense points equal their sum of 5.
        /// </summary>
        private float GetSeparatorDefBonusFromStack(StackLogic attackingStack, StackLogic defendingStack)
        {
            SeparatorTypes separatorType = attackingStack.CurrentOccupiedHexagon.GetNeighborLinkByGridCoords(defendingStack.CurrentOccupiedHexagon.m_gridCoordinates).separatorType;

            if (separatorType != SeparatorTypes.none)
            {
                float totalAddition = 0;
                foreach (UnitData unitData in defendingStack.Units)
                {
                    totalAddition += attackingStack.GetUnitSeparatorDefBonus(unitData, separatorType) * defendingStack.GetUnitBaseDefense(unitData);
                }
                return totalAddition / defendingStack.GetBaseDefensePoints();
            }

            // No separator between the hexagons gives a neutral multiplier of 1.
            return 1;
        }

        /// <summary>
        /// Defense-weighted multiplier for a stack on higher ground: each unit's normal defense
        /// times its factor from column 126, summed and divided by the stack's defense points. If
        /// every factor equals f and the defense points equal the summed normal defense, the result
        /// is f.
        /// </summary>
        private float GetHeightDefBonusForStack(StackLogic stack)
        {
            float totalHeightBonusDef = 0;
            foreach (UnitData unitData in stack.Units)
            {
                totalHeightBonusDef += stack.GetUnitNormalDefense(unitData) * ParametersData.GetParameterFloat(unitData.ExcelId, 126);
            }
            return totalHeightBonusDef / stack.GetDefensePoints();
        }


        /// <summary>
        /// Adds one attacker-side Armoured modifier when any attacking stack has an armoured unit
        /// selected or the defending stack is armoured. The armoured sums are rounded to a ratio
        /// capped at 6:1 and 1:5. The printed form of that ratio selects the parameter row holding
        /// the modifier.
        /// </summary>
        private void ComputeCombatArmouredModifier(List<StackLogic> attackStacks, StackLogic defenseStack, CombatAttackStrength attackStrength = CombatAttackStrength.Normal)
        {
            bool battleIsArmoured = false;

            // Stops at the first attacking stack with an armoured selection, since one is enough.
            foreach (StackLogic attackStack in attackStacks)
            {
                if (attackStack.IsStackArmouredSelected())
                {
                    battleIsArmoured = true;
                    break;
                }
            }

            if (defenseStack.IsStackArmoured())
            {
                battleIsArmoured = true;
            }

            if (battleIsArmoured)
            {
                // Both sides use armoured values here, with normal values converted for units that
                // have none, so non-armoured units still count.
                float combatAttackingStackPart = GetAttackingStackPartRatio(attackStacks, defenseStack, attackStrength, true);
                float combatDefendingStackPart = GetDefendingStackPartRatio(attackStacks, defenseStack, true);

                CombatRatio combatRatio = GetRoundedRatio(combatAttackingStackPart, combatDefendingStackPart, 6, 5);

                // The printed ratio is looked up in ArmouredCombatEndingExcelId to get the row
                // suffix appended to m_battleName. A null modifier from the parameter lookup adds
                // nothing.
                CombatModifier armouredModifier = ParametersData.GetParameterCombatModifier(m_battleName + ParametersConstantsHelper.ArmouredCombatEndingExcelId[combatRatio.PrintString()], 1);
                if (armouredModifier != null)
                {
                    // The camp is forced to Attack, so GetGlobalRatioModifier adds the value as
                    // read; a negative parameter value moves the ratio toward the defender.
                    armouredModifier.m_type = CombatModifierType.Armoured;
                    armouredModifier.m_camp = CombatCamp.Attack;
                    m_combatModifiers.Add(armouredModifier);
                }
            }
        }

        /// <summary>
        /// Applies at most one TypeAndTerrain modifier. Up to 40 rules, ACTTTM001 to ACTTTM040
        /// under m_battleName, are read until one has priority 0, then ordered by ascending
        /// priority. The first rule whose terrain and unit-type conditions all hold is added.
        /// </summary>
        private void ComputeCombatTypeAndTerrainModifier(List<StackLogic> attackStacks, StackLogic defenseStack)
        {
            List<KeyValuePair<string, int>> tempList = new List<KeyValuePair<string, int>>();

            int priorityIndex = -1;

            // Priority sits in column 6. A zero ends the list, so rules numbered after the first
            // zero priority are never read.
            for (int i = 1; i <= 40; i++)
            {
                priorityIndex = ParametersData.GetParameterInt(m_battleName + "ACTTTM" + (i).ToString("000"), 6);
                if (priorityIndex == 0)
                {
                    break;
                }

                tempList.Add(new KeyValuePair<string, int>("ACTTTM" + (i).ToString("000"), priorityIndex));
            }

            // Ascending order means the lowest priority value is tested first and wins. List.Sort
            // is not stable, so rules with equal priority may be tried in either order.
            if (tempList.Count > 1)
                tempList.Sort((x, y) => x.Value.CompareTo(y.Value));

            foreach (KeyValuePair<string, int> tempKvp in tempList)
            {
                string newActExcelId = m_battleName + tempKvp.Key;
                string newActiExcelId = ParametersData.GetParameterString(newActExcelId, 1);
                // Column 1 holds a string whose text from the sixth character on maps to a terrain
                // type. Rules for any terrain other than the defender's hexagon are skipped.
                TerrainTypes terrainType = ParametersConstantsHelper.EndingExcelIdToTerrain[newActiExcelId.Substring(5)];

                if (defenseStack.CurrentOccupiedHexagon.m_terrainType != terrainType)
                {
                    continue;
                }

                ScenarioConstants.UnitType unitTypeFullInStack = (ScenarioConstants.UnitType)ParametersData.GetParameterInt(newActExcelId, 5);
                int comStaValue = ParametersData.GetParameterInt(newActExcelId, 4);

                // Column 4 says how the unit type in column 5 must appear in the defending stack:
                // 0 means every unit is of that type, 1 means at least one is, and any other value
                // means none is.
                if (comStaValue == 0)
                {
                    if (!defenseStack.IsStackFullFromType(unitTypeFullInStack))
                    {
                        continue;
                    }
                }
                else if (comStaValue == 1)
                {
                    if (!defenseStack.IsStackAtLeastOneFromType(unitTypeFullInStack))
                    {
                        continue;
                    }
                }
                else
                {
                    if (defenseStack.IsStackAtLeastOneFromType(unitTypeFullInStack))
                    {
                        continue;
                    }
                }

                ScenarioConstants.UnitType unitTypeFullIndSel = (ScenarioConstants.UnitType)ParametersData.GetParameterInt(newActExcelId, 3);
                int comAttValue = ParametersData.GetParameterInt(newActExcelId, 2);

                bool isfullInDsel = false;

                // Column 2 applies the same three cases to the attackers' selected units and the
                // type in column 3. 0 needs every attacking stack full of the type, 1 needs at
                // least one such unit in any stack, and other values need no such unit in any
                // stack.
                if (comAttValue == 0)
                {
                    isfullInDsel = true;
                    foreach (StackLogic attackStack in attackStacks)
                    {
                        if (!attackStack.IsStackFullFromTypeInSelected(unitTypeFullIndSel))
                        {
                            isfullInDsel = false;
                            break;
                        }
                    }
                }
                else if (comAttValue == 1)
                {
                    isfullInDsel = false;
                    foreach (StackLogic attackStack in attackStacks)
                    {
                        if (attackStack.IsStackAtLeastOneFromTypeInSelected(unitTypeFullIndSel))
                        {
                            isfullInDsel = true;
                            break;
                        }
                    }
                }
                else
                {
                    isfullInDsel = true;
                    foreach (StackLogic attackStack in attackStacks)
                    {
                        if (attackStack.IsStackAtLeastOneFromTypeInSelected(unitTypeFullIndSel))
                        {
                            isfullInDsel = false;
                            break;
                        }
                    }
                }

                if (!isfullInDsel)
                {
                    continue;
                }

                CombatModifier newTypeAndTerrainCombatModifier = new CombatModifier();
                // Column 0 of the matching rule holds the modifier, marked as an attacker modifier
                // whatever its sign.
                newTypeAndTerrainCombatModifier = ParametersData.GetParameterCombatModifier(newActExcelId, 0);
                newTypeAndTerrainCombatModifier.m_camp = CombatCamp.Attack;
                newTypeAndTerrainCombatModifier.m_type = CombatModifierType.TypeAndTerrain;
                m_combatModifiers.Add(newTypeAndTerrainCombatModifier);

                return;//only 1 TypeAndTerrain Modifier
            }
        }

        /// <summary>
        /// Adds at most one Support modifier from the combined attack of selected support units and
        /// selected air units. Support units use the same range factors as
        /// GetAttackingStackPartRatio; air units add GetGroundAttack. The total is compared with
        /// thresholds SCTGRS001 to SCTGRS010, and the highest-numbered threshold it reaches selects
        /// the modifier.
        /// </summary>
        private void ComputeCombatSupportUnitsInStacksModifiers(List<StackLogic> attackStacks, StackLogic defenseStack, List<AirUnitLogic> airUnits = null)
        {
            bool hasJuno = false;

            foreach (StackLogic attackStack in attackStacks)
            {
                if (attackStack.IsStackSupportSelected())
                {
                    hasJuno = true;
                    break;
                }
            }

            float junoAttack = 0;

            // Support units are summed only when some attacking stack has one selected. Air units
            // below are added regardless.
            if (hasJuno)
            {
                float junoUnitAttackRange, junoDistanceToDefStack, tmpJunoPoints;

                foreach (StackLogic stack in attackStacks)
                {
                    foreach (UnitData unitData in stack.SelectedUnits)
                    {
                        if (stack.IsUnitSupport(unitData))
                        {
                            tmpJunoPoints = stack.GetUnitNormalAttack(unitData);

                            junoUnitAttackRange = stack.GetUnitAttackRange(unitData);
                            junoDistanceToDefStack = stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(defenseStack.CurrentOccupiedHexagon.m_gridCoordinates);
                            if (junoDistanceToDefStack > 1)
                            {
                                if (junoDistanceToDefStack / junoUnitAttackRange > 0.666666f)
                                {
                                    tmpJunoPoints *= ParametersData.GetParameterFloat(unitData.ExcelId, 49);
                                }
                                else if (junoDistanceToDefStack / junoUnitAttackRange > 0.333333f)
                                {
                                    tmpJunoPoints *= ParametersData.GetParameterFloat(unitData.ExcelId, 50);
                                }
                            }

                            junoAttack += tmpJunoPoints;
                        }
                    }
                }
            }

            if (airUnits != null && airUnits.Count > 0)
            {
                foreach (AirUnitLogic airUnit in airUnits)
                {
                    if (airUnit.Selected)
                    {
                        junoAttack += airUnit.GetGroundAttack();
                    }
                }
            }

            // Reads up to 10 thresholds from column 0; a zero ends the list early, and
            // prefinalJunoModExcelId records the index of the last non-zero one. Example:
            // thresholds 5, 10, 20 then 0 give index 2. If the first threshold is 0 the index
            // becomes -1 and no modifier is added.
            int numOfIds = 10;
            int[] junoCombModifPointsArray = new int[numOfIds];

            int prefinalJunoModExcelId = numOfIds - 1;
            int tmpActiJunoCombModifPoints;
            for (int i = 0; i < numOfIds; i++)
            {
                tmpActiJunoCombModifPoints = ParametersData.GetParameterInt(m_battleName + "SCTGRS" + (i + 1).ToString("000"), 0);
                if (tmpActiJunoCombModifPoints == 0)
                {
                    prefinalJunoModExcelId = i - 1;
                    break;
                }
                junoCombModifPointsArray[i] = tmpActiJunoCombModifPoints;
            }

            // Scans from the last threshold down and takes the first one the total reaches. With
            // thresholds 5, 10, 20 and a total of 12, index 1 matches and row SCTGRS002 supplies
            // the modifier.
            for (int j = prefinalJunoModExcelId; j >= 0; j--)
            {
                if (junoAttack >= junoCombModifPointsArray[j])
                {
                    CombatModifier combatModifier = ParametersData.GetParameterCombatModifier(m_battleName + "SCTGRS" + (j + 1).ToString("000"), 1);
                    combatModifier.m_camp = CombatCamp.Attack;
                    combatModifier.m_type = CombatModifierType.Support;
                    m_combatModifiers.Add(combatModifier);
                    break;
                }
            }

        }


        /// <summary>
        /// Adds at most one JoinFight modifier per side from three grouping rules: group, sub-group
        /// A and sub-group B. Rules with a positive column-4 value are tried from highest value to
        /// lowest. Each side keeps the first rule under which IsJoinedActive finds its units
        /// grouped enough.
        /// </summary>
        private void ComputeJoinFightModifiers(List<StackLogic> attackStacks, StackLogic defenseStack)
        {
            bool hasFoundAttack = false;
            bool hasFoundDefense = false;

            int groupModVal = ParametersData.GetParameterInt(m_battleName + "CMOJCF001", 4);
            int subGroupModAVal = ParametersData.GetParameterInt(m_battleName + "CMOJCF002", 4);
            int subGroupModBVal = ParametersData.GetParameterInt(m_battleName + "CMOJCF003", 4);

            List<KeyValuePair<string, int>> tempList = new List<KeyValuePair<string, int>>();
            if (groupModVal > 0) tempList.Add(new KeyValuePair<string, int>("CMOJCF001", groupModVal));
            if (subGroupModAVal > 0) tempList.Add(new KeyValuePair<string, int>("CMOJCF002", subGroupModAVal));
            if (subGroupModBVal > 0) tempList.Add(new KeyValuePair<string, int>("CMOJCF003", subGroupModBVal));

            // The descending sort gives precedence to the highest column-4 value. Rules with zero
            // or negative values were dropped above and are never tried.
            if (tempList.Count > 1)
                tempList.Sort((x, y) => y.Value.CompareTo(x.Value));

            foreach (KeyValuePair<string, int> tempKvp in tempList)
            {
                // Stops once both sides have their modifier, since neither side may receive a
                // second one.
                if (hasFoundAttack && hasFoundDefense)
                {
                    break;
                }
                if (!hasFoundAttack)
                {
                    CombatModifier joinedGroupActiCombatModifier = IsJoinedActive(tempKvp.Key, attackStacks);
                    if (joinedGroupActiCombatModifier != null)
                    {
                        joinedGroupActiCombatModifier.m_camp = CombatCamp.Attack;
                        joinedGroupActiCombatModifier.m_type = CombatModifierType.JoinFight;
                        m_combatModifiers.Add(joinedGroupActiCombatModifier);
                        hasFoundAttack = true;
                    }
                }
                if (!hasFoundDefense)
                {
                    // The defending stack is wrapped in a one-element list so IsJoinedActive can
                    // be reused; it then counts the defender's selected units by group.
                    List<StackLogic> stacks = new List<StackLogic>();
                    stacks.Add(defenseStack);
                    CombatModifier joinedGroupActiCombatModifier = IsJoinedActive(tempKvp.Key, stacks);
                    if (joinedGroupActiCombatModifier != null)
                    {
                        joinedGroupActiCombatModifier.m_camp = CombatCamp.Defense;
                        joinedGroupActiCombatModifier.m_type = CombatModifierType.JoinFight;
                        m_combatModifiers.Add(joinedGroupActiCombatModifier);
                        hasFoundDefense = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the rule's column-3 modifier when one group value is shared by at least the
        /// column-1 minimum of selected units, and the other units number at most the column-2
        /// maximum; otherwise null. The other units are counted among all units of the stacks,
        /// selected or not. Example: 5 units, 4 selected in group X, minimum 3, maximum 1: 4 ≥ 3
        /// and 5 − 4 = 1 ≤ 1, so the modifier is returned.
        /// </summary>
        private CombatModifier IsJoinedActive(string groupModExcelId, List<StackLogic> stacks)
        {
            int stacksUnitCount = 0;
            Dictionary<string, int> eligibleUnitsCountDic = new Dictionary<string, int>();

            foreach (StackLogic stack in stacks)
            {
                stacksUnitCount += stack.Units.Count;
                foreach (UnitData unitData in stack.SelectedUnits)
                {
                    string strKeyValue = null;
                    // An id other than the three known ones leaves the key null, so no unit is
                    // counted and null is returned.
                    switch (groupModExcelId)
                    {
                        case "CMOJCF001":
                            strKeyValue = stack.GetUnitGroup(unitData);
                            break;
                        case "CMOJCF002":
                            strKeyValue = stack.GetUnitSubGroupA(unitData);
                            break;
                        case "CMOJCF003":
                            strKeyValue = stack.GetUnitSubGroupB(unitData);
                            break;
                    }
                    // Units whose group value is null are not counted toward any group.
                    if (strKeyValue != null)
                    {
                        if (eligibleUnitsCountDic.ContainsKey(strKeyValue))
                        {
                            eligibleUnitsCountDic[strKeyValue] += 1;
                        }
                        else
                            eligibleUnitsCountDic.Add(strKeyValue, 1);
                    }
                }
            }

            int minValue = ParametersData.GetParameterInt(m_battleName + groupModExcelId, 1);
            int maxValue = ParametersData.GetParameterInt(m_battleName + groupModExcelId, 2);

            // Dictionary order does not matter here, since any qualifying group returns the same
            // modifier row.
            foreach (KeyValuePair<string, int> kvp in eligibleUnitsCountDic)
            {
                if (kvp.Value >= minValue && (stacksUnitCount - kvp.Value) <= maxValue)
                {
                    return ParametersData.GetParameterCombatModifier(m_battleName + groupModExcelId, 3);
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a SoloMode modifier on the attacker side from the scenario's GEN019 row. With
        /// isSoloMode and isControledByAI both set to true here, that is the branch taken, and a
        /// null lookup adds nothing.
        /// </summary>
        private void ComputeSoloModeCombatModifier()
        {
            bool isSoloMode = true;
            bool isControledByAI = true;
            if (isSoloMode)
            {
                if (isControledByAI)
                {
                    CombatModifier soloModeCombatModifier = ParametersData.GetParameterCombatModifier(m_scenarioData.ExcelId + "GEN019", 1);
                    if (soloModeCombatModifier != null)
                    {
                        soloModeCombatModifier.m_camp = CombatCamp.Attack;
                        soloModeCombatModifier.m_type = CombatModifierType.SoloMode;
                        m_combatModifiers.Add(soloModeCombatModifier);
                    }
                }
                else
                {
                    CombatModifier soloModeCombatModifier = ParametersData.GetParameterCombatModifier(m_scenarioData.ExcelId + "GEN020", 1);
                    if (soloModeCombatModifier != null)
                    {
                        soloModeCombatModifier.m_camp = CombatCamp.Defense;
                        soloModeCombatModifier.m_type = CombatModifierType.SoloMode;
                        m_combatModifiers.Add(soloModeCombatModifier);
                    }
                }
            }
        }

        /// <summary>
        /// Calcule les modificateurs de combat liés aux commandants en tenant compte de la règle d'unité spéciale "unité avec bonus" (cf q17360)
        /// </summary>
        private void ComputeCommanderAndUnitBonusCombatModifiers(List<StackLogic> attackStacks, StackLogic defenseStack)
        {
            // On the attacking side only the largest modifier among selected commanders counts,
            // keeping its impact, while bonus units' modifiers are summed into one Column and one
            // Line modifier. Example: commanders at 1 and 2 plus two bonus units at 1 Column each
            // give a CommanderBonus of 2 and a SpecialUnit Column of 2. The defending stack is
            // treated the same way over all its units, and totals that end at zero are not added.
            CombatModifier maxAttackCommanderModif = new CombatModifier();
            maxAttackCommanderModif.m_type = CombatModifierType.CommanderBonus;
            maxAttackCommanderModif.m_camp = CombatCamp.Attack;
            // On additionne les modifs des non-commandants qui ont une valeur égale pour la colonne d'impact et pour la ligne d'impact pour créer un max non paramétré
            CombatModifier addedAttackLineUnitModif = new CombatModifier();
            addedAttackLineUnitModif.m_type = CombatModifierType.SpecialUnit;
            addedAttackLineUnitModif.m_camp = CombatCamp.Attack;
            addedAttackLineUnitModif.m_impact = CombatModifierImpact.Line;
            CombatModifier addedAttackColumnUnitModif = new CombatModifier();
            addedAttackColumnUnitModif.m_type = CombatModifierType.SpecialUnit;
            addedAttackColumnUnitModif.m_camp = CombatCamp.Attack;
            addedAttackColumnUnitModif.m_impact = CombatModifierImpact.Column;

            foreach (StackLogic attackStack in attackStacks)
            {
                foreach (UnitData unitData in attackStack.SelectedUnits)
                {
                    CombatModifier tmpModifier = attackStack.GetUnitCommanderOrBonusModifier(unitData);
                    if (tmpModifier != null)
                    {
                        if (attackStack.IsUnitCommander(unitData))
                        {
                            // Le modif de combat du commandant avec le modif le plus important ne contribue qu'une seule fois
                            if (tmpModifier.m_value > maxAttackCommanderModif.m_value)
                            {
                                maxAttackCommanderModif.m_value = tmpModifier.m_value;
                                maxAttackCommanderModif.m_impact = tmpModifier.m_impact;
                            }
                        }
                        else
                        {
                            // cumul des modifs des unités avec bonus
                            if (tmpModifier.m_impact == CombatModifierImpact.Column)
                                addedAttackColumnUnitModif.m_value += tmpModifier.m_value;
                            else
                                addedAttackLineUnitModif.m_value += tmpModifier.m_value;
                        }
                    }
                }
            }

            // Only non-zero totals are added, so a side without commanders or bonus units adds
            // nothing.
            if (maxAttackCommanderModif.m_value != 0)
            {
                m_combatModifiers.Add(maxAttackCommanderModif);
            }
            if (addedAttackLineUnitModif.m_value != 0)
            {
                m_combatModifiers.Add(addedAttackLineUnitModif);
            }
            if (addedAttackColumnUnitModif.m_value != 0)
            {
                m_combatModifiers.Add(addedAttackColumnUnitModif);
            }

            // On réinitialise les variables
            maxAttackCommanderModif = new CombatModifier();
            // New objects are needed because the attacker modifiers were added to the list by
            // reference, and changing them would alter those entries.
            maxAttackCommanderModif.m_type = CombatModifierType.CommanderBonus;
            maxAttackCommanderModif.m_camp = CombatCamp.Defense;
            addedAttackLineUnitModif = new CombatModifier();
            addedAttackLineUnitModif.m_type = CombatModifierType.SpecialUnit;
            addedAttackLineUnitModif.m_camp = CombatCamp.Defense;
            addedAttackLineUnitModif.m_impact = CombatModifierImpact.Line;
            addedAttackColumnUnitModif = new CombatModifier();
            addedAttackColumnUnitModif.m_type = CombatModifierType.SpecialUnit;
            addedAttackColumnUnitModif.m_camp = CombatCamp.Defense;
            addedAttackColumnUnitModif.m_impact = CombatModifierImpact.Column;

            // The defender counts every unit in its stack, not just selected ones.
            // GetGlobalRatioModifier subtracts its modifiers from the totals.
            foreach (UnitData unitData in defenseStack.Units)
            {
                CombatModifier tmpModifier = defenseStack.GetUnitCommanderOrBonusModifier(unitData);
                if (tmpModifier != null)
                {
                    if (defenseStack.IsUnitCommander(unitData))
                    {
                        // Le modif avec le max(de col et ligne) ne contribue qu'une fois
                        if (tmpModifier.m_value > maxAttackCommanderModif.m_value)
                        {
                            maxAttackCommanderModif.m_value = tmpModifier.m_value;
                            maxAttackCommanderModif.m_impact = tmpModifier.m_impact;
                        }
                    }
                    else
                    {
                        if (tmpModifier.m_impact == CombatModifierImpact.Column)
                            addedAttackColumnUnitModif.m_value += tmpModifier.m_value;
                        else
                            addedAttackLineUnitModif.m_value += tmpModifier.m_value;
                    }
                }
            }

            if (maxAttackCommanderModif.m_value != 0)
            {
                m_combatModifiers.Add(maxAttackCommanderModif);
            }
            if (addedAttackLineUnitModif.m_value != 0)
            {
                m_combatModifiers.Add(addedAttackLineUnitModif);
            }
            if (addedAttackColumnUnitModif.m_value != 0)
            {
                m_combatModifiers.Add(addedAttackColumnUnitModif);
            }


        }

        /// <summary>
        /// Calcule les modificateurs de combat liés aux commandants uniquement
        /// </summary>
        private void ComputeCommanderCombatModifiers(List<StackLogic> attackStacks, StackLogic defenseStack)
        {
            // Applies the same commander rule as ComputeCommanderAndUnitBonusCombatModifiers
            // without the bonus-unit sums. Each side gets one CommanderBonus, taken from the
            // commander with the largest modifier value and added only when non-zero.
            CombatModifier maxAttackCommanderModif = new CombatModifier();
            maxAttackCommanderModif.m_type = CombatModifierType.CommanderBonus;
            maxAttackCommanderModif.m_camp = CombatCamp.Attack;

            foreach (StackLogic attackStack in attackStacks)
            {
                foreach (UnitData unitData in attackStack.SelectedUnits)
                {
                    CombatModifier tmpModifier = attackStack.GetUnitCommanderOrBonusModifier(unitData);
                    if (tmpModifier != null)
                    {
                        // A non-commander's modifier is ignored here even when
                        // GetUnitCommanderOrBonusModifier returns one.
                        if (attackStack.IsUnitCommander(unitData))
                        {
                            // Le modif de combat du commandant avec le modif le plus important ne contribue qu'une seule fois
                            if (tmpModifier.m_value > maxAttackCommanderModif.m_value)
                            {
                                maxAttackCommanderModif.m_value = tmpModifier.m_value;
                                maxAttackCommanderModif.m_impact = tmpModifier.m_impact;
                            }
                        }
                    }
                }
            }

            if (maxAttackCommanderModif.m_value != 0)
            {
                m_combatModifiers.Add(maxAttackCommanderModif);
            }

            // On réinitialise les variables
            maxAttackCommanderModif = new CombatModifier();
            // A new object again, since the attacker's modifier is already in the list by
            // reference.
            maxAttackCommanderModif.m_type = CombatModifierType.CommanderBonus;
            maxAttackCommanderModif.m_camp = CombatCamp.Defense;

            foreach (UnitData unitData in defenseStack.Units)
            {
                CombatModifier tmpModifier = defenseStack.GetUnitCommanderOrBonusModifier(unitData);
                if (tmpModifier != null)
                {
                    if (defenseStack.IsUnitCommander(unitData))
                    {
                        // Le modif avec le max(de col et ligne) ne contribue qu'une fois
                        if (tmpModifier.m_value > maxAttackCommanderModif.m_value)
                        {
                            maxAttackCommanderModif.m_value = tmpModifier.m_value;
                            maxAttackCommanderModif.m_impact = tmpModifier.m_impact;
                        }
                    }
                }
            }

            if (maxAttackCommanderModif.m_value != 0)
            {
                m_combatModifiers.Add(maxAttackCommanderModif);
            }
        }

        #endregion

        /// <summary>
        /// Orders key/value pairs by value, smallest first, the same order as the type-and-terrain
        /// sort.
        /// </summary>
        private static readonly Comparison<KeyValuePair<string, int>> s_ascendingValueComparison = (x, y) => x.Value.CompareTo(y.Value);

        /// <summary>
        /// Orders by value, largest first, the same order as the join-fight sort.
        /// </summary>
        private static readonly Comparison<KeyValuePair<string, int>> s_descendingValueComparison = (x, y) => y.Value.CompareTo(x.Value);

        /// <summary>
        /// Reduces a supply-level entry from m_redSupplyHexes or m_blueSupplyHexes to its hexagon's
        /// grid coordinates.
        /// </summary>
        private static Func<KeyValuePair<HexagonLogic, ScenarioConstants.SupplyLevel>, MapCoordinate> s_hexCoordinateSelector = x => x.Key.m_gridCoordinates;
    }
}
