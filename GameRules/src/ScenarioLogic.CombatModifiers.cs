/*
 * Builds a combat's modifiers, rolls its dice, reads the main combat table and spreads the
 * resulting life-point losses over the units involved. The Compute*Modifier methods each append
 * zero or more CombatModifier entries to the shared m_combatModifiers list, tagged with camp and
 * type. For the roll, ComputeCombatMainTableResult calls ComputeModifiedCombatRollDice, which
 * applies the line value of the global ratio modifier. The table row and ratio column then fill
 * m_combatTableResult. InitCombatLosses must run before ComputeCombatLosses: it resets
 * m_combatLosses, and the configured loss algorithm then takes life points from attackers tier by
 * tier and from the defender directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules
{

public partial class ScenarioLogic
{
    #region Combat Modifiers
    /// <summary>
    /// Compute specials units modifiers, commanders AND other specailss effects (leaders, bonyus, ...)
    /// AND BONUSES
    /// </summary>
    void ComputeSpecialUnitsModifiers( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
        // Attack-side accumulators, one for line impact and one for column impact; every matching
        // unit's bonus is summed into one of them instead of adding one modifier per unit.
        CombatModifier tmpLineModifier = new CombatModifier();
        tmpLineModifier.m_type = CombatModifierType.SpecialUnit;
        tmpLineModifier.m_camp = CombatCamp.Attack;
        tmpLineModifier.m_impact = CombatModifierImpact.Line;

        CombatModifier tmpColModifier = new CombatModifier();
        tmpColModifier.m_type = CombatModifierType.SpecialUnit;
        tmpColModifier.m_camp = CombatCamp.Attack;
        tmpColModifier.m_impact = CombatModifierImpact.Column;

        UnitData u;
        CombatModifier tmpCdrModifier;
        // Only the attackers' selected units count here, while the defender below counts every
        // unit in its stack.
        foreach ( StackLogic s in attackStacks )
        {
            foreach ( UnitData unit in s.SelectedUnits)
            {
                u = unit;
                // A null result means the unit gives no commander or bonus effect and is skipped.
                tmpCdrModifier = s.GetUnitCommanderOrBonusModifier(u);
                if ( tmpCdrModifier != null )
                {
                    // Units that are commanders are excluded, so only the non-commander bonus
                    // units feed these sums.
                    if ( s.IsUnitCommander(u) == false )
                    {
                        // Any impact other than Column is summed into the line modifier. For
                        // example, bonuses of +1 line, +1 line and +2 column give a line total of
                        // 2 and a column total of 2.
                        if ( tmpCdrModifier.m_impact == CombatModifierImpact.Column )
                            tmpColModifier.m_value += tmpCdrModifier.m_value;
                        else
                            tmpLineModifier.m_value += tmpCdrModifier.m_value;
                    }
                }
            }
        }
        // A total of zero adds nothing, so the list never holds empty special-unit modifiers;
        // values of opposite sign that cancel out also add nothing.
        if ( tmpLineModifier.m_value != 0 )
            m_combatModifiers.Add( tmpLineModifier );
        if ( tmpColModifier.m_value != 0 )
            m_combatModifiers.Add( tmpColModifier );

        // Fresh objects for the defense side, because the attack-side objects may already be in
        // m_combatModifiers and must not be changed.
        tmpLineModifier = new CombatModifier();
        tmpLineModifier.m_type = CombatModifierType.SpecialUnit;
        tmpLineModifier.m_camp = CombatCamp.Defense;
        tmpLineModifier.m_impact = CombatModifierImpact.Line;

        tmpColModifier = new CombatModifier();
        tmpColModifier.m_type = CombatModifierType.SpecialUnit;
        tmpColModifier.m_camp = CombatCamp.Defense;
        tmpColModifier.m_impact = CombatModifierImpact.Column;

        // Same summing as for the attackers, but over all of the defender's units rather than a
        // selection.
        foreach ( UnitData unit in defenseStack.Units)
        {
            u = unit;
            tmpCdrModifier = defenseStack.GetUnitCommanderOrBonusModifier(u);
            if ( tmpCdrModifier != null )
            {
                if ( defenseStack.IsUnitCommander(u) == false )
                {
                    if ( tmpCdrModifier.m_impact == CombatModifierImpact.Column )
                        tmpColModifier.m_value += tmpCdrModifier.m_value;
                    else
                        tmpLineModifier.m_value += tmpCdrModifier.m_value;
                }
            }
        }
        if ( tmpLineModifier.m_value != 0 )
            m_combatModifiers.Add( tmpLineModifier );
        if ( tmpColModifier.m_value != 0 )
            m_combatModifiers.Add( tmpColModifier );
    }

    void ComputeFieldDefenseModifier( StackLogic defenseStack )
    {
        // The defender's terrain picks a parameter key: the terrain's Excel id from its seventh
        // character on is appended to the battle name and a fixed prefix.
        TerrainTypes terrainType = defenseStack.CurrentOccupiedHexagon.m_terrainType;
        string excelTerrain = ParametersConstantsHelper.TerrainEndingExcelId[terrainType].Substring(6);
        // Column 1 of that parameter row holds the modifier; a null result means the terrain gives
        // no field-defense bonus.
        CombatModifier modifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOTCM" + excelTerrain, 1);
        if ( modifier != null )
        {
            // Camp and type are set here, after lookup, so the same parameter row can be used for
            // different modifier categories.
            modifier.m_camp = CombatCamp.Defense;
            modifier.m_type = CombatModifierType.FieldDefense;
            m_combatModifiers.Add( modifier );
        }
    }

    void ComputeDividerDefenseModifier( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
        // Total attack points of the selected units, grouped by the hex-side separator each
        // attacking stack fights across.
        Dictionary<SeparatorTypes, float> separatorsCumuls = new Dictionary<SeparatorTypes, float>();
        SeparatorTypes tmpSeparator;
        foreach ( StackLogic s in attackStacks )
        {
            // A stack more than one hex away does not attack across a shared hex side, so it is
            // filed under SeparatorTypes.none.
            if ( s.GetCoordinates().DistanceTo(defenseStack.GetCoordinates()) > 1 )
            {
                tmpSeparator = SeparatorTypes.none;
            }
            else
            {
                // An adjacent stack uses the separator on the link from its own hex to the
                // defender's hex.
                tmpSeparator = s.CurrentOccupiedHexagon.GetNeighborLinkByGridCoords( defenseStack.CurrentOccupiedHexagon.m_gridCoordinates ).separatorType;
            }
            // Stacks behind the same separator pool their points. For example, two stacks across
            // the same separator with 4 and 3 points give 7 for that separator.
            if ( separatorsCumuls.ContainsKey( tmpSeparator ) )
                separatorsCumuls[tmpSeparator] += s.GetAttackPointsInSelected();
            else
                separatorsCumuls.Add( tmpSeparator, s.GetAttackPointsInSelected() );
        }

        // Starting at int.MinValue makes the first entry always win; after that, only a strictly
        // larger total replaces it. The chosen modifier therefore belongs to the separator group
        // with the most attack points, whatever the variable's name suggests.
        float LowestAttacksCumul = int.MinValue;
        CombatModifier lowestModifier = new CombatModifier();
        CombatModifier tmpNewModifier;
        string excelDivider;
        foreach ( KeyValuePair<SeparatorTypes, float> p in separatorsCumuls )
        {
            // Example: one separator type at 7 points and none at 5 picks that separator's
            // modifier; if none had 9 points, its zero value would win and no divider modifier
            // would be added.
            if ( p.Value > LowestAttacksCumul )
            {
                // Attacks not across a separator carry no divider value, so the candidate value is
                // set to 0.
                if ( p.Key == SeparatorTypes.none )
                    lowestModifier.m_value = 0;
                else
                {
                    // The separator's Excel id from its seventh character on selects the parameter
                    // row, in the same way as the terrain lookup in ComputeFieldDefenseModifier.
                    excelDivider = ParametersConstantsHelper.SeparatorEndingExcelId[p.Key].Substring(6);
                    lowestModifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOTCM" + excelDivider, 1);
                }
                LowestAttacksCumul = p.Value;
            }
            else if ( p.Value == LowestAttacksCumul )// Equalities ?
            {
                // On a tie, a freshly built modifier stands for SeparatorTypes.none and a
                // looked-up one for any real separator; the smaller m_value of the two is kept.
                tmpNewModifier = new CombatModifier();
                if ( p.Key != SeparatorTypes.none )
                {
                    excelDivider = ParametersConstantsHelper.SeparatorEndingExcelId[p.Key].Substring(6);
                    tmpNewModifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOTCM" + excelDivider, 1);
                }
                // Since ties are settled pairwise as the dictionary is enumerated, with three or
                // more equal groups the result is the minimum over all of them.
                if ( lowestModifier.m_value > tmpNewModifier.m_value )
                    lowestModifier = tmpNewModifier;
            }
        }

        // A zero value, including the case where unseparated attacks have the most points, adds no
        // divider modifier.
        if ( lowestModifier.m_value != 0 )
        {
            lowestModifier.m_camp = CombatCamp.Defense;
            lowestModifier.m_type = CombatModifierType.Divider;
            m_combatModifiers.Add( lowestModifier );
        }
    }

    void ComputeFortificationDefenseModifier( StackLogic defenseStack )
    {
        bool existFortification = false;

        if ( existFortification == true )
        {
            CombatModifier newModifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOIFD001", 1);
            if ( newModifier != null )
            {
                newModifier.m_camp = CombatCamp.Defense;
                newModifier.m_type = CombatModifierType.Fortification;
                m_combatModifiers.Add( newModifier );
            }
        }

    }

    void ComputeHeightDefenseModifier( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
        // With no attackers there is no elevation to compare against, so no height modifier is
        // added.
        if ( attackStacks.Count == 0 )
            return;

        // The delta starts at 5, so a height advantage above 5 is treated as 5 when the parameter
        // key is built.
        int lowestElevationDelta = 5;
        foreach ( StackLogic s in attackStacks )
        {
            // The delta is the defender's elevation minus the attacker's; the minimum over all
            // attackers means the attacker standing highest decides.
            lowestElevationDelta = Math.Min( lowestElevationDelta, (byte)defenseStack.CurrentOccupiedHexagon.m_elevation - (byte)s.CurrentOccupiedHexagon.m_elevation );
            // If any attacker is level with or above the defender, no height modifier applies at
            // all. For example, a defender at 3 against attackers at 1 and 3 returns here.
            if ( lowestElevationDelta <= 0 )
                return;
        }

        // The key ends in the delta digit after "00". For example, a defender at 4 against
        // attackers at 1 and 2 gives deltas 3 and 2, so the minimum 2 selects "CMOHCT002".
        CombatModifier modifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOHCT00" + lowestElevationDelta, 1);
        if ( modifier != null )
        {
            modifier.m_camp = CombatCamp.Defense;
            modifier.m_type = CombatModifierType.Height;
            m_combatModifiers.Add( modifier );
        }
    }

    void ComputeCombinedFightModifiers( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
        // The two unit types that must fight together come from parameters; their integer values
        // are cast straight to the UnitType enum.
        ScenarioConstants.UnitType combinedUnitType1 = (ScenarioConstants.UnitType)ParametersData.GetParameterInt(m_battleName + "CMOCOF001", 1);
        ScenarioConstants.UnitType combinedUnitType2 = (ScenarioConstants.UnitType)ParametersData.GetParameterInt(m_battleName + "CMOCOF002", 1);
        // If either required type is Invalid, combined fighting is off for this battle and neither
        // side gets the modifier.
        if ( combinedUnitType1 == ScenarioConstants.UnitType.Invalid || combinedUnitType2 == ScenarioConstants.UnitType.Invalid )
                return;
        // An optional third type; when it is Invalid, the checks below do not require it.
        ScenarioConstants.UnitType combinedUnitTypeCumul = (ScenarioConstants.UnitType)ParametersData.GetParameterInt(m_battleName + "CMOCOF003", 1);

        bool attackerHasFirstUnit= false;
        bool attackerHasSecondUnit= false;
        bool attackerHasCumulatedUnit = false;

        ScenarioConstants.UnitType tmpUnitType;
        // The else-if chain credits each unit to only one role, the first type it matches, so a
        // single unit never satisfies two roles.
        foreach ( StackLogic s in attackStacks )
        {
            foreach ( UnitData unit in s.SelectedUnits)
            {
                tmpUnitType = s.GetUnitType(unit);
                if ( tmpUnitType == combinedUnitType1 )
                    attackerHasFirstUnit = true;
                else if ( tmpUnitType == combinedUnitType2 )
                    attackerHasSecondUnit = true;
                else if ( tmpUnitType == combinedUnitTypeCumul )
                    attackerHasCumulatedUnit = true;
            }
        }

        // The attacker qualifies when its selected units include both required types, plus the
        // third type unless that one is Invalid.
        if ( attackerHasFirstUnit == true && attackerHasSecondUnit == true &&
            ( attackerHasCumulatedUnit == true || combinedUnitTypeCumul == ScenarioConstants.UnitType.Invalid ) )
        {
            // The same parameter, CMOCOF004, gives the bonus for both camps; only the camp tag set
            // here differs.
            CombatModifier modifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOCOF004", 1);
            modifier.m_camp = CombatCamp.Attack;
            modifier.m_type = CombatModifierType.CombinedFight;
            m_combatModifiers.Add( modifier );
        }

        bool defenderHasFirstUnit = false;
        bool defenderHasSecondUnit= false;
        bool defenderHasCumulatedUnit = false;
        // The defender is tested independently over all its units, so both camps can receive the
        // combined-fight modifier in the same combat.
        foreach ( UnitData unit in defenseStack.Units)
        {
            tmpUnitType = defenseStack.GetUnitType(unit);
            if ( tmpUnitType == combinedUnitType1 )
                defenderHasFirstUnit = true;
            else if ( tmpUnitType == combinedUnitType2 )
                defenderHasSecondUnit = true;
            else if ( tmpUnitType == combinedUnitTypeCumul )
                defenderHasCumulatedUnit = true;
        }

        if ( defenderHasFirstUnit == true && defenderHasSecondUnit == true &&
            ( defenderHasCumulatedUnit == true || combinedUnitTypeCumul == ScenarioConstants.UnitType.Invalid ) )
        {
            CombatModifier modifier = ParametersData.GetParameterCombatModifier(m_battleName + "CMOCOF004", 1);
            modifier.m_camp = CombatCamp.Defense;
            modifier.m_type = CombatModifierType.CombinedFight;
            m_combatModifiers.Add( modifier );
        }



    }

    void ComputeEventsModifiers( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
    }

    void ComputeOrientationDefenseModifier( StackLogic defenseStack )
    {
    }

    #endregion Combat Modifiers

    #region Dices

    /// <summary>
    /// The individual dice from the latest roll; each roll replaces the list with a new one.
    /// </summary>
    public List<int> DicesList
    {
        get
        {
            return m_dicesList;
        }
    }

    public int GetCombatRollDice()
    {
        // A new list per roll, so callers that kept the earlier DicesList reference still see the
        // earlier dice.
        m_dicesList = new List<int>();
        int result = 0;
        for ( int i = 0; i < m_diceProfile.m_nbDice; i++ )
        {
            // Random.Next has an exclusive upper bound, so adding 1 gives faces 1 to m_nbFaces.
            // For example, two six-faced dice give a total from 2 to 12.
            int tmp = m_impulsionRandom.Next(1, m_diceProfile.m_nbFaces + 1);
            m_dicesList.Add( tmp );
            result += tmp;
        }
        return result;
    }

    public void ComputeModifiedCombatRollDice()
    {
        // A non-zero debug value replaces the roll: the shown dice are set to 1 and 1, the
        // modified roll is the debug value, and m_diceRoll is left as it was.
        if ( m_diceDebug != 0 )
        {
            m_dicesList = new List<int>();
            m_dicesList.Add( 1 );
            m_dicesList.Add( 1 );
            m_modifiedRoll = m_diceDebug;
        }
        else
        {
            int rollResult = GetCombatRollDice();
            m_diceRoll = rollResult;
            // Only the line value of the global ratio modifier shifts the roll.
            int modifier = GetGlobalRatioModifier().m_lineValue;
            rollResult += modifier;
            // The result is clamped to -2..15, so it stays a valid key for
            // MainCombatEndingExcelId. For example, a roll of 11 with +6 becomes 15, and 3 with -7
            // becomes -2.
            if ( rollResult > 15 )
                rollResult = 15;
            if ( rollResult < -2 )
                rollResult = -2;
            m_modifiedRoll = rollResult;
            WBDebug.Log( "Dice roll : " + m_diceRoll + ", modified : " + m_modifiedRoll );
        }
    }
    #endregion

    #region CombatSystem

    public void ComputeCombatMainTableResult()
    {
        // Each call rolls new dice, so calling this twice for one combat gives a different table
        // result.
        ComputeModifiedCombatRollDice();

        m_combatTableResult = new MainCombatTableResult();
        // The clamped modified roll picks the table row; the ratio's printed form, from
        // m_modifiedRatio, picks each column below.
        string excelRollId = m_battleName + ParametersConstantsHelper.MainCombatEndingExcelId[m_modifiedRoll];
        WBDebug.Log( "m_modifiedRatio.PrintString() " + m_modifiedRatio.PrintString() );
        // Four cells of the same row are read: attacker life points lost, attacker retreat,
        // defender life points lost and defender retreat.
        m_combatTableResult.attPVToLose = ParametersData.GetParameterInt(excelRollId, (int)ParametersConstantsHelper.MainCombatTableColumnAttPVLost[m_modifiedRatio.PrintString()]);
        m_combatTableResult.attRetreat = ParametersData.GetParameterInt(excelRollId, (int)ParametersConstantsHelper.MainCombatTableColumnAttRetreat[m_modifiedRatio.PrintString()]);
        m_combatTableResult.defPVToLose = ParametersData.GetParameterInt(excelRollId, (int)ParametersConstantsHelper.MainCombatTableColumnDefPVLost[m_modifiedRatio.PrintString()]);
        m_combatTableResult.defRetreat = ParametersData.GetParameterInt(excelRollId, (int)ParametersConstantsHelper.MainCombatTableColumnDefRetreat[m_modifiedRatio.PrintString()]);

        WBDebug.Log( "Chargement données Excel MCT, attPVToLoose " + m_combatTableResult.attPVToLose + ", defPVToLoose : " + m_combatTableResult.defPVToLose );
    }


    public void InitCombatLosses( List<StackLogic> attackStacks, StackLogic defenseStack, CombatAttackStrength attackStrength = CombatAttackStrength.Normal  )
    {
        // Combat casualties and consequences
        m_stackToUpdate = new List<StackLogic>();
        // The defender comes first, then every attacking stack; all of them have their top unit
        // stored for animations before any loss is applied.
        m_stackToUpdate.Add( defenseStack );
        m_stackToUpdate.AddRange( attackStacks );
        foreach ( StackLogic s in m_stackToUpdate )
        {
            s.StoreTopUnitForAnimations();
        }
        m_combatLosses = new CombatLosses();
        // Attacker starting life points count only selected units, while the defender's total
        // covers the whole stack, matching the units that can take losses later.
        foreach ( StackLogic s in attackStacks )
        {
            m_combatLosses.attTotalPVAtStart += s.GetStackTotalLifePointsInSelected();
        }
        m_combatLosses.defTotalPVAtStart = defenseStack.GetStackTotalLifePoints();
    }

    public void ComputeCombatLosses( List<StackLogic> attackStacks, StackLogic defenseStack, CombatAttackStrength attackStrength = CombatAttackStrength.Normal )
    {
        // These scale the table result stored in m_combatTableResult in place. Integer division
        // rounds down, so AllOutAssault turns 5 points into 2 and Probe turns 3 into 6.
        if ( attackStrength == CombatAttackStrength.AllOutAssault )
        {
            m_combatTableResult.attPVToLose /= 2;
            m_combatTableResult.defPVToLose /= 2;
        }
        else if ( attackStrength == CombatAttackStrength.Probe )
        {
            m_combatTableResult.attPVToLose *= 2;
            m_combatTableResult.defPVToLose *= 2;
        }
        // The attacking faction is taken from the first stack, so attackStacks must not be empty
        // here or in the loss methods, which also use attackStacks[0].
        ScenarioConstants.Faction attackFaction = attackStacks[0].GetStackFaction();
        ScenarioConstants.Faction defenseFaction = defenseStack.GetStackFaction();
        // The loss algorithm is a scenario parameter; any value outside 0-4 uses the purely random
        // algorithm, like case 1.
        int lossesAlgo = ParametersData.GetParameterInt(m_scenarioData.ExcelId + "GEN021", 1);
        switch ( lossesAlgo )
        {
        case 0:
            ComputeCombatAttackingLossesRandomAndStrength( attackStacks, defenseStack );
            ComputeCombatDefendingLossesRandomAndStrength( defenseStack );
            break;
        case 1:
            ComputeCombatAttackingLossesRandom( attackStacks, defenseStack );
            ComputeCombatDefendingLossesRandom( defenseStack );
            break;
        case 2:
            ComputeCombatAttackingLossesByStrength( attackStacks, defenseStack );
            ComputeCombatDefendingLossesByStrength( defenseStack );
            break;
        case 3:
            ComputeCombatAttackingLossesProrata( attackStacks, defenseStack );
            ComputeCombatDefendingLossesProrata( defenseStack );
            break;
        case 4:
            ComputeCombatAttackingLossesRandomStrengthType( attackStacks, defenseStack );
            ComputeCombatDefendingLossesRandomStrengthType( defenseStack );
            break;
        default:
            ComputeCombatAttackingLossesRandom( attackStacks, defenseStack );
            ComputeCombatDefendingLossesRandom( defenseStack );
            break;
        }
        // The final totals, after the chosen algorithm has updated m_combatLosses, are reported
        // per faction.
        LostUnitPoint( m_combatLosses.attPVLosses, attackFaction );
        LostUnitPoint( m_combatLosses.defPVLosses, defenseFaction );
    }

    void ComputeCombatAttackingLossesRandomAndStrength( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
        // A countdown of life points still to remove, one point per loop pass; the difference from
        // the table value at the end is the loss actually applied.
        int tmpAttackerPVToLose = m_combatTableResult.attPVToLose;
        int attackerUnitsDestroyed = 0;
        int u;

        // The offset alternates the choice of victim: even values take index offset/2 and odd
        // values a random index. Offsets 0,1,2,3,4 pick index 0, random, index 1, random, index 2.
        // It keeps counting from one tier into the next.
        int alternateStrengthOffset = 0;

        // Every unit's status is recomputed through this first attack stack, whichever stack the
        // unit is in.
        StackLogic stack = attackStacks[0];
        // The contact pools are built from the defender's grid coordinates, and the ranged pools
        // below from the defender stack itself.
        List<UnitData> fieldUnitsAtContact = GetFieldContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
        List<UnitData> supportUnitsAtContact = GetSupportContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
        List<UnitData> commanderUnitsAtContact = GetCommanderContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );

        List<UnitData> fieldUnitsAtRange = GetFieldDistUnitsAtRange( attackStacks, defenseStack );
        List<UnitData> supportUnitsAtRange = GetSupportDistUnitsAtRange( attackStacks, defenseStack );
        List<UnitData> commanderUnitsAtRange = GetCommanderDistUnitsAtRange( attackStacks, defenseStack );

        // Losses go to tiers in order: field, support, then commander units at contact, then the
        // same three at range. A tier is used only once the tiers before it are empty.
        while ( fieldUnitsAtContact.Count > 0 && tmpAttackerPVToLose > 0)
        {
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, fieldUnitsAtContact.Count );
            UnitData unit = fieldUnitsAtContact[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            // A unit leaves the pool and is killed in its stack when its life points reach zero or
            // its recomputed status is Eliminated, whichever comes first.
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                fieldUnitsAtContact.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
            alternateStrengthOffset++;
            // The offset goes back to 0 once it passes the pool size, so the alternating walk
            // starts again at the first unit as the pool shrinks.
            if ( alternateStrengthOffset > fieldUnitsAtContact.Count )
                alternateStrengthOffset = 0;
        }
        // fighters lost are replaced by the supporters
        if ( tmpAttackerPVToLose <= 0 )
        {
            // Each early exit adds this call's losses to the totals with +=, which relies on
            // InitCombatLosses having reset m_combatLosses.
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }

        // Support units at contact take over the remaining points once the field units at contact
        // are gone.
        while ( supportUnitsAtContact.Count > 0 && tmpAttackerPVToLose > 0)
        {
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, supportUnitsAtContact.Count );
            UnitData unit = supportUnitsAtContact[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                supportUnitsAtContact.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
            alternateStrengthOffset++;
            if ( alternateStrengthOffset > supportUnitsAtContact.Count )
                alternateStrengthOffset = 0;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }

        while ( commanderUnitsAtContact.Count > 0 && tmpAttackerPVToLose > 0)
        {
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, commanderUnitsAtContact.Count );
            UnitData unit = commanderUnitsAtContact[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                commanderUnitsAtContact.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
            alternateStrengthOffset++;
            if ( alternateStrengthOffset > commanderUnitsAtContact.Count )
                alternateStrengthOffset = 0;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }

        while ( fieldUnitsAtRange.Count > 0 && tmpAttackerPVToLose > 0)
        {
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, fieldUnitsAtRange.Count );
            UnitData unit = fieldUnitsAtRange[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                fieldUnitsAtRange.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
            alternateStrengthOffset++;
            if ( alternateStrengthOffset > fieldUnitsAtRange.Count )
                alternateStrengthOffset = 0;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }


        while ( supportUnitsAtRange.Count > 0 && tmpAttackerPVToLose > 0)
        {
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, supportUnitsAtRange.Count );
            UnitData unit = supportUnitsAtRange[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                supportUnitsAtRange.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
            alternateStrengthOffset++;
            if ( alternateStrengthOffset > supportUnitsAtRange.Count )
                alternateStrengthOffset = 0;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }


        while ( commanderUnitsAtRange.Count > 0 && tmpAttackerPVToLose > 0)
        {
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, commanderUnitsAtRange.Count );
            UnitData unit = commanderUnitsAtRange[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );

            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                commanderUnitsAtRange.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
            alternateStrengthOffset++;
            if ( alternateStrengthOffset > commanderUnitsAtRange.Count )
                alternateStrengthOffset = 0;
        }

        // If every pool empties before the countdown ends, the points left are not applied. For
        // example, 6 points against units holding 4 life points in total record 4 lost.
        m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
        m_combatLosses.attUnitLosses += attackerUnitsDestroyed;

    }

    void ComputeCombatDefendingLossesRandomAndStrength( StackLogic defenseStack )
    {
        // The defender has one pool and no tiers; unlike the attacker methods, the totals at the
        // end are assigned with = rather than added.
        int tmpDefenderPVToLose = m_combatTableResult.defPVToLose;
        int defenderUnitsDestroyed = 0;
        List<UnitData> destroyedUnits = new List<UnitData>();
        int u;

        int alternateStrengthOffset = 0;

        StackLogic stack = defenseStack;
        // The loop works on a copy of the stack's units, so removing eliminated units from this
        // list is separate from the stack's own collection.
        List<UnitData> unitsToCheck = new List<UnitData>(defenseStack.Units);
        while ( unitsToCheck.Count > 0 && tmpDefenderPVToLose > 0)
        {

            // The same even/random alternation as on the attacking side, with the offset reset
            // once it passes the pool size.
            if ( alternateStrengthOffset % 2 == 0 )
                u = alternateStrengthOffset / 2;
            else
                u = m_impulsionRandom.Next( 0, unitsToCheck.Count );
            UnitData unit = unitsToCheck[u];
            unit.CurrentLifePoint -= 1;
            WBDebug.Log( "*** UNIT : " + unit.ExcelId + " losing 1pv, new pv : " + unit.CurrentLifePoint );
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                WBDebug.Log( "*** KILLING UNIT : " + unit.ExcelId );
                unitsToCheck.Remove( unit );
                KillLogicUnitInStack( unit, defenseStack );
                defenderUnitsDestroyed += 1;
            }
            tmpDefenderPVToLose -= 1;
            alternateStrengthOffset++;
            if ( alternateStrengthOffset > unitsToCheck.Count )
                alternateStrengthOffset = 0;
        }
        // The recorded loss can be smaller than the table value when every defending unit is
        // eliminated first.
        m_combatLosses.defPVLosses = m_combatTableResult.defPVToLose - tmpDefenderPVToLose;
        m_combatLosses.defUnitLosses = defenderUnitsDestroyed;
    }

    void ComputeCombatAttackingLossesRandom( List<StackLogic> attackStacks, StackLogic defenseStack )
    {
        // Same tier order and bookkeeping as ComputeCombatAttackingLossesRandomAndStrength, except
        // that each point goes to a unit chosen uniformly at random.
        int tmpAttackerPVToLose = m_combatTableResult.attPVToLose;
        int attackerUnitsDestroyed = 0;
        List<UnitData> destroyedUnits = new List<UnitData>();
        int u;

        StackLogic stack = attackStacks[0];
        List<UnitData> fieldUnitsAtContact = GetFieldContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
        List<UnitData> supportUnitsAtContact = GetSupportContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
        List<UnitData> commanderUnitsAtContact = GetCommanderContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );

        List<UnitData> fieldUnitsAtRange = GetFieldDistUnitsAtRange( attackStacks, defenseStack );
        List<UnitData> supportUnitsAtRange = GetSupportDistUnitsAtRange( attackStacks, defenseStack );
        List<UnitData> commanderUnitsAtRange = GetCommanderDistUnitsAtRange( attackStacks, defenseStack );

        while ( fieldUnitsAtContact.Count > 0 && tmpAttackerPVToLose > 0)
        {
            // Next(0, Count) returns an index from 0 to Count-1, so a unit can be hit again as
            // long as it stays in the pool.
            u = m_impulsionRandom.Next( 0, fieldUnitsAtContact.Count );
            UnitData unit = fieldUnitsAtContact[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                fieldUnitsAtContact.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
        }
        // fighters lost are replaced by the supporters
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }

        while ( supportUnitsAtContact.Count > 0 && tmpAttackerPVToLose > 0)
        {
            u = m_impulsionRandom.Next( 0, supportUnitsAtContact.Count );
            UnitData unit = supportUnitsAtContact[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                supportUnitsAtContact.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }

        while ( commanderUnitsAtContact.Count > 0 && tmpAttackerPVToLose > 0)
        {
            u = m_impulsionRandom.Next( 0, commanderUnitsAtContact.Count );
            UnitData unit = commanderUnitsAtContact[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                commanderUnitsAtContact.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }

        while ( fieldUnitsAtRange.Count > 0 && tmpAttackerPVToLose > 0)
        {
            u = m_impulsionRandom.Next( 0, fieldUnitsAtRange.Count );
            UnitData unit = fieldUnitsAtRange[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                fieldUnitsAtRange.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }


        while ( supportUnitsAtRange.Count > 0 && tmpAttackerPVToLose > 0)
        {
            u = m_impulsionRandom.Next( 0, supportUnitsAtRange.Count );
            UnitData unit = supportUnitsAtRange[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                supportUnitsAtRange.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }
            tmpAttackerPVToLose -= 1;
        }
        if ( tmpAttackerPVToLose <= 0 )
        {
            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
            m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
            return;
        }


        while ( commanderUnitsAtRange.Count > 0 && tmpAttackerPVToLose > 0)
        {
            u = m_impulsionRandom.Next( 0, commanderUnitsAtRange.Count );
            UnitData unit = commanderUnitsAtRange[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );

            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                commanderUnitsAtRange.Remove( unit );
                KillLogicUnitInStacksList( unit, attackStacks );
                attackerUnitsDestroyed += 1;
            }

            tmpAttackerPVToLose -= 1;
        }

        // Losses are added to the totals, so this adds to whatever m_combatLosses already holds.
        m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - tmpAttackerPVToLose;
        m_combatLosses.attUnitLosses += attackerUnitsDestroyed;
    }

    void ComputeCombatDefendingLossesRandom( StackLogic defenseStack )
    {
        // Defender losses under the random algorithm: each point goes to a random unit still in
        // the pool until the points or the units run out.
        int tmpDefenderPVToLose = m_combatTableResult.defPVToLose;
        int defenderUnitsDestroyed = 0;
        List<UnitData> destroyedUnits = new List<UnitData>();
        int u;

        StackLogic stack = defenseStack;
        // Copied so that eliminated units can be removed from the pool during the loop.
        List<UnitData> unitsToCheck = new List<UnitData>(defenseStack.Units);
        while ( unitsToCheck.Count > 0 && tmpDefenderPVToLose > 0)
        {

            u = m_impulsionRandom.Next( 0, unitsToCheck.Count );
            UnitData unit = unitsToCheck[u];
            unit.CurrentLifePoint -= 1;
            unit.m_unitImpulsionData.LifePointsLost += 1;
            stack.ComputeUnitStatus( unit );
            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
            {
                unitsToCheck.Remove( unit );
                KillLogicUnitInStack( unit, defenseStack );
                defenderUnitsDestroyed += 1;
            }
            tmpDefenderPVToLose -= 1;
        }
        // Assigned rather than added, so only this call's defender losses are kept.
        m_combatLosses.defPVLosses = m_combatTableResult.defPVToLose - tmpDefenderPVToLose;
        m_combatLosses.defUnitLosses = defenderUnitsDestroyed;
    }
    #endregion

}

}
