using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameRules
{
    /// <summary>
    /// The result of one attack or bombing as the panels show it. It is made before the action is
    /// carried out, when it notes every unit that takes part (the actors and the defending stack)
    /// and where every stack stands; ComputeCombatResult, once the action is done, reads the
    /// losses, ratios, dice and retreats of the scenario and makes one line per unit with what the
    /// unit lost; the steps of status lost, which the scenario does not count, are added up from
    /// the lines.
    /// </summary>
    public class CombatResult
    {
        #region Titles of the stack lines

        private const string m_mainStackTitle = "WB000TRAUCT017";
        private const string m_defenderStackTitle = "WB000TRAUCT018";
        private const string m_rangedStackTitle = "WB000TRAUCT019";
        private const string m_joiningStackTitle = "WB000TRAUCT020";
        private const string m_airUnitsFlag = "AIU";

        #endregion

        /// <summary>
        /// A unit as it stood before the combat.
        /// </summary>
        private class UnitBefore
        {
            public UnitData m_unit;
            public StackLogic m_stack;
            public AirUnitLogic m_airUnit;
            public bool m_attacker;
            public string m_title;
            public string m_flag;
            public int m_lifePoints;
            public float m_fatigue;
            public bool m_exhausted;
            public ScenarioConstants.UnitStatus m_status;
            public float m_attack;
            public float m_defense;
        }

        private List<UnitBefore> m_unitsBefore = new List<UnitBefore>();

        private Dictionary<StackLogic, MapCoordinate> m_actorsStackCoordinate = new Dictionary<StackLogic, MapCoordinate>();
        private Dictionary<string, UnitLineResult> m_unitLineResultList = new Dictionary<string, UnitLineResult>();

        private CombatLosses m_combatLosses = new CombatLosses();
        private CombatResultType m_combatResultType = CombatResultType.NoLoss;
        private bool m_theAttackerIsThePlayer = false;
        private bool m_bombing = false;
        private bool m_retreat = false;

        private int m_ratioAttFinal = 0;
        private int m_ratioDefFinal = 0;
        private int m_ratioAttBeforeDCA = 0;
        private int m_ratioDefBeforeDCA = 0;
        private bool m_dca = false;
        private int m_dcaRatioLoss = 0;
        private bool m_ambush = false;
        private int m_ambushRatioLoss = 0;
        private int m_diceFinal = 0;
        private int m_diceModifier = 0;
        private List<int> m_dicesList = new List<int>();

        private WBColor m_colorLeft;
        private WBColor m_colorRight;
        private WBColor m_colorLeftLight;
        private WBColor m_colorLightRight;

        #region Accessors

        public CombatLosses CombatLosses { get { return m_combatLosses; } }
        public CombatResultType CombatResultType { get { return m_combatResultType; } }
        public bool TheAttackerIsThePlayer { get { return m_theAttackerIsThePlayer; } }
        public bool Bombing { get { return m_bombing; } }

        /// <summary>
        /// A stack of the defence retreated.
        /// </summary>
        public bool Retreat { get { return m_retreat; } }

        /// <summary>
        /// One line per unit that took part, by unit id: the attackers' stacks first, the main
        /// stack leading, then the air units, then the defending stack.
        /// </summary>
        public Dictionary<string, UnitLineResult> UnitLineResultList { get { return m_unitLineResultList; } }

        /// <summary>
        /// Where each stack stood before the combat, a destroyed one included.
        /// </summary>
        public Dictionary<StackLogic, MapCoordinate> ActorsStackCoordinate { get { return m_actorsStackCoordinate; } }

        /// <summary>
        /// Final ratio; for a bombing the attack points, with no defence figure.
        /// </summary>
        public int RatioAttFinal { get { return m_ratioAttFinal; } }
        public int RatioDefFinal { get { return m_ratioDefFinal; } }
        public int RatioAttBeforeDCA { get { return m_ratioAttBeforeDCA; } }
        public int RatioDefBeforeDCA { get { return m_ratioDefBeforeDCA; } }

        /// <summary>
        /// Anti-aircraft fire took place, and what it took off the ratio.
        /// </summary>
        public bool DCA { get { return m_dca; } }
        public int DCARatioLoss { get { return m_dcaRatioLoss; } }

        public bool Ambush { get { return m_ambush; } }
        public int AmbushRatioLoss { get { return m_ambushRatioLoss; } }

        /// <summary>
        /// The roll with its modifier in, the modifier, and each die rolled.
        /// </summary>
        public int DiceFinal { get { return m_diceFinal; } }
        public int DiceModifier { get { return m_diceModifier; } }
        public List<int> DicesList { get { return m_dicesList; } }

        /// <summary>
        /// Left is the attacker's side, right the defender's.
        /// </summary>
        public WBColor ColorLeft { get { return m_colorLeft; } }
        public WBColor ColorRight { get { return m_colorRight; } }
        public WBColor ColorLeftLight { get { return m_colorLeftLight; } }
        public WBColor ColorRightLight { get { return m_colorLightRight; } }

        #endregion

        /// <summary>
        /// Must be made before the action with these actors and this target is carried out. The
        /// actors' stacks get the actors as their selection, as the action itself does.
        /// </summary>
        public CombatResult(ScenarioLogic scenarioLogic, List<string> actorsList, MapCoordinate targetCoordinates)
        {
            foreach (StackLogic stack in scenarioLogic.Stacks)
            {
                MapCoordinate coordinate = stack.GetCoordinates();
                if (coordinate != null)
                {
                    m_actorsStackCoordinate[stack] = new MapCoordinate(coordinate.m_x, coordinate.m_y);
                }
            }

            ScenarioConstants.Faction attackerFaction = scenarioLogic.ScenarioDatas.ActiveFaction;
            m_theAttackerIsThePlayer = attackerFaction == scenarioLogic.ScenarioDatas.PlayerFaction;

            // The main stack is the first ground stack of the actors when it stands next to the
            // target; a bombing has none.
            HexagonLogic targetHexagon = scenarioLogic.LogicMap.GetHexagonByGridCoord(targetCoordinates);
            StackLogic defenderStack = targetHexagon != null ? targetHexagon.StackLogic : null;
            List<StackLogic> attackerStacks = scenarioLogic.GetStacksWithSelectedUnitsFromActorsList(actorsList);

            int joiningIndex = 0;
            int rangedIndex = 0;
            for (int i = 0; i < attackerStacks.Count; i++)
            {
                StackLogic stack = attackerStacks[i];
                string title;
                string flag;
                bool onlySupport = stack.SelectedUnits.TrueForAll(unit => stack.IsUnitSupport(unit));
                if (i == 0 && !onlySupport && defenderStack != null && stack.GetCoordinates().DistanceTo(defenderStack.GetCoordinates()) <= 1.0f)
                {
                    title = m_mainStackTitle;
                    flag = "A";
                }
                else if (!onlySupport)
                {
                    title = m_joiningStackTitle;
                    flag = "B" + (++joiningIndex);
                }
                else
                {
                    title = m_rangedStackTitle;
                    flag = "S" + (++rangedIndex);
                }

                foreach (UnitData unit in stack.SelectedUnits)
                {
                    AddUnitBefore(unit, stack, null, true, title, flag);
                }
            }

            foreach (string actor in actorsList)
            {
                AirUnitLogic airUnit = scenarioLogic.GetAirUnitFromId(actor);
                if (airUnit != null)
                {
                    AddUnitBefore(airUnit.AirUnitData, null, airUnit, true, m_rangedStackTitle, m_airUnitsFlag);
                }
            }

            if (defenderStack != null)
            {
                foreach (UnitData unit in defenderStack.Units)
                {
                    AddUnitBefore(unit, defenderStack, null, false, m_defenderStackTitle, string.Empty);
                }
            }

            float[] color = scenarioLogic.GetFactionColor(attackerFaction);
            m_colorLeft = ToWBColor(color);
            color = scenarioLogic.GetFactionLightColor(attackerFaction);
            m_colorLeftLight = ToWBColor(color);
            ScenarioConstants.Faction defenderFaction = scenarioLogic.GetEnemyFaction(attackerFaction);
            color = scenarioLogic.GetFactionColor(defenderFaction);
            m_colorRight = ToWBColor(color);
            color = scenarioLogic.GetFactionLightColor(defenderFaction);
            m_colorLightRight = ToWBColor(color);
        }

        /// <summary>
        /// Reads the result of the attack or bombing just carried out, before the retreats are
        /// ended (RetreatEndLogic clears them).
        /// </summary>
        public void ComputeCombatResult(ScenarioLogic scenarioLogic, bool bombing)
        {
            m_bombing = bombing;
            m_combatLosses = CopyLosses(scenarioLogic.m_combatLosses);
            m_retreat = scenarioLogic.m_retreatDisplayResult.Count > 0;

            if (bombing)
            {
                m_ratioAttFinal = scenarioLogic.BombingAttackPoints;
                m_ratioDefFinal = 0;
                m_ratioAttBeforeDCA = scenarioLogic.RatioBeforeDCA != null ? scenarioLogic.RatioBeforeDCA.m_attack : m_ratioAttFinal;
                m_ratioDefBeforeDCA = 0;
                m_diceFinal = scenarioLogic.m_diceRoll;
                m_diceModifier = 0;
            }
            else
            {
                m_ratioAttFinal = scenarioLogic.ModifiedRatio.m_attack;
                m_ratioDefFinal = scenarioLogic.ModifiedRatio.m_defense;
                m_ratioAttBeforeDCA = scenarioLogic.RatioBeforeDCA.m_attack;
                m_ratioDefBeforeDCA = scenarioLogic.RatioBeforeDCA.m_defense;
                m_diceFinal = scenarioLogic.m_modifiedRoll;
                m_diceModifier = scenarioLogic.m_modifiedRoll - scenarioLogic.m_diceRoll;
            }
            m_dicesList = scenarioLogic.DicesList != null ? new List<int>(scenarioLogic.DicesList) : new List<int>();

            m_dca = scenarioLogic.m_DCAHasBeen;
            m_dcaRatioLoss = scenarioLogic.DCARatioLoss;
            m_ambush = m_combatLosses.hasAmbushOccured;
            m_ambushRatioLoss = m_ambush ? scenarioLogic.AmbushRatioLoss : 0;

            // Stacks the combat changed that were not noted before (none are expected) are placed
            // where they stand now.
            if (scenarioLogic.StacksToUpdate != null)
            {
                foreach (StackLogic stack in scenarioLogic.StacksToUpdate)
                {
                    if (stack != null && !m_actorsStackCoordinate.ContainsKey(stack) && stack.GetCoordinates() != null)
                    {
                        m_actorsStackCoordinate.Add(stack, new MapCoordinate(stack.GetCoordinates().m_x, stack.GetCoordinates().m_y));
                    }
                }
            }

            m_combatResultType = ComputeCombatResultType(scenarioLogic);

            m_unitLineResultList.Clear();
            foreach (UnitBefore before in m_unitsBefore)
            {
                UnitLineResult line = ComputeUnitLine(scenarioLogic, before);
                // The loss texts count a line once: it starts checked and is unchecked when read.
                line.Checked = true;
                m_unitLineResultList[before.m_unit.ExcelId] = line;
                AddStatusLosses(before, line);
            }
        }

        /// <summary>
        /// The steps of status the unit lost go to its side's status losses; the step an
        /// exhaustion the combat brought adds is counted apart, as lost by tiredness.
        /// </summary>
        private void AddStatusLosses(UnitBefore before, UnitLineResult line)
        {
            int statusLosses = Math.Max(-line.Sta, 0);
            int byTiredness = statusLosses > 0 && line.IsUnitExhausted && !before.m_exhausted ? 1 : 0;
            if (before.m_attacker)
            {
                m_combatLosses.attStatusLosses += statusLosses;
                m_combatLosses.attStatusLossesByTiredness += byTiredness;
            }
            else
            {
                m_combatLosses.defStatusLosses += statusLosses;
                m_combatLosses.defStatusLossesByTiredness += byTiredness;
            }
        }

        private void AddUnitBefore(UnitData unit, StackLogic stack, AirUnitLogic airUnit, bool attacker, string title, string flag)
        {
            UnitBefore before = new UnitBefore();
            before.m_unit = unit;
            before.m_stack = stack;
            before.m_airUnit = airUnit;
            before.m_attacker = attacker;
            before.m_title = title;
            before.m_flag = flag;
            before.m_lifePoints = unit.CurrentLifePoint;
            before.m_fatigue = unit.Fatigue;
            if (stack != null)
            {
                // Reading the attack brings the unit's status up to date, so it is read after.
                before.m_attack = stack.GetUnitNormalAttack(unit);
                before.m_defense = stack.GetUnitNormalDefense(unit);
                before.m_exhausted = stack.IsUnitExhausted(unit);
            }
            before.m_status = unit.Status;
            m_unitsBefore.Add(before);
        }

        /// <summary>
        /// Left is the attacker, right the defender: a side destroyed, then a retreat, then the
        /// sides that lost points.
        /// </summary>
        private CombatResultType ComputeCombatResultType(ScenarioLogic scenarioLogic)
        {
            bool attackerDestroyed = !m_bombing && m_combatLosses.attTotalPVAtStart > 0 && m_combatLosses.attPVLosses >= m_combatLosses.attTotalPVAtStart;
            bool defenderDestroyed = m_combatLosses.defTotalPVAtStart > 0 && m_combatLosses.defPVLosses >= m_combatLosses.defTotalPVAtStart;

            if (attackerDestroyed && defenderDestroyed)
            {
                return CombatResultType.LeftAndRightDestroyed;
            }
            if (attackerDestroyed)
            {
                return CombatResultType.LeftDestroyed;
            }
            if (defenderDestroyed)
            {
                return CombatResultType.RightDestroyed;
            }
            if (m_retreat)
            {
                return CombatResultType.RightRetreat;
            }
            if (!m_bombing && scenarioLogic.m_combatTableResult != null && scenarioLogic.m_combatTableResult.attRetreat > 0)
            {
                return CombatResultType.LeftRetreat;
            }
            if (m_combatLosses.attPVLosses > 0 && m_combatLosses.defPVLosses > 0)
            {
                return CombatResultType.LeftAndRightLoss;
            }
            if (m_combatLosses.attPVLosses > 0)
            {
                return CombatResultType.LeftLoss;
            }
            if (m_combatLosses.defPVLosses > 0)
            {
                return CombatResultType.RightLoss;
            }
            return CombatResultType.NoLoss;
        }

        /// <summary>
        /// The line holds what the unit lost (negative figures) and the fatigue it gained; a
        /// destroyed unit loses all its attack and defence. Its keyword is one the unit line shows:
        /// Combat for a destroyed unit, Chase for a retreat, Survive otherwise.
        /// </summary>
        private UnitLineResult ComputeUnitLine(ScenarioLogic scenarioLogic, UnitBefore before)
        {
            UnitData unit = before.m_unit;
            string name;
            int pv;
            int fatigue = 0;
            int status = 0;
            int attack = 0;
            int defense = 0;
            bool exhausted = false;
            UnitLineResultKeyword keyword = UnitLineResultKeyword.Survive;

            if (before.m_airUnit != null)
            {
                name = before.m_airUnit.GetNameLocalId();
                AirUnitResult airResult;
                if (scenarioLogic.AirUnitCombatResult != null && scenarioLogic.AirUnitCombatResult.TryGetValue(unit.ExcelId, out airResult))
                {
                    pv = -airResult.m_totalPvLoss;
                    keyword = airResult.m_totalPvLoss >= airResult.m_initialPv ? UnitLineResultKeyword.Combat : UnitLineResultKeyword.Survive;
                }
                else
                {
                    pv = -(before.m_lifePoints - Math.Max(unit.CurrentLifePoint, 0));
                }
            }
            else
            {
                name = unit.GetNameLocalId();
                pv = -(before.m_lifePoints - Math.Max(unit.CurrentLifePoint, 0));
                fatigue = (int)Math.Round(unit.Fatigue - before.m_fatigue);

                StackLogic stackNow = scenarioLogic.GetStackFromUnitsList(unit.ExcelId);
                bool destroyed = stackNow == null || unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated;
                if (destroyed)
                {
                    status = -((int)ScenarioConstants.UnitStatus.Eliminated - (int)before.m_status);
                    attack = -(int)Math.Round(before.m_attack);
                    defense = -(int)Math.Round(before.m_defense);
                }
                else
                {
                    status = -((int)unit.Status - (int)before.m_status);
                    attack = (int)Math.Round(stackNow.GetUnitNormalAttack(unit) - before.m_attack);
                    defense = (int)Math.Round(stackNow.GetUnitNormalDefense(unit) - before.m_defense);
                    exhausted = stackNow.IsUnitExhausted(unit);
                }

                RetreatResult retreatResult = GetRetreatResult(scenarioLogic, before.m_stack, stackNow);
                if (destroyed)
                {
                    keyword = UnitLineResultKeyword.Combat;
                }
                else if (retreatResult != RetreatResult.Invalid)
                {
                    keyword = UnitLineResultKeyword.Chase;
                }
            }

            return new UnitLineResult(name, before.m_title, before.m_flag, before.m_attacker, pv, fatigue, status, attack, defense, keyword, exhausted);
        }

        /// <summary>
        /// How the unit's stack retreated, Invalid when it did not.
        /// </summary>
        private RetreatResult GetRetreatResult(ScenarioLogic scenarioLogic, StackLogic stackBefore, StackLogic stackNow)
        {
            foreach (KeyValuePair<StackLogic, RetreatResultAnimation> retreat in scenarioLogic.m_retreatDisplayResult)
            {
                if (retreat.Key == stackBefore || retreat.Key == stackNow)
                {
                    return retreat.Value.m_retreatAction;
                }
            }
            return RetreatResult.Invalid;
        }

        private static CombatLosses CopyLosses(CombatLosses losses)
        {
            CombatLosses copy = new CombatLosses();
            copy.attPVLosses = losses.attPVLosses;
            copy.attUnitLosses = losses.attUnitLosses;
            copy.defPVLosses = losses.defPVLosses;
            copy.defUnitLosses = losses.defUnitLosses;
            copy.attTotalPVAtStart = losses.attTotalPVAtStart;
            copy.defTotalPVAtStart = losses.defTotalPVAtStart;
            copy.attStatusLosses = losses.attStatusLosses;
            copy.defStatusLosses = losses.defStatusLosses;
            copy.attStatusLossesByTiredness = losses.attStatusLossesByTiredness;
            copy.defStatusLossesByTiredness = losses.defStatusLossesByTiredness;
            copy.ambushPVLosses = losses.ambushPVLosses;
            copy.hasAmbushOccured = losses.hasAmbushOccured;
            return copy;
        }

        private static WBColor ToWBColor(float[] color)
        {
            return UnityHelper.ColorToWBColor(new Color(color[0], color[1], color[2], color[3]));
        }
    }
}
