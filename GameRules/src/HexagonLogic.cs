/*
 * Holds the rule-side state of one map hexagon: elevation, terrain, grid coordinate, links to
 * adjacent hexes, the stack standing on it and each faction's zone of control. Neighbor links are
 * added one at a time with AddNeighbor, and InitStratLinkPossiblility then builds the strategic
 * movement table from them, so it has to run after all neighbors are in place. SetZoc and
 * RemoveZoc keep each faction's zone type and its list of owning stacks in step, and the zone
 * queries that take a single faction read both, looking at the side opposed to that faction.
 * ClearHexagonLogic resets the stack and zone state but keeps terrain, coordinates and links.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameRules
{
    public class HexagonLogic
    {

        public Elevation m_elevation = Elevation.ground; // initialisation à ground obligatoire sinon hors ref    
        public TerrainTypes m_terrainType = TerrainTypes.none; // initialisation à none obligatoire sinon hors ref

        /// <summary>
        /// Stays null until assigned; GetHashCode tolerates that, but the comparers, ring lookups
        /// and AddNeighbor read it directly.
        /// </summary>
        public MapCoordinate m_gridCoordinates = null;

        /// <summary>
        /// Filled by AddNeighbor; each link holds only the neighbor's coordinate and direction, not
        /// the neighbor object, so getting the hexagon itself goes back through the map.
        /// </summary>
        public List<NeighborHexagonLink> m_neighbors = new List<NeighborHexagonLink>();

        /// <summary>
        /// Filled once per link by InitStratLinkPossiblility; Dictionary.Add throws on a key
        /// already present, so a second call without clearing this table fails.
        /// </summary>
        public Dictionary<NeighborHexagonLink, bool> m_stratMovementLinkPosibility = new Dictionary<NeighborHexagonLink, bool>();

        public StackLogic StackLogic
        {
            get
            {
                return m_stackLogic;
            }
            set
            {
                m_stackLogic = value;
            }
        }

        private ZocType m_zocTypeRed;
        private ZocType m_zocTypeBlue;

        private StackLogic m_stackLogic = null;

        /// <summary>
        /// Every stack that has set a zone of control on this hex for that faction, each listed
        /// once; RemoveZoc rebuilds the zone type from these lists.
        /// </summary>
        private List<StackLogic> m_stackLogicZocOwnerBlue;
        private List<StackLogic> m_stackLogicZocOwnerRed;

        public bool isPossibleOnScenario = true;

        /// <summary>
        /// Starts with no zone for either side and empty owner lists, the same state
        /// ClearHexagonLogic returns to.
        /// </summary>
        public HexagonLogic()
        {
            zocTypeBlue = ZocType.NoZoc;
            zocTypeRed = ZocType.NoZoc;
            stackLogicZocOwnerBlue = new List<StackLogic>();
            stackLogicZocOwnerRed = new List<StackLogic>();
        }

        /// <summary>
        /// NE PAS modifier les valeure non specifiques à ce que l'on clear
        /// </summary>
        public void ClearHexagonLogic()
        {
            // The owner lists are cleared in place rather than replaced, so any other holder of
            // those list references sees them empty too.
            m_stackLogic = null;
            zocTypeBlue = ZocType.NoZoc;
            zocTypeRed = ZocType.NoZoc;
            stackLogicZocOwnerBlue.Clear();
            stackLogicZocOwnerRed.Clear();
        }

        /// <summary>
        /// Decides per link: no infrastructure means no strategic movement whatever the terrain;
        /// otherwise the infrastructure table can allow it, and only when it does not does this
        /// hex's terrain decide. Both tables are read with the indexer, which throws
        /// KeyNotFoundException for a type they lack. Example: a link whose infrastructure type
        /// maps to false, on a terrain mapped to true, gets true; the same terrain with no
        /// infrastructure gets false.
        /// </summary>
        public void InitStratLinkPossiblility(Dictionary<InfrastructureTypes, bool> infraStratMovementTable, Dictionary<TerrainTypes, bool> terrainStratMovementTable)
        {
            foreach (NeighborHexagonLink currentLink in m_neighbors)
            {

                if (currentLink.infrastructureType == InfrastructureTypes.none)
                {
                    m_stratMovementLinkPosibility.Add(currentLink, false);
                }
                else if (infraStratMovementTable[currentLink.infrastructureType])
                {
                    m_stratMovementLinkPosibility.Add(currentLink, true);
                }
                else if (terrainStratMovementTable[m_terrainType])
                {
                    m_stratMovementLinkPosibility.Add(currentLink, true);
                }
                else
                {
                    m_stratMovementLinkPosibility.Add(currentLink, false);
                }
            }
        }

        public void AddNeighbor(HexagonLogic hex, MapOrientation hexOrientation)
        {
            // A null neighbor is skipped without adding a link, and the new link's infrastructure
            // type is not set here.
            if (hex == null)
            {
                return;
            }
            NeighborHexagonLink neighbor = new NeighborHexagonLink();
            neighbor.neighborCoordinate = hex.m_gridCoordinates;
            neighbor.orientation = hexOrientation;
            m_neighbors.Add(neighbor);
        }

        /// <summary>
        /// Builds two parameter keys from the battle name plus the ending mapped to the link's
        /// infrastructure type or to this hex's terrain, and allows the link when either parameter
        /// reads 1. Short-circuiting keeps a link with no infrastructure from being looked up in
        /// the infrastructure map, and unlike InitStratLinkPossiblility the terrain alone can allow
        /// such a link.
        /// </summary>
        public bool IsLinkOkForStrategicMovement(ScenarioLogic scenarioLogic, NeighborHexagonLink hexLink)
        {
            if ((hexLink.infrastructureType != InfrastructureTypes.none && scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.BattleName + ParametersConstantsHelper.InfrastructureEndingExcelId[hexLink.infrastructureType], 3) == 1) ||
                 scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.BattleName + ParametersConstantsHelper.TerrainEndingExcelId[m_terrainType], 3) == 1)
            {
                return true;
            }
            return false;
        }

        public ZocType zocTypeRed
        {
            get { return m_zocTypeRed; }
            set { m_zocTypeRed = value; }
        }

        public ZocType zocTypeBlue
        {
            get { return m_zocTypeBlue; }
            set { m_zocTypeBlue = value; }
        }

        public List<StackLogic> stackLogicZocOwnerBlue
        {
            get { return m_stackLogicZocOwnerBlue; }
            set { m_stackLogicZocOwnerBlue = value; }
        }

        public List<StackLogic> stackLogicZocOwnerRed
        {
            get { return m_stackLogicZocOwnerRed; }
            set { m_stackLogicZocOwnerRed = value; }
        }

        /// <summary>
        /// Matches with Equals, so a different coordinate object with the same value is found;
        /// returns null when no link matches.
        /// </summary>
        public NeighborHexagonLink GetNeighborLinkByGridCoords(MapCoordinate toSearchCoords)
        {
            foreach (NeighborHexagonLink link in m_neighbors)
            {
                if (link.neighborCoordinate.Equals(toSearchCoords))
                {
                    return link;
                }
            }
            return null;
        }

        /// <summary>
        /// A NoZoc request changes nothing and registers no owner. Otherwise the faction's zone
        /// takes the new type only when it is lower in ZocType order than the current one, when
        /// none is set yet, or when force is true, so the lowest-ordered type wins; the stack is
        /// recorded as an owner even when the type is kept. Stacks of any other faction have no
        /// effect.
        /// </summary>
        public void SetZoc(StackLogic stackLogic, ZocType zocType, bool force = false)
        {
            if (zocType == ZocType.NoZoc)
                return;

            switch (stackLogic.GetStackFaction())
            {
                case (ScenarioConstants.Faction.Blue):
                    if (zocTypeBlue > zocType || zocTypeBlue == ZocType.NoZoc || force)
                    {
                        zocTypeBlue = zocType;
                    }
                    if (!stackLogicZocOwnerBlue.Contains(stackLogic)) stackLogicZocOwnerBlue.Add(stackLogic);
                    break;

                case (ScenarioConstants.Faction.Red):
                    if (zocTypeRed > zocType || zocTypeRed == ZocType.NoZoc || force)
                    {
                        zocTypeRed = zocType;
                    }
                    if (!stackLogicZocOwnerRed.Contains(stackLogic)) stackLogicZocOwnerRed.Add(stackLogic);
                    break;
            }
        }

        /// <summary>
        /// Drops the stack from its faction's owners and rebuilds the zone from scratch, starting
        /// at NoZoc and folding in each remaining owner's current GetZocType through
        /// WBMath.MinZocType; with no owners left the zone stays NoZoc. The rebuild runs even when
        /// the stack was not an owner.
        /// </summary>
        public void RemoveZoc(StackLogic stackLogic)
        {
            switch (stackLogic.GetStackFaction())
            {
                case (ScenarioConstants.Faction.Blue):

                    stackLogicZocOwnerBlue.Remove(stackLogic);

                    zocTypeBlue = ZocType.NoZoc;

                    foreach (StackLogic iterStackLogic in stackLogicZocOwnerBlue)
                    {
                        zocTypeBlue = WBMath.MinZocType(zocTypeBlue, iterStackLogic.GetZocType());
                    }
                    break;

                case (ScenarioConstants.Faction.Red):
                    stackLogicZocOwnerRed.Remove(stackLogic);
                    zocTypeRed = ZocType.NoZoc;
                    foreach (StackLogic iterStackLogic in stackLogicZocOwnerRed)
                    {
                        zocTypeRed = WBMath.MinZocType(zocTypeRed, iterStackLogic.GetZocType());
                    }
                    break;
            }
        }

        /// <summary>
        /// Compares with == rather than Equals and returns MapOrientation.N when nothing matches,
        /// the same value a real neighbor in that direction would give.
        /// </summary>
        public MapOrientation GetOrientationByHexagonFacing(MapCoordinate coordinates)
        {
            MapOrientation result = MapOrientation.N;
            for (int i = 0; i < m_neighbors.Count; i++)
            {
                if (m_neighbors[i].neighborCoordinate == coordinates)
                {
                    result = m_neighbors[i].orientation;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the first link with that orientation through the map; returns null when no link
        /// has it or the map has no hexagon at its coordinate.
        /// </summary>
        public HexagonLogic GetNeighborByOrientation(MapLogic map, MapOrientation orientation)
        {
            HexagonLogic result = null;
            for (int i = 0; i < m_neighbors.Count; i++)
            {
                if (m_neighbors[i].orientation == orientation)
                {
                    result = map.GetHexagonByGridCoord(m_neighbors[i].neighborCoordinate);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Orders by x, then by y, both ascending, and can be passed as a Comparison to List.Sort.
        /// Example: (2,5) against (2,7) gives -1, and (3,0) against (2,9) gives 1.
        /// </summary>
        public static int CompareByCreationOrder(HexagonLogic hexA, HexagonLogic hexB)
        {
            if (hexA.m_gridCoordinates.m_x > hexB.m_gridCoordinates.m_x)
            {
                return 1;
            }
            else if (hexA.m_gridCoordinates.m_x == hexB.m_gridCoordinates.m_x)
            {
                if (hexA.m_gridCoordinates.m_y > hexB.m_gridCoordinates.m_y)
                {
                    return 1;
                }
                else if (hexA.m_gridCoordinates.m_y == hexB.m_gridCoordinates.m_y)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }

            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Sorts links nearest-first by the DistanceTo from each link's coordinate to
        /// m_destination, which must be set before sorting; equal distances compare as 0, and
        /// List.Sort is unstable, so their relative order is not fixed.
        /// </summary>
        public  class NeighborShortestDistanceComparer : IComparer<NeighborHexagonLink>
        {
            public HexagonLogic m_destination;

            public NeighborShortestDistanceComparer()
            {
            }

            public int Compare(NeighborHexagonLink firstLink, NeighborHexagonLink secondLink)
            {
                float distanceFirst = firstLink.neighborCoordinate.DistanceTo(m_destination.m_gridCoordinates);
                float distanceSecond = secondLink.neighborCoordinate.DistanceTo(m_destination.m_gridCoordinates);

                if (distanceFirst < distanceSecond)
                {
                    return -1;
                }
                else if (distanceFirst > distanceSecond)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Only the terrain decides: false for none, true for any other terrain.
        /// </summary>
        public bool IsHexagonPossibleOnTerrain(ScenarioLogic scenario)
        {
            if (m_terrainType == TerrainTypes.none)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the input order and skips null entries, so the result can be shorter than the
        /// input.
        /// </summary>
        public static List<MapCoordinate> ConvertHexagonLogicToMapCoordinate(List<HexagonLogic> List)
        {
            List<MapCoordinate> convertedList = new List<MapCoordinate>();
            foreach (HexagonLogic hexLogic in List)
            {
                if (hexLogic != null)
                    convertedList.Add(hexLogic.m_gridCoordinates);
            }
            return convertedList;
        }

        /// <summary>
        /// Asks the coordinate for ring ringNum and keeps only the coordinates the map resolves to
        /// a hexagon, so the result can hold fewer hexes than the ring has coordinates.
        /// </summary>
        public static List<HexagonLogic> GetHexagonLogicRing(HexagonLogic hexagonLogic, MapLogic logicMap, int ringNum)
        {
            List<MapCoordinate> mapCoords = hexagonLogic.m_gridCoordinates.GetRingCoordinates(ringNum);
            List<HexagonLogic> hexLogics = new List<HexagonLogic>();

            foreach (MapCoordinate mapCoordinate in mapCoords)
            {
                HexagonLogic curHexLogic = logicMap.GetHexagonByGridCoord(mapCoordinate);
                if (curHexLogic != null)
                {
                    hexLogics.Add(curHexLogic);
                }
            }

            return hexLogics;
        }

        /// <summary>
        /// Same filtering as GetHexagonLogicRing, but the coordinates come from
        /// GetRingCoordinatesDirectional3 for the given orientation.
        /// </summary>
        public static List<HexagonLogic> GetHexagonLogicRingDirectional3(HexagonLogic hexagonLogic, MapLogic logicMap, int ringNum, MapOrientation orientation)
        {
            List<MapCoordinate> mapCoords = hexagonLogic.m_gridCoordinates.GetRingCoordinatesDirectional3(ringNum, orientation);
            List<HexagonLogic> hexLogics = new List<HexagonLogic>();

            foreach (MapCoordinate mapCoordinate in mapCoords)
            {
                HexagonLogic curHexLogic = logicMap.GetHexagonByGridCoord(mapCoordinate);
                if (curHexLogic != null)
                {
                    hexLogics.Add(curHexLogic);
                }
            }

            return hexLogics;
        }

        /// <summary>
        /// XORs the hashes of x and y and is 0 when there is no coordinate. XOR is symmetric, so
        /// swapping x and y gives the same hash, and a hex whose x equals its y always hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            if (m_gridCoordinates != null)
            {
                hash ^= m_gridCoordinates.m_x.GetHashCode();
                hash ^= m_gridCoordinates.m_y.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// For Blue it inspects Red's zone and owners, and the reverse for Red; true only when that
        /// zone exists and at least one owning stack's Visibility is Detected or higher. Any other
        /// faction gives false.
        /// </summary>
        public bool IsHexagonVisibleZoc(ScenarioConstants.Faction faction)
        {
            if (faction == ScenarioConstants.Faction.Blue && zocTypeRed != ZocType.NoZoc)
            {
                foreach (StackLogic stackLogic in stackLogicZocOwnerRed)
                {
                    if (stackLogic.Visibility >= StackVisibility.Detected) return true;
                }
                return false;
            }
            else if (faction == ScenarioConstants.Faction.Red && zocTypeBlue != ZocType.NoZoc)
            {

                foreach (StackLogic stackLogic in stackLogicZocOwnerBlue)
                {
                    if (stackLogic.Visibility >= StackVisibility.Detected) return true;
                }
                return false;
            }
            return false;
        }

        // methode a ne pas modifier sans grande raison
        // renvoi vrai si l'hexagone en cours de generation possede une zoc
        // (la zoc emet par hexagone) vu par le joueur qui joue sur l'hexagone en cours de generation
        // permet de savoir si il y a un hexagone adjacent a l'hexagone equipe d'une stack
        // il faut cepandant que la stacklogic objet de l'appel soit dans existingstacks
        public bool IsHexagonZocVisibleByEnemy(ScenarioConstants.Faction enemy, List<StackLogic> existingStacks)
        {
            // Owners of the zone belonging to the side opposite the viewing faction; for a faction
            // other than Blue or Red this list stays empty and only the hex's own stack is tested.
            List<StackLogic> enemyZoc = new List<StackLogic>();
            if (enemy == ScenarioConstants.Faction.Blue) enemyZoc = stackLogicZocOwnerRed;
            else if (enemy == ScenarioConstants.Faction.Red) enemyZoc = stackLogicZocOwnerBlue;
            foreach (StackLogic stackLogicPlayer in existingStacks)
            {
                if (stackLogicPlayer.GetStackFaction() == enemy)
                {
                    // Refreshes this viewer's sight range from its current position before the
                    // distance tests, which changes the stack's MaxDistanceOfSight as a side
                    // effect.
                    stackLogicPlayer.ComputeMaxDistanceOfSight(stackLogicPlayer.GetCoordinates());

                    // The hex's own stack counts when it is strictly closer than the sight range
                    // and the viewer sees it above Invisible.
                    if (m_stackLogic != null && stackLogicPlayer.GetCoordinates().DistanceTo(m_stackLogic.GetCoordinates()) < stackLogicPlayer.MaxDistanceOfSight)
                    {
                        if (stackLogicPlayer.ComputeVisibilityLevelOfTarget(m_stackLogic) > StackVisibility.Invisible)
                        {
                            return true;
                        }
                    }

                    foreach (StackLogic stackLogicEnemy in enemyZoc)
                    {
                        // Skips the hex's own stack, already tested above, and applies the same
                        // range and visibility test to every other zone owner; the first hit
                        // returns true.
                        if (stackLogicEnemy != m_stackLogic && stackLogicPlayer.GetCoordinates().DistanceTo(stackLogicEnemy.GetCoordinates()) < stackLogicPlayer.MaxDistanceOfSight)
                        {
                            if (stackLogicPlayer.ComputeVisibilityLevelOfTarget(stackLogicEnemy) > StackVisibility.Invisible)
                            {
                                return true;
                            }
                        }

                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Any stack of the given faction that sees this hex's stack above Invisible makes this
        /// true; unlike IsHexagonZocVisibleByEnemy there is no sight-range test or refresh, and a
        /// hex with no stack gives false.
        /// </summary>
        public bool IsHexagonStackVisible(ScenarioConstants.Faction enemy, List<StackLogic> existingStacks) {
            foreach (StackLogic stackLogic in existingStacks) {
                if (stackLogic.GetStackFaction() == enemy)
                {
                    if (m_stackLogic != null && stackLogic.ComputeVisibilityLevelOfTarget(m_stackLogic) > StackVisibility.Invisible) return true;
                }
            }
            return false;
        }

        public bool IsHexagonNotZoc(ScenarioConstants.Faction faction)
        {
            // && binds tighter than ||, so this reads as (Blue and Red has no zone) or (Red and
            // Blue has no zone); any other faction gives false.
            if (faction == ScenarioConstants.Faction.Blue && zocTypeRed == ZocType.NoZoc ||
                faction == ScenarioConstants.Faction.Red && zocTypeBlue == ZocType.NoZoc) return true;
            else return false;
        }

        /// <summary>
        /// Same as IsHexagonVisibleZoc, but only a Blocking zone of the opposing side counts.
        /// </summary>
        public bool IsHexagonVisibleBlockingZoc(ScenarioConstants.Faction faction)
        {
            if (faction == ScenarioConstants.Faction.Blue && zocTypeRed == ZocType.Blocking)
            {
                foreach (StackLogic stackLogic in stackLogicZocOwnerRed)
                {
                    if (stackLogic.Visibility >= StackVisibility.Detected) return true;
                }
                return false;
            }
            else if (faction == ScenarioConstants.Faction.Red && zocTypeBlue == ZocType.Blocking)
            {
                foreach (StackLogic stackLogic in stackLogicZocOwnerBlue)
                {
                    if (stackLogic.Visibility >= StackVisibility.Detected) return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Ignores visibility: true whenever the opposing side's zone is Blocking.
        /// </summary>
        public bool IsHexagonBlockingZoc(ScenarioConstants.Faction faction)
        {
            if (faction == ScenarioConstants.Faction.Blue && zocTypeRed == ZocType.Blocking ||
                faction == ScenarioConstants.Faction.Red && zocTypeBlue == ZocType.Blocking) return true;
            else return false;
        }

        /// <summary>
        /// Viscous counterpart of IsHexagonBlockingZoc, again without any visibility test.
        /// </summary>
        public bool IsHexagonViscousZoc(ScenarioConstants.Faction faction)
        {
            if (faction == ScenarioConstants.Faction.Blue && zocTypeRed == ZocType.Viscous ||
                faction == ScenarioConstants.Faction.Red && zocTypeBlue == ZocType.Viscous) return true;
            else return false;
        }

        /// <summary>
        /// Viscous counterpart of IsHexagonVisibleBlockingZoc.
        /// </summary>
        public bool IsHexagonVisibleViscousZoc(ScenarioConstants.Faction faction)
        {
            if (faction == ScenarioConstants.Faction.Blue && zocTypeRed == ZocType.Viscous)
            {
                foreach (StackLogic stackLogic in stackLogicZocOwnerRed)
                {
                    if (stackLogic.Visibility >= StackVisibility.Detected) return true;
                }
                return false;
            }
            else if (faction == ScenarioConstants.Faction.Red && zocTypeBlue == ZocType.Viscous)
            {
                foreach (StackLogic stackLogic in stackLogicZocOwnerBlue)
                {
                    if (stackLogic.Visibility >= StackVisibility.Detected) return true;
                }
                return false;
            }
            return false;
        }
    }
}
