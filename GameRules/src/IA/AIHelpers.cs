/*
 * Provides comparers that AI code can pass to sorts to rank hexes, stacks and coordinates.
 * DefenseInterestHexagon orders hexes by distance to an objective hex. It breaks ties by the
 * cheapest movement cost into a neighbor that lies closer to that objective, and needs m_objective
 * and m_currentStack set before any comparison. The two stack comparers order stacks by defense or
 * attack points, highest first. CombatCoordinateComparer scores each candidate hex from four
 * static weight tables, looking toward a fixed target coordinate, and puts higher scores first.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Sorts ascending, so after List.Sort the hex nearest the objective is at index 0. The
    /// parameterless constructor leaves both public fields null, so the caller must assign them
    /// before sorting.
    /// </summary>
    public class DefenseInterestHexagon : IComparer<HexagonLogic>
    {
        /// <summary>
        /// Hex that every distance in Compare and in the tie-break is measured against.
        /// </summary>
        public HexagonLogic m_objective;
        /// <summary>
        /// Stack whose movement costs and scenario map are used by the tie-break.
        /// </summary>
        public StackLogic m_currentStack;
        public DefenseInterestHexagon() { }

        /// <summary>
        /// Example: hexes at distances 2 and 3 from the objective return -1. If both are at 2, the
        /// one whose cheapest closing step costs 1 beats one costing 3. Equal costs return 0.
        /// </summary>
        public int Compare(HexagonLogic firstHex, HexagonLogic secondHex)
        {
            float firstDistance = firstHex.m_gridCoordinates.DistanceTo(m_objective.m_gridCoordinates);
            float secondDistance = secondHex.m_gridCoordinates.DistanceTo(m_objective.m_gridCoordinates);
            if (firstDistance < secondDistance)
                return -1;
            else if (firstDistance > secondDistance)
                return 1;

            // equal, get min sp

            float firstSp = GetMinPMCostFromNeighborsClosingToObjective(firstHex);
            float secondSp = GetMinPMCostFromNeighborsClosingToObjective(secondHex);
            if (firstSp < secondSp)
                return -1;
            else if (firstSp > secondSp)
                return 1;

            return 0;
        }

        /// <summary>
        /// Only neighbors strictly closer to the objective than hexToTest are considered. Sideways
        /// or retreating links are ignored. The result is the smallest cost the stack would pay to
        /// step into one of them, or 100 when none qualifies, as for the objective hex itself at
        /// distance 0.
        /// </summary>
        public float GetMinPMCostFromNeighborsClosingToObjective(HexagonLogic hexToTest)
        {
            float minCost = 100;
            float fromDistance = hexToTest.m_gridCoordinates.DistanceTo(m_objective.m_gridCoordinates);
            float toDistance;
            foreach (NeighborHexagonLink link in hexToTest.m_neighbors)
            {
                toDistance = link.neighborCoordinate.DistanceTo(m_objective.m_gridCoordinates);
                // Each qualifying neighbor is looked up on the scenario map by its grid coordinate
                // before the stack is asked for the cost of the step.
                if (toDistance < fromDistance)
                    minCost = Math.Min(minCost, m_currentStack.GetNeighborMovementCost(hexToTest, m_currentStack.ScenarioLogic.LogicMap.GetHexagonByGridCoord(link.neighborCoordinate)));
            }
            return minCost;
        }
    }
    /// <summary>
    /// Returns 1 when the first stack has fewer defense points, which reverses the usual order so
    /// sorting is descending. For example, stacks worth 5 and 8 return 1, placing the 8-point stack
    /// first.
    /// </summary>
    public class StackDefenseComparer : IComparer<StackLogic>
    {

        public StackDefenseComparer()
        {
        }

        public int Compare(StackLogic firstStack, StackLogic secondStack)
        {
            float firstPowerValue = firstStack.GetDefensePoints();
            float secondPowerValue = secondStack.GetDefensePoints();

            if (firstPowerValue < secondPowerValue)
                return 1;
            else if (firstPowerValue > secondPowerValue)
                return -1;
            else
                return 0;

        }
    }

    /// <summary>
    /// Same descending pattern as StackDefenseComparer, applied to attack points instead of defense
    /// points.
    /// </summary>
    public class StackAttackComparer : IComparer<StackLogic>
    {

        public StackAttackComparer()
        {
        }

        public int Compare(StackLogic firstStack, StackLogic secondStack)
        {
            float firstPowerValue = firstStack.GetAttackPoints();
            float secondPowerValue = secondStack.GetAttackPoints();

            if (firstPowerValue < secondPowerValue)
                return 1;
            else if (firstPowerValue > secondPowerValue)
                return -1;
            else
                return 0;

        }
    }

    /// <summary>
    /// Ranks coordinates from which m_target could be attacked, putting the highest combined
    /// interest first.
    /// </summary>
    public class CombatCoordinateComparer : IComparer<MapCoordinate>
    {
        ScenarioLogic m_scenarioLogic;
        MapCoordinate m_target;
        public CombatCoordinateComparer(ScenarioLogic scenarioLogic, MapCoordinate target)
        {
            m_scenarioLogic = scenarioLogic;
            m_target = target;
        }

        public int Compare(MapCoordinate firstCoord, MapCoordinate secondCoord)
        {
            HexagonLogic firstHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(firstCoord);
            HexagonLogic secondHex = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(secondCoord);

            // The score adds four lookups: the candidate hex's terrain, the infrastructure and
            // separator of its link toward m_target, and its elevation. Example: an open terrain5
            // hex scores 0.2, and the same hex behind any separator scores 0.2 - 2.0 = -1.8, so
            // the open one sorts first.
            float firstValue = m_terrainCombatAttackInterest[firstHex.m_terrainType] + m_infraCombatAttackInterest[firstHex.GetNeighborLinkByGridCoords(m_target).infrastructureType] + m_separatorCombatAttackInterest[firstHex.GetNeighborLinkByGridCoords(m_target).separatorType] + m_elevationCombatAttackInterest[firstHex.m_elevation];
            float secondValue = m_terrainCombatAttackInterest[secondHex.m_terrainType] + m_infraCombatAttackInterest[secondHex.GetNeighborLinkByGridCoords(m_target).infrastructureType] + m_separatorCombatAttackInterest[secondHex.GetNeighborLinkByGridCoords(m_target).separatorType] + m_elevationCombatAttackInterest[secondHex.m_elevation];

            if (firstValue < secondValue)
                return 1;
            else if (firstValue > secondValue)
                return -1;
            else
                return 0;
        }


        /// <summary>
        /// Static tables shared by all instances. An enum value absent from a table makes its
        /// indexer throw KeyNotFoundException. Every infrastructure and elevation weight is 0, so
        /// only terrain and separators change the order.
        /// </summary>
        static Dictionary<TerrainTypes, float> m_terrainCombatAttackInterest = new Dictionary<TerrainTypes, float>() { { TerrainTypes.none, 0 }, { TerrainTypes.terrain11, 0 }, { TerrainTypes.terrain1, 0.1f }, { TerrainTypes.terrain5, 0.2f }, { TerrainTypes.terrain3, 0.1f }, { TerrainTypes.terrain4, 0.2f }, { TerrainTypes.terrain2, 0 }, { TerrainTypes.terrain7, 0.1f }, { TerrainTypes.terrain6, 0 }, { TerrainTypes.terrain8, 0 }, { TerrainTypes.terrain9, 0 }, { TerrainTypes.terrain10, 0 } };
        static Dictionary<InfrastructureTypes, float> m_infraCombatAttackInterest = new Dictionary<InfrastructureTypes, float>() { { InfrastructureTypes.none, 0 }, { InfrastructureTypes.infra4, 0 }, { InfrastructureTypes.infra2, 0 }, { InfrastructureTypes.infra3, 0 }, { InfrastructureTypes.infra1, 0 } };
        static Dictionary<SeparatorTypes, float> m_separatorCombatAttackInterest = new Dictionary<SeparatorTypes, float>() { { SeparatorTypes.none, 0 }, { SeparatorTypes.separator2, -2.0f }, { SeparatorTypes.separator1, -2.0f }, { SeparatorTypes.separator3, -2.0f }, { SeparatorTypes.separator4, -2.0f } };
        static Dictionary<Elevation, float> m_elevationCombatAttackInterest = new Dictionary<Elevation, float>() { { Elevation.ground, 0 }, { Elevation.level1, 0 }, { Elevation.level2, 0 }, { Elevation.level3, 0 } };
    }
}
