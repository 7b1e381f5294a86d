/*
 * Builds a separate scenario for evaluating a defense line: it copies the scenario data and starts
 * a new ScenarioLogic on it, sharing the source's map and parameter objects. A child line is built
 * from its father's scenario and gets its own copy of the father's hexagon entries.
 * EvaluateNeededDefensives then sets each hexagon's fDefense to the total normal attack of enemy
 * units within range, as seen in this line's scenario.
 */
using System;
using System.Collections.Generic;
using static GameRules.WBString;

namespace GameRules.IATelveren
{
    /// <summary>
    /// Restricted copy of a ScenarioLogic
    /// because it only keeps the properties that we want ( DefenseHexagons ) 
    /// </summary>
    public class IADefenseLine
    {
        /// <summary>
        /// Null for a root line; set by the copying constructor.
        /// </summary>
        public IADefenseLine m_fatherLine = null;

        public ScenarioLogic m_scenarioLogic = null;     /*! Logic scenario of the game in play. */
        public ScenarioData m_scenarioData = null;
        public MapLogic m_baseLogicMap = null;
        public WBParametersData m_baseParametersData = null;

        /// <summary>
        /// Each entry pairs a hex with the enemy attack pressure measured on it; an empty list
        /// makes evaluation do nothing.
        /// </summary>
        public List<IAHexagonNeededValues> DefenseHexagons = null;
        public List<HexagonLogic> RightWing = null;
        public List<HexagonLogic> LeftWing = null;

        /// <summary>
        /// The father must already be initialized; its hexagon list and entries are copied, so
        /// evaluating the child leaves the father's values as they were.
        /// </summary>
        public IADefenseLine(IADefenseLine FatherLine)
        {
            m_fatherLine = FatherLine;

            Init(m_fatherLine.m_scenarioLogic);

            DefenseHexagons = m_fatherLine.DefenseHexagons.ConvertAll(av => new IAHexagonNeededValues { Hex = av.Hex, fDefense = av.fDefense });
        }

        public IADefenseLine(ScenarioLogic scenarioLogic)
        {
            Init(scenarioLogic);

            DefenseHexagons = new List<IAHexagonNeededValues>();
        }

        /// <summary>
        /// Only the scenario data is copied; the map and parameter objects are the same instances
        /// as the source's.
        /// </summary>
        public void Init(ScenarioLogic scenarioLogic)
        {
            m_baseLogicMap = scenarioLogic.LogicMap;
            m_baseParametersData = scenarioLogic.ParametersData;

            m_scenarioData = new ScenarioData(scenarioLogic.ScenarioDatas);

            m_scenarioLogic = new ScenarioLogic();

            InitScenarioLogic();
        }

        public void InitScenarioLogic()
        {
            foreach (UnitData unit in m_scenarioData.UnitsList)
            {
                // Units whose id contains either of two fixed ids are given supply level Ok in the
                // copied data before the game is started from it.
                if (unit.ExcelId.Contains("GRUNUM399") || unit.ExcelId.Contains("GRUNUM398"))
                    unit.SupplyLevel = ScenarioConstants.SupplyLevel.Ok;
            }
            // Started as a saved game on the shared base map, with the copied unit data.
            m_scenarioLogic.StartSavedGame(m_scenarioData, m_baseParametersData, null, true, m_baseLogicMap);
        }

        public void EvaluateNeededDefensives()
        {
            foreach (IAHexagonNeededValues av in this.DefenseHexagons)
            {
                Dictionary<UnitData, StackLogic> unitsAround = StackLogic.IA_GetEnemiesUnitsAtRange(m_scenarioLogic, av.Hex);

                // Reset to zero before summing, so a repeated call gives the current total rather
                // than adding to an old one.
                av.fDefense = 0;

                foreach (KeyValuePair<UnitData, StackLogic> u in unitsAround)
                {
                    // Each enemy adds its normal attack as computed by its own stack; with two
                    // enemies at 4 and 6, fDefense becomes 10.
                    av.fDefense += u.Value.GetUnitNormalAttack(u.Key);
                }
            }
        }
    }
}
