/*
 * Plain data holders for combat resolution: modifiers acting on a camp, a result modifier, a
 * column-and-line shift, the attack:defense ratio, the dice profile, the main-table outcome per
 * side and the tally of losses. Apart from construction and text output, the only behaviour is on
 * the ratio, which can be ordered and reduced to a difference. Each parameterless constructor sets
 * enum fields to Invalid and numbers to zero or false. The public fields are then written
 * directly, and the PrintString methods build one-line summaries from them.
 */
using System;               // System.Math
using System.IO;            // Lecture et Ecriture de fichiers
using System.Collections.Generic;
using System.Linq;          // Extensions d'IEnumerable : Where, Select, First, Count, etc.

namespace GameRules
{
    /// <summary>
    /// Pairs a retreat result with an orientation; it has no constructor, so both fields start at
    /// their type defaults.
    /// </summary>
    public class RetreatResultAnimation {
        public RetreatResult m_retreatAction;
        public MapOrientation m_destinationOrientation;
    }

    public class CombatModifier
	{
		public CombatModifierImpact m_impact;
		public CombatModifierType m_type;
		public CombatCamp m_camp;
		public int m_value;

		/// <summary>
		/// Every field starts at Invalid or zero, so a modifier with no assigned type, impact or
		/// camp reads as Invalid rather than as some real value.
		/// </summary>
		public CombatModifier()
		{
			m_impact = CombatModifierImpact.Invalid;
			m_type = CombatModifierType.Invalid;
			m_camp = CombatCamp.Invalid;
			m_value = 0;
		}

        public string PrintString()
        {
            return "type : " + m_type + ", impact : " + m_impact + ", value : " + m_value + ", camp : " + m_camp;
        }
	}

    public class ResultModifier
    {
        public CombatModifierType m_type;
        public CombatCamp m_camp;

        public ResultModifier()
        {
            m_type = CombatModifierType.Invalid;
            m_camp = CombatCamp.Invalid;
        }

        public string PrintString()
        {
            return "type : " + m_type + ", camp : " + m_camp;
        }
    }

    public class GlobalCombatModifier
    {
        public int m_columnValue;
        public int m_lineValue;

        public GlobalCombatModifier()
        {
            m_columnValue = 0;
            m_lineValue = 0;
        }

        public string PrintString()
        {
            return "Column : " + m_columnValue + ", Line : " + m_lineValue;
        }
    }

    // Rapports de combats
    public class CombatRatio : IComparable<CombatRatio>
    {
        public int m_attack;
        public int m_defense;

        public CombatRatio()
        {
            m_attack = 0;
            m_defense = 0;
        }

        /// <summary>
        /// Copies both counts, so later changes to the copy leave toCopy untouched; a null toCopy
        /// throws NullReferenceException.
        /// </summary>
        public CombatRatio(CombatRatio toCopy)
        {
            m_attack = toCopy.m_attack;
            m_defense = toCopy.m_defense;
        }

        public string PrintString()
        {
            return ( m_attack.ToString() + ":" + m_defense.ToString() );
        }

        /// <summary>
        /// Orders by attack ascending, and on equal attack reverses the defense comparison so a
        /// smaller defense sorts later. For example 3:2 against 3:1 gives 1.CompareTo(2) = -1,
        /// placing 3:2 before 3:1, while 2:5 against 3:1 gives -1 from the attack alone.
        /// </summary>
        public int CompareTo(CombatRatio otherRatio)
        {
            if (m_attack == otherRatio.m_attack)
            {
                return otherRatio.m_defense.CompareTo(m_defense);
            }
            else
            {
                return m_attack.CompareTo(otherRatio.m_attack);
            }
        }

        /// <summary>
        /// Attack minus defense, e.g. 5:3 gives 2 and 2:4 gives -2.
        /// </summary>
        public int Diff()
        {
            return m_attack - m_defense;
        }
    }

    // Profil de dé(s) utilisé pour un combat
    public class DiceProfile
    {
        public int m_nbDice;
        public int m_nbFaces;

        public DiceProfile()
        {
            m_nbDice = 0;
            m_nbFaces = 0;
        }

        /// <summary>
        /// Count, the letter D, then faces, e.g. 2 dice of 6 faces gives 2D6; a fresh profile gives
        /// 0D0.
        /// </summary>
        public string PrintString()
        {
            return ( m_nbDice + "D" + m_nbFaces );
        }
    }

    public class MainCombatTableResult
    {
        public int attPVToLose;
        public int attRetreat;
        public int defPVToLose;
        public int defRetreat;

        public MainCombatTableResult()
        {
            attPVToLose = 0;
            attRetreat = 0;
            defPVToLose = 0;
            defRetreat = 0;
        }
    }

    // Structure qui va contenir les pertes
    public class CombatLosses
    {
        public int attPVLosses;
        public int attUnitLosses;
        public int defPVLosses;
        public int defUnitLosses;
        public int attTotalPVAtStart;
        public int defTotalPVAtStart;

        // Pour les pertes de statuts suites à des résultat de combat
        public int attStatusLosses;
        public int defStatusLosses;

        // Pour les pertes de statuts dûes au tir, e.g. L --> F29 ou F --> PC
        public int attStatusLossesByTiredness;
        public int defStatusLossesByTiredness;

        // Pour les pertes d'embuscade dûes au tirn e.g. le poucentage de pertes qui ne seront pas compté dans le résultat de combat.
        public int ambushPVLosses;

        public bool hasAmbushOccured;

        public CombatLosses()
        {
            attPVLosses = 0;
            attUnitLosses = 0;
            defPVLosses = 0;
            defUnitLosses = 0;
            attTotalPVAtStart = 0;
            defTotalPVAtStart = 0;
            attStatusLosses = 0;
            defStatusLosses = 0;
            attStatusLossesByTiredness = 0;
            defStatusLossesByTiredness = 0;
            ambushPVLosses = 0;
            hasAmbushOccured = false;
        }

        public string PrintString()
        {
            // Losses are shown against the starting total, e.g. 3 PV lost out of 10 with one unit
            // lost reads pv/3/10, units/1; status, tiredness and ambush fields are left out of the
            // text.
            return "Att : pv/" + attPVLosses + "/" + attTotalPVAtStart + ", units/" + attUnitLosses + " | Def : pv/" + defPVLosses + "/" + defTotalPVAtStart + ", units/" + defUnitLosses;
        }
    }
}
