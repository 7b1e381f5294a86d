/*
 * Keeps each faction's controlled territory as lists of grid indices in the scenario data, and
 * reads weather, turn and anti-aircraft settings from parameter tables. Territory is seeded once
 * from corner polygons by tracing their outline and flood-filling the inside, then changed as
 * stacks move: both UpdateMovementBorder overloads and the start-of-impulse update gather hexes
 * and pass them to UpdateBorder. AddZocTerritory and AddUnitIfNotExist rework the lists from every
 * stack's position and zone of control. AddToTerritoryIfPossible is the shared gate that drops
 * missing hexes, hexes not allowed on the terrain, and duplicates. Weather getters build row keys
 * from the battle name, a table code and a three-digit id, and the air section sums anti-aircraft
 * strength around a defending stack to get a number of attacks.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    public partial class ScenarioLogic
    {
        #region ControledTerritory

        /// <summary>
        /// Seeds both factions' territory from polygons, where each inner list is one polygon's
        /// corners. Each polygon is traced and filled into the faction's index list in scenario
        /// data.
        /// </summary>
        public void ControledZoneInit(List<List<MapCoordinate>> blueCornerList, List<List<MapCoordinate>> RedCornerList)
        {
            // Seeding is skipped only when both lists exist and both already hold hexes. If only
            // one side is filled, both are seeded again, and AddToTerritoryIfPossible's duplicate
            // check keeps already stored indices from being added twice.
            if (m_scenarioData.BlueHexagonIndexControledZone != null &&
                m_scenarioData.RedHexagonIndexControledZone != null &&
                m_scenarioData.BlueHexagonIndexControledZone.Count != 0 &&
                m_scenarioData.RedHexagonIndexControledZone.Count != 0)
                return;

            foreach (var list in blueCornerList)
                InitializedTeam(list, m_scenarioData.BlueHexagonIndexControledZone);

            foreach (var list in RedCornerList)
                InitializedTeam(list, m_scenarioData.RedHexagonIndexControledZone);
        }


        /// <summary>
        /// Adds one polygon to a territory list in two passes. First it walks every edge and stores
        /// the outline hexes, then it flood-fills outward from a hex just to the right of the
        /// outline. Earlier polygons already in FactionTerritory act as walls for the fill too,
        /// because the fill never enters a hex already in the list.
        /// </summary>
        public void InitializedTeam(List<MapCoordinate> teamCornerList, List<int> FactionTerritory)
        {
            // A polygon needs at least three corners to enclose an area, so shorter lists add
            // nothing.
            if (teamCornerList.Count < 3) return;

            List<List<MapCoordinate>> lineList;
            List<int> lineIndex = new List<int>();
            // Starting from the last corner makes the first edge run from the last corner to the
            // first, so the loop below closes the polygon. With corners A, B, C the edges are C→A,
            // A→B, B→C.
            MapCoordinate startingCoord = teamCornerList[teamCornerList.Count - 1];
            foreach (MapCoordinate coordinate in teamCornerList)
            {
                MapCoordinate endingCoord = coordinate;
                // LineTo returns the line as several sub-lists of coordinates, and the loop below
                // reads each one.
                lineList = startingCoord.LineTo(endingCoord);

                foreach (List<MapCoordinate> list in lineList)
                {
                    // This is a reference comparison, so the final sub-list of each edge is
                    // skipped and its hexes are neither added nor recorded as outline.
                    if (list != lineList[lineList.Count - 1])
                    {
                        foreach (MapCoordinate mCurrent in list)
                        {
                            AddToTerritoryIfPossible(mCurrent, FactionTerritory);

                            // lineIndex records every traced hex, even one that
                            // AddToTerritoryIfPossible refused. The seed search must treat those
                            // hexes as the line whether or not they became territory.
                            if (!lineIndex.Contains(m_logicMap.GetIndexByGridCoord(mCurrent)))
                            {
                                lineIndex.Add(m_logicMap.GetIndexByGridCoord(mCurrent));
                            }
                        }
                    }
                }

                // The end of this edge becomes the start of the next, so consecutive edges share a
                // corner.
                startingCoord = endingCoord;
            }


            // Recuperer une hexagon d'une ligne, relevant de la frontière (pas tout à fait vrai) Pour cela on va regarder l'hexagone perpendiculaire à la ligne à sa droite (place dans le territoire de départ )
            int i = 0;
            // Direction is taken from one outline hex to the next in tracing order, so lineIndex
            // must hold at least two entries for these reads.
            MapCoordinate coordinates = m_logicMap.GetCoordByGridIndex(lineIndex[i]);
            MapOrientation orientation = coordinates.GetDirection(m_logicMap.GetCoordByGridIndex(lineIndex[i + 1]));

            MapCoordinate rightCoord = coordinates.GetRightCoordinate(orientation);

            // Steps along the outline until the right-hand neighbour is not itself an outline hex.
            // If every pair is used up without finding one, the method returns and the polygon
            // gives only its outline.
            while (lineIndex.Contains(m_logicMap.GetIndexByGridCoord(rightCoord)) || rightCoord == null)
            {
                i++;
                if (i + 1 >= lineIndex.Count)
                {
                    return;
                }
                coordinates = m_logicMap.GetCoordByGridIndex(lineIndex[i]);
                orientation = coordinates.GetDirection(m_logicMap.GetCoordByGridIndex(lineIndex[i + 1]));

                rightCoord = coordinates.GetRightCoordinate(orientation);
            }

            // Breadth-first fill: listCoord is the current wave and tempList collects the next
            // one. The fill ends when a wave finds no new neighbours.
            List<MapCoordinate> listCoord = new List<MapCoordinate>();
            List<MapCoordinate> tempList = new List<MapCoordinate>();

            listCoord.Add(rightCoord);
            while (listCoord.Count != 0)
            {
                tempList.Clear();
                foreach (MapCoordinate coord in listCoord)
                {
                    coordinates = coord;
                    // Each wave member goes through the same terrain gate as the outline, so a
                    // seed on forbidden terrain is not stored but still spreads to its neighbours.
                    AddToTerritoryIfPossible(coordinates, FactionTerritory);

                    for (int j = 0; j < 6; j++)
                    {
                        MapCoordinate aCoord = coordinates.GetNeighborCoordinate(j);
                        HexagonLogic hexagonLogic = m_logicMap.GetHexagonByGridCoord(aCoord);
                        // A neighbour joins the next wave only if it exists, is allowed both on
                        // the scenario and on the terrain, is not already territory, and is not
                        // already queued in this wave or the next. Because outline hexes were
                        // stored in FactionTerritory, they stop the spread.
                        if (hexagonLogic != null && hexagonLogic.isPossibleOnScenario &&
                            hexagonLogic.IsHexagonPossibleOnTerrain(this) &&
                            !FactionTerritory.Contains(m_logicMap.GetIndexByGridCoord(aCoord)) &&
                            !tempList.Contains(aCoord) && !listCoord.Contains(aCoord))
                        {
                            tempList.Add(aCoord);
                        }
                    }
                }
                // A copy is taken because tempList is cleared at the start of the next wave.
                listCoord = new List<MapCoordinate>(tempList);
            }
        }

        /// <summary>
        /// Returns the player faction's territory as a set and never returns null. A faction other
        /// than Blue or Red gets an empty set, because GetFactionControledZone then returns null.
        /// </summary>
        public HashSet<MapCoordinate> GetPlayerControledZone()
        {
            HashSet<MapCoordinate> resultList = new HashSet<MapCoordinate>();
            List<MapCoordinate> playerControled = GetFactionControledZone(m_scenarioData.PlayerFaction);
            if (playerControled != null)
            {
                foreach (MapCoordinate coord in GetFactionControledZone(m_scenarioData.PlayerFaction))
                {
                    resultList.Add(coord);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Picks the opponent of the active faction, not of the player faction. Returns null when
        /// the active faction is neither Blue nor Red.
        /// </summary>
        public List<MapCoordinate> GetEnemiControledZone()
        {
            List<MapCoordinate> result = null;
            if (m_scenarioData.ActiveFaction == ScenarioConstants.Faction.Blue)
                result = GetFactionControledZone(ScenarioConstants.Faction.Red);
            else if (m_scenarioData.ActiveFaction == ScenarioConstants.Faction.Red)
                result = GetFactionControledZone(ScenarioConstants.Faction.Blue);
            return result;
        }

        /// <summary>
        /// Builds a new coordinate list for Blue or Red, or returns null for any other faction.
        /// Changing the result does not change the stored indices.
        /// </summary>
        public List<MapCoordinate> GetFactionControledZone(ScenarioConstants.Faction faction)
        {
            List<MapCoordinate> result = null;

            if (faction == ScenarioConstants.Faction.Blue)
            {
                result = ConvertToCoord(m_scenarioData.BlueHexagonIndexControledZone);
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                result = ConvertToCoord(m_scenarioData.RedHexagonIndexControledZone);
            }

            return result;
        }

        /// <summary>
        /// A player hex is a border hex when at least one of its six neighbours lies outside the
        /// player zone. On a straight three-hex strip, all three hexes qualify because each has
        /// outside neighbours, and the inner loop stops at the first such neighbour.
        /// </summary>
        public HashSet<MapCoordinate> GetBorder()
        {
            HashSet<MapCoordinate> borderList = new HashSet<MapCoordinate>();
            HashSet<MapCoordinate> playerControled = GetPlayerControledZone();
            if (playerControled == null)
                return null;

            foreach (MapCoordinate coord in playerControled)
            {
                for (int i = 0; i < 6; i++)
                {
                    MapCoordinate hexIndex = coord.GetNeighborCoordinate(i);
                    if (!playerControled.Contains(hexIndex))
                    {
                        borderList.Add(coord);
                        break;
                    }
                }
            }
            return borderList;
        }

        /// <summary>
        /// Recomputes ownership of the given hexes after a move by the given faction. Occupied
        /// hexes go to the occupant's side, and empty hexes go by IsHexagonVisibleZoc. Removing a
        /// hex from the other side also depends on two visibility settings, so a hex can end up in
        /// both lists.
        /// </summary>
        public void UpdateBorder(List<MapCoordinate> movementCoord, ScenarioConstants.Faction faction)
        {
            List<int> factionControlZone;
            List<int> otherFactionControlZone;
            ScenarioConstants.Faction otherFaction;

            StackVisibility unitView = StackVisibility.Invalid;
            StackVisibility zocView = StackVisibility.Invalid;
            // Blue reads FOG004 for its unit setting and FOG005 for its zone-of-control setting,
            // and Red reads the same two parameters swapped.
            if (faction == ScenarioConstants.Faction.Blue)
            {
                otherFaction = ScenarioConstants.Faction.Red;
                factionControlZone = m_scenarioData.BlueHexagonIndexControledZone;
                otherFactionControlZone = m_scenarioData.RedHexagonIndexControledZone;
                unitView = (StackVisibility)(m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "FOG004", 1) +
                                             1); //nbColumn = 1
                zocView =
                    (StackVisibility)(m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "FOG005", 1) +
                                      1); //nbColumn = 1
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                otherFaction = ScenarioConstants.Faction.Blue;
                factionControlZone = m_scenarioData.RedHexagonIndexControledZone;
                otherFactionControlZone = m_scenarioData.BlueHexagonIndexControledZone;
                unitView = (StackVisibility)(m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "FOG005", 1) +
                                             1); //nbColumn = 1
                zocView =
                    (StackVisibility)(m_parametersData.GetParameterInt(m_scenarioData.ExcelId + "FOG004", 1) +
                                      1); //nbColumn = 1 
            }
            else return;
            // Each stored value is raised by one before the cast, so a flag is true only when the
            // parameter is at least 1. A value of 0 becomes 1 and gives false, while 1 becomes 2
            // and gives true.
            var unitViewb = (int)unitView > 1;
            var zocViewb = (int)zocView > 1;

            // Every coordinate must map to an existing hexagon, because its StackLogic is read
            // without a null check.
            foreach (MapCoordinate coordinate in movementCoord)
            {
                int indexHexagon = m_logicMap.GetIndexByGridCoord(coordinate);
                HexagonLogic hexagonLogic = m_logicMap.GetHexagonByGridCoord(coordinate);
                StackLogic hexagonStackLogic = hexagonLogic.StackLogic;
                if (hexagonStackLogic != null)
                {
                    // A hex holding the moving faction's stack joins that faction. The opponent
                    // loses it only when the zone-of-control flag is set.
                    if (hexagonStackLogic.GetStackFaction() == faction)
                    {
                        AddToTerritoryIfPossible(hexagonLogic.m_gridCoordinates, factionControlZone);
                        // Remove from the opposing player controlled region
                        if (otherFactionControlZone.Contains(indexHexagon) && zocViewb)
                        {
                            otherFactionControlZone.Remove(indexHexagon);
                        }
                    }
                    else
                    {
                        // A hex holding any other faction's stack goes to the opponent's list. The
                        // mover loses it only when the unit flag is set.
                        AddToTerritoryIfPossible(hexagonLogic.m_gridCoordinates, otherFactionControlZone);
                        // Remove from the opposing player controlled region
                        if (factionControlZone.Contains(indexHexagon) && unitViewb)
                        {
                            factionControlZone.Remove(indexHexagon);
                        }
                    }
                }
                else
                {
                    // An empty hex that is not a visible zone of control for the mover joins the
                    // mover's territory.
                    if (!hexagonLogic.IsHexagonVisibleZoc(faction))
                    {
                        AddToTerritoryIfPossible(hexagonLogic.m_gridCoordinates, factionControlZone);
                        // Remove from the opposing player controlled region
                        if (otherFactionControlZone.Contains(indexHexagon) && zocViewb)
                        {
                            otherFactionControlZone.Remove(indexHexagon);
                        }
                    }
                    else
                    {
                        // Otherwise the mover loses the hex with no flag check, and the opponent
                        // loses it only under the zone-of-control flag, so the hex can end up
                        // owned by nobody.
                        if (factionControlZone.Contains(indexHexagon)) {
                            factionControlZone.Remove(indexHexagon);
                        }

                        if (otherFactionControlZone.Contains(indexHexagon) && zocViewb)
                        {
                            otherFactionControlZone.Remove(indexHexagon);
                        }
                    }

                    // A last pass for empty hexes: when the hex is a zone of control visible
                    // against the opponent, and the flag is set, the opponent loses it even if an
                    // earlier branch kept it.
                    if (otherFactionControlZone.Contains(indexHexagon) &&
                        hexagonLogic.IsHexagonZocVisibleByEnemy(otherFaction, m_stacks) && zocViewb)
                    {
                        otherFactionControlZone.Remove(indexHexagon);
                    }
                }
            }
        }

        /// <summary>
        /// Updates territory for a single step: the stack's destination hex plus the zone of
        /// control the stack projects there when facing moveOrientation, without duplicates.
        /// </summary>
        public void UpdateMovementBorder(StackLogic stack, HexagonLogic hex, MapOrientation moveOrientation)
        {
            List<HexagonLogic> affectedCoords = new List<HexagonLogic>();
            affectedCoords.Add(hex);
            // A null zone of control is allowed, and then only the destination hex is updated.
            List<HexagonLogic> zoc = stack.GetZocAtCoordinate(hex.m_gridCoordinates, moveOrientation);
            if (zoc != null)
            {
                foreach (HexagonLogic zocHex in zoc)
                {
                    if (!affectedCoords.Contains(zocHex))
                        affectedCoords.Add(zocHex);
                }
            }

            UpdateBorder(HexagonLogic.ConvertHexagonLogicToMapCoordinate(affectedCoords), stack.GetStackFaction());
        }

        /// <summary>
        /// Collects every path hex and the zone of control at each one, without duplicates, then
        /// runs a single UpdateBorder for the whole move. The path needs at least two hexes for
        /// GetMoveOrientation.
        /// </summary>
        public void UpdateMovementBorder(StackLogic stack, List<HexagonLogic> path)
        {
            List<HexagonLogic> affectedCoords = new List<HexagonLogic>();
            int i = 0;
            foreach (HexagonLogic hex in path)
            {
                if (!affectedCoords.Contains(hex))
                    affectedCoords.Add(hex);

                // Passes i-1 as the position. For a four-hex path, i=0 and i=1 give positions -1
                // and 0, which both use the step path[0]→path[1]. i=2 gives position 1, which also
                // uses path[0]→path[1], and i=3 gives position 2, which uses path[1]→path[2].
                List<HexagonLogic> zoc = stack.GetZocAtCoordinate(hex.m_gridCoordinates, GetMoveOrientation(path, i-1));
                if (zoc != null)
                {
                    foreach (HexagonLogic zocHex in zoc)
                    {
                        if (!affectedCoords.Contains(zocHex))
                            affectedCoords.Add(zocHex);
                    }
                }

                i++;
            }

            UpdateBorder(HexagonLogic.ConvertHexagonLogicToMapCoordinate(affectedCoords), stack.GetStackFaction());
        }

        /// <summary>
        /// Returns the direction of one step of a path, from path[pos-1] to path[pos] for inner
        /// positions. Zero or negative positions use the first step, and positions at or past the
        /// last index use the last step. With five hexes, pos 3 uses path[2]→path[3], and pos 4 or
        /// more uses path[3]→path[4].
        /// </summary>
        public static MapOrientation GetMoveOrientation(List<HexagonLogic> path, int pos)
        {
            HexagonLogic hexStart = null;
            HexagonLogic hexEnd = null;

            if (pos > 0 && pos < path.Count - 1)
            {
                hexStart = path[pos - 1];
                hexEnd = path[pos];
            }
            else if (pos >= path.Count - 1)
            {
                hexStart = path[path.Count - 2];
                hexEnd = path[path.Count - 1];
            }
            else
            {
                hexStart = path[0];
                hexEnd = path[1];
            }

            // The start hex must have a neighbour link to the end hex, because its orientation is
            // read directly from the returned link.
            return hexStart.GetNeighborLinkByGridCoords(hexEnd.m_gridCoordinates).orientation;
        }

        /// <summary>
        /// Rebuilds territory from every stack on the map. Each stack's own hex is claimed first,
        /// and the zone-of-control hexes of each side are gathered without duplicates. Blue's zone
        /// hexes are then settled before Red's, so the Red pass can remove hexes that the Blue pass
        /// just kept or added.
        /// </summary>
        public void AddZocTerritory()
        {
            List<MapCoordinate> stackZoc = new List<MapCoordinate>();
            List<MapCoordinate> stackZocRed = new List<MapCoordinate>();
            foreach (StackLogic stack in m_stacks)
            {
                if (stack.GetStackFaction() == ScenarioConstants.Faction.Blue)
                {
                    // Occupied hexes are claimed through AddUnitIfNotExist, which skips the
                    // terrain check that AddToTerritoryIfPossible applies.
                    AddUnitIfNotExist(stack.CurrentOccupiedHexagon.m_gridCoordinates, ScenarioConstants.Faction.Blue);
                    if (stack.ZocList != null)
                    {
                        foreach (HexagonLogic hex in stack.ZocList)
                        {
                            if (!stackZoc.Contains(hex.m_gridCoordinates))
                                stackZoc.Add(hex.m_gridCoordinates);
                        }
                    }
                }
                else if (stack.GetStackFaction() == ScenarioConstants.Faction.Red)
                {
                    AddUnitIfNotExist(stack.CurrentOccupiedHexagon.m_gridCoordinates, ScenarioConstants.Faction.Red);
                    if (stack.ZocList != null)
                    {
                        foreach (HexagonLogic hex in stack.ZocList)
                        {
                            if (!stackZocRed.Contains(hex.m_gridCoordinates))
                                stackZocRed.Add(hex.m_gridCoordinates);
                        }
                    }
                }
            }

            // Every gathered coordinate must map to an existing hexagon, because its StackLogic is
            // read directly.
            foreach (MapCoordinate coordHex in stackZoc)
            {
                MapCoordinate coordinates = coordHex;
                HexagonLogic hexagonCompare = m_logicMap.GetHexagonByGridCoord(coordinates);

                int indexHexagon = m_logicMap.GetIndexByGridCoord(coordinates);
                // An empty Blue zone hex goes to Blue unless it is also in Red's zone and
                // IsHexagonZocVisibleByEnemy holds for Blue. When that holds for Red instead, Red
                // loses the hex.
                if (hexagonCompare.StackLogic == null && (!stackZocRed.Contains(coordinates) ||
                                                          !hexagonCompare.IsHexagonZocVisibleByEnemy(
                                                              ScenarioConstants.Faction.Blue, m_stacks)))
                {
                    AddToTerritoryIfPossible(hexagonCompare.m_gridCoordinates,
                        m_scenarioData.BlueHexagonIndexControledZone);
                }
                else if (hexagonCompare.StackLogic == null && stackZocRed.Contains(coordinates) &&
                         hexagonCompare.IsHexagonZocVisibleByEnemy(ScenarioConstants.Faction.Red, m_stacks))
                {
                    m_scenarioData.RedHexagonIndexControledZone.Remove(indexHexagon);
                }
                // Independently of the branch above, Red also loses the hex when it holds it, no
                // Red stack there is visible, and the Red zone-of-control visibility check holds.
                if (m_scenarioData.RedHexagonIndexControledZone.Contains(indexHexagon) &&
                    (hexagonCompare.StackLogic == null ||
                     !hexagonCompare.IsHexagonStackVisible(ScenarioConstants.Faction.Red, m_stacks)) &&
                    hexagonCompare.IsHexagonZocVisibleByEnemy(ScenarioConstants.Faction.Red, m_stacks))
                {
                    m_scenarioData.RedHexagonIndexControledZone.Remove(indexHexagon);
                }
            }
            // Mirror of the Blue pass with the colours swapped. It runs second and works on lists
            // the Blue pass has already changed.
            foreach (MapCoordinate coordHex in stackZocRed)
            {
                MapCoordinate coordinates = coordHex;
                HexagonLogic hexagonCompare = m_logicMap.GetHexagonByGridCoord(coordinates);

                int indexHexagon = m_logicMap.GetIndexByGridCoord(coordinates);
                if (hexagonCompare.StackLogic == null &&
                    (!stackZoc.Contains(coordinates) ||
                     !hexagonCompare.IsHexagonZocVisibleByEnemy(ScenarioConstants.Faction.Red, m_stacks)))
                    AddToTerritoryIfPossible(hexagonCompare.m_gridCoordinates,
                        m_scenarioData.RedHexagonIndexControledZone);
                else if (hexagonCompare.StackLogic == null && stackZoc.Contains(coordinates) &&
                         hexagonCompare.IsHexagonZocVisibleByEnemy(ScenarioConstants.Faction.Blue, m_stacks))
                    m_scenarioData.BlueHexagonIndexControledZone.Remove(indexHexagon);


                if (m_scenarioData.BlueHexagonIndexControledZone.Contains(indexHexagon) &&
                    (hexagonCompare.StackLogic == null ||
                     !hexagonCompare.IsHexagonStackVisible(ScenarioConstants.Faction.Blue, m_stacks)) &&
                    hexagonCompare.IsHexagonZocVisibleByEnemy(ScenarioConstants.Faction.Blue, m_stacks))
                    m_scenarioData.BlueHexagonIndexControledZone.Remove(indexHexagon);
            }
        }

        /// <summary>
        /// Keeps the input order and any duplicate indices. Each index is resolved through the
        /// logic map.
        /// </summary>
        public List<MapCoordinate> ConvertToCoord(List<int> list)
        {
            List<MapCoordinate> returnList = new List<MapCoordinate>();
            foreach (int index in list)
                returnList.Add(m_logicMap.GetCoordByGridIndex(index));
            return returnList;
        }

        /// <summary>
        /// Same conversion into a set, so duplicate indices collapse to one coordinate.
        /// </summary>
        public HashSet<MapCoordinate> ConvertToCoordHashSet(List<int> list)
        {
            HashSet<MapCoordinate> returnList = new HashSet<MapCoordinate>();
            foreach (int index in list)
                returnList.Add(m_logicMap.GetCoordByGridIndex(index));
            return returnList;
        }

        /// <summary>
        /// Converts coordinates back to grid indices in the same order. This is the inverse of
        /// ConvertToCoord.
        /// </summary>
        public List<int> ConvertToIndex(List<MapCoordinate> list)
        {
            List<int> returnList = new List<int>();
            foreach (MapCoordinate coord in list)
                returnList.Add(m_logicMap.GetIndexByGridCoord(coord));
            return returnList;
        }

        /// <summary>
        /// Any player faction other than Blue reads Red's list, so this never returns null, unlike
        /// GetFactionControledZone.
        /// </summary>
        public List<MapCoordinate> GetPlayerTerritory()
        {
            List<MapCoordinate> result = null;

            if (ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
            {
                result = ConvertToCoord(m_scenarioData.BlueHexagonIndexControledZone);
            }
            else
            {
                result = ConvertToCoord(m_scenarioData.RedHexagonIndexControledZone);
            }

            return result;
        }

        /// <summary>
        /// Same Blue-else-Red choice as GetPlayerTerritory, but keyed on the active faction.
        /// </summary>
        public List<MapCoordinate> GetActiveFactionTerritory()
        {
            List<MapCoordinate> result = null;

            if (ScenarioDatas.ActiveFaction == ScenarioConstants.Faction.Blue)
            {
                result = ConvertToCoord(m_scenarioData.BlueHexagonIndexControledZone);
            }
            else
            {
                result = ConvertToCoord(m_scenarioData.RedHexagonIndexControledZone);
            }

            return result;
        }

        /// <summary>
        /// Claims an occupied hex for the given faction and adds it directly, with no terrain
        /// check. The opponent loses the hex only when IsHexagonZocVisibleByEnemy holds for the
        /// opponent. Factions other than Blue or Red change nothing.
        /// </summary>
        private void AddUnitIfNotExist(MapCoordinate coord, ScenarioConstants.Faction faction)
        {
            List<int> factionControlZone;
            List<int> otherFactionControlZone;
            ScenarioConstants.Faction otherFaction;
            List<StackLogic> otherFactionZoc;
            HexagonLogic hexagonCompare = m_logicMap.GetHexagonByGridCoord(coord);
            int indexHexagon = m_logicMap.GetIndexByGridCoord(coord);
            if (faction == ScenarioConstants.Faction.Blue)
            {
                factionControlZone = m_scenarioData.BlueHexagonIndexControledZone;
                otherFactionControlZone = m_scenarioData.RedHexagonIndexControledZone;
                otherFaction = ScenarioConstants.Faction.Red;
                otherFactionZoc = hexagonCompare.stackLogicZocOwnerRed;
            }
            else if (faction == ScenarioConstants.Faction.Red)
            {
                factionControlZone = m_scenarioData.RedHexagonIndexControledZone;
                otherFactionControlZone = m_scenarioData.BlueHexagonIndexControledZone;
                otherFaction = ScenarioConstants.Faction.Blue;
                otherFactionZoc = hexagonCompare.stackLogicZocOwnerBlue;
            }
            else return;

            // The Contains check keeps each index at most once in a faction's list.
            if (!factionControlZone.Contains(indexHexagon))
            {
                factionControlZone.Add(indexHexagon);
            }

            if (otherFactionControlZone.Contains(indexHexagon) &&
                hexagonCompare.IsHexagonZocVisibleByEnemy(otherFaction, m_stacks))
            {
                otherFactionControlZone.Remove(indexHexagon);
            }
        }

        /// <summary>
        /// Checks membership of one grid index in the faction's list. Any faction other than Blue
        /// or Red gives false.
        /// </summary>
        public bool IsOnTerritory(MapCoordinate coord, ScenarioConstants.Faction faction)
        {
            int indexHexagon = m_logicMap.GetIndexByGridCoord(coord);
            if (faction == ScenarioConstants.Faction.Blue &&
                m_scenarioData.BlueHexagonIndexControledZone.Contains(indexHexagon))
                return true;
            else if (faction == ScenarioConstants.Faction.Red &&
                     m_scenarioData.RedHexagonIndexControledZone.Contains(indexHexagon))
                return true;
            else return false;
        }


        /// <summary>
        /// Logs Blue's territory and then Red's through two separate log calls, one coordinate per
        /// line.
        /// </summary>
        private void PrintTerritory()
        {
            string output = "=== Blue Territory ===\n";
            int index;

            foreach (int indexHexa in m_scenarioData.BlueHexagonIndexControledZone)
            {
                index = indexHexa;
                output += m_logicMap.GetCoordByGridIndex(index).PrintString() + "\n";
            }

            WBDebug.Log(output, false);
            output = "=== Red Territory ===\n";
            foreach (int indexHexa in m_scenarioData.RedHexagonIndexControledZone)
            {
                index = indexHexa;
                output += m_logicMap.GetCoordByGridIndex(index).PrintString() + "\n";
            }
            WBDebug.Log(output, false);
        }

        /// <summary>
        /// The single gate for adding territory: a missing hex, a hex not allowed on the terrain,
        /// or an index already present is ignored. The Contains lookup is linear in the list
        /// length.
        /// </summary>
        private void AddToTerritoryIfPossible(MapCoordinate coord, List<int> territory)
        {
            HexagonLogic hex = m_logicMap.GetHexagonByGridCoord(coord);
            if (hex != null && hex.IsHexagonPossibleOnTerrain(this) &&
                !territory.Contains(m_logicMap.GetIndexByGridCoord(coord)))
            {
                territory.Add(m_logicMap.GetIndexByGridCoord(coord));
            }
        }

        #endregion

        #region WEATHERLOGIC

        /// <summary>
        /// At the start of an impulse, pushes every stack's zone of control into the territory
        /// lists. Hexes that hold a stack are left out, and so are hexes claimed by both sides.
        /// </summary>
        private void UpdateControledZoneStartImpulsion()
        {
            List<HexagonLogic> blueZoc = new List<HexagonLogic>();
            List<HexagonLogic> redZoc = new List<HexagonLogic>();
            foreach (StackLogic stack in m_stacks)
            {
                if (stack.GetStackFaction() == ScenarioConstants.Faction.Blue && stack.ZocList != null)
                    blueZoc.AddRange(stack.ZocList);
                else if (stack.GetStackFaction() == ScenarioConstants.Faction.Red && stack.ZocList != null)
                    redZoc.AddRange(stack.ZocList);
            }

            // A copy is iterated because blueZoc and redZoc are changed inside the loop.
            List<HexagonLogic> cloneBlue = new List<HexagonLogic>(blueZoc);
            foreach (HexagonLogic forecastBlueOne in cloneBlue)
            {
                HexagonLogic forecastOne = forecastBlueOne;
                if (forecastOne == null || forecastOne.StackLogic != null)
                    blueZoc.Remove(forecastOne);
                // A hex in both Blue and Red zones is removed from both lists, so neither
                // UpdateBorder call below handles it.
                if (redZoc.Contains(forecastOne))
                {
                    blueZoc.Remove(forecastOne);
                    redZoc.Remove(forecastOne);
                }
            }

            // Red only drops null and occupied hexes, because contested hexes were already removed
            // above.
            List<HexagonLogic> cloneRed = new List<HexagonLogic>(redZoc);
            foreach (HexagonLogic oppositeRedOne in cloneRed)
            {
                HexagonLogic forecastOne = oppositeRedOne;
                if (forecastOne == null || forecastOne.StackLogic != null)
                    redZoc.Remove(forecastOne);
            }

            // Blue is updated before Red, so Red's update decides any hex whose ownership both
            // calls touch.
            UpdateBorder(HexagonLogic.ConvertHexagonLogicToMapCoordinate(blueZoc), ScenarioConstants.Faction.Blue);
            UpdateBorder(HexagonLogic.ConvertHexagonLogicToMapCoordinate(redZoc), ScenarioConstants.Faction.Red);
        }

        /// <summary>
        /// Stores how much each territory changed since the last call, then takes the current sizes
        /// as the new baseline. With a previous count of 40 and 43 hexes now, the difference is 3
        /// and the baseline becomes 43, so a second call right away gives 0.
        /// </summary>
        private void UpdateControledZoneCountDifference()
        {
            m_scenarioData.BlueControledZoneCountDifference = m_scenarioData.BlueHexagonIndexControledZone.Count -
                                                              m_scenarioData.PreviousBlueControledZoneCount;
            m_scenarioData.RedControledZoneCountDifference = m_scenarioData.RedHexagonIndexControledZone.Count -
                                                             m_scenarioData.PreviousRedControledZoneCount;

            m_scenarioData.PreviousBlueControledZoneCount = m_scenarioData.BlueHexagonIndexControledZone.Count;
            m_scenarioData.PreviousRedControledZoneCount = m_scenarioData.RedHexagonIndexControledZone.Count;
        }

        /// <summary>
        /// Reads a faction-specific flag from the weather row, for example row BattleName +
        /// "WHDWTR007" for id 7, and treats any nonzero value as available. Blue reads
        /// blueVariable's column and Red reads redVariable's column.
        /// </summary>
        private bool GetAvailableWheaterParameterByFaction(int weatherId, ScenarioConstants.Faction faction,
            WHDWTR blueVariable, WHDWTR redVariable)
        {
            bool available = false;
            // Factions other than Blue or Red are never available. The initial value of variable
            // is always replaced inside the switch for Blue and Red.
            if (faction == ScenarioConstants.Faction.Red || faction == ScenarioConstants.Faction.Blue)
            {
                var variable = WHDWTR.e_RedNewReinforcementAvailable011;
                switch (faction)
                {
                    case ScenarioConstants.Faction.Blue:
                        variable = blueVariable;
                        break;
                    case ScenarioConstants.Faction.Red:
                        variable = redVariable;
                        break;
                }

                available =
                    ParametersData.GetParameterInt(BattleName + "WHDWTR" + weatherId.ToString("000"), (int)variable) !=
                    0;
            }
            else
            {
                available = false;
            }

            return available;
        }

        public int GetWeatherMaxDiff(int weatherId)
        {
            return ParametersData.GetParameterInt(BattleName + "WHDWTR" + weatherId.ToString("000"), 5);
        }

        public int GetWeatherProbability(int weatherId)
        {
            return ParametersData.GetParameterInt(BattleName + "WHDWTR" + weatherId.ToString("000"),
                (int)WHDWTR.e_Probability004);
        }

        public string GetWeatherDescription(int weatherId)
        {
            string value = ParametersData.GetParameterString(BattleName + "WHDWTR" + weatherId.ToString("000"),
                (int)WHDWTR.e_WeatherDesciptionFrançAis001);
            return value;
        }

        /// <summary>
        /// Reads the current weather's row, not a passed id. Blue reads column 14, and every other
        /// faction reads column 15.
        /// </summary>
        public float GetWeatherStratMovePercent(ScenarioConstants.Faction faction)
        {
            if (faction == ScenarioConstants.Faction.Blue)
                return ParametersData.GetParameterFloat(BattleName + "WHDWTR" + CurrentWeather.ToString("000"), 14);
            else
                return ParametersData.GetParameterFloat(BattleName + "WHDWTR" + CurrentWeather.ToString("000"), 15);
        }

        /// <summary>
        /// Checks weather ids 1 to 10 and returns the row keys, not the descriptions, of rows whose
        /// description is non-empty. With descriptions only on 1, 2 and 4, the result holds keys
        /// ending in 001, 002 and 004.
        /// </summary>
        public string[] GetWeatherAvailable()
        {
            int max = 10;
            int result = 0;
            List<string> resultTab = new List<string>();
            for (int id = 1; id <= max; id++)
            {
                string description = ParametersData.GetParameterString(BattleName + "WHDWTR" + id.ToString("000"),
                    (int)WHDWTR.e_WeatherDesciptionFrançAis001);
                if (description != null && description != "")
                {
                    resultTab.Add(BattleName + "WHDWTR" + id.ToString("000"));
                    result++;
                }
            }

            return resultTab.ToArray();
        }

        public bool ParatroopersAvailable(int weatherId)
        {
            bool available = false;

            available =
                ParametersData.GetParameterInt(BattleName + "WHDWTR" + weatherId.ToString("000"), 6) != 0;

            return available;
        }

        public bool NewReinforcementAvailable(int weatherId, ScenarioConstants.Faction faction)
        {
            bool available = false;

            available = GetAvailableWheaterParameterByFaction(weatherId, faction,
                WHDWTR.e_BlueNewReinforcementAvailable009, WHDWTR.e_RedNewReinforcementAvailable011);

            return available;
        }

        public bool ReserveAvailable(int weatherId, ScenarioConstants.Faction faction)
        {
            bool available = false;

            available = GetAvailableWheaterParameterByFaction(weatherId, faction,
                WHDWTR.e_BlueReserveAvailable010, WHDWTR.e_RedReserveBoxAvailable012);
            return available;
        }

        public bool ReplenishmentAvailable(int weatherId, ScenarioConstants.Faction faction)
        {
            bool available = false;

            available = GetAvailableWheaterParameterByFaction(weatherId, faction,
                WHDWTR.e_BlueReplenishmentAvailable013, WHDWTR.e_RedReplenishmentAvailable014);
            return available;
        }

        public WeatherMode GetWeatherMode()
        {
            return (WeatherMode)ParametersData.GetParameterInt(m_scenarioData.ExcelId + "OPT001", 1);
        }

        public int GetNbTurnBetweenRandomWeather()
        {
            return ParametersData.GetParameterInt(m_scenarioData.ExcelId + "OPT002", 1);
        }

        public int GetForcedWeatherIdIfExists()
        {
            // This passes the value stored in the option table, so the digits are taken from that value.
            return GetWeatherIdByString(ParametersData.GetParameterString(m_scenarioData.ExcelId + "OPT003", 1));
        }

        /// <summary>
        /// Parses the three characters that start at index 11 as the weather id, and returns 0 when
        /// they are not a number. The string must be at least 14 characters long for Substring to
        /// succeed.
        /// </summary>
        public int GetWeatherIdByString(string weatherString)
        {
            int value = 0;
            int.TryParse(weatherString.Substring(11, 3), out value);

            return value;
        }

        public int GetTurnDuration(int turn)
        {
            return ParametersData.GetParameterInt(BattleName + "WHDHWE" + turn.ToString("000"), 2);
        }

        public int GetCurrentTurnDuration()
        {
            return GetTurnDuration(m_scenarioData.CurrentTurn);
        }

        public int GetTurnBeforeStartingRandomWeather()
        {
            return ParametersData.GetParameterInt(m_scenarioData.ExcelId + "OPT033", 1);
        }

        /// <summary>
        /// The historical weather for a turn is stored as text in column 3 of that turn's row and
        /// goes through the same character-position parsing.
        /// </summary>
        public int GetHistoricalWeatherByTurn(int turn)
        {
            string weatherString =
                ParametersData.GetParameterString(BattleName + "WHDHWE" + turn.ToString("000"), 3);
            return GetWeatherIdByString(weatherString);
        }

        /// <summary>
        /// A turn counts as daytime only when column 1 of its row is exactly "D".
        /// </summary>
        public bool IsDayTurn(int turn)
        {
            return ParametersData.GetParameterString(BattleName + "WHDHWE" + turn.ToString("000"),
                       1) == "D";
        }

        public int GetCurrentHistoricalWeather()
        {
            return GetHistoricalWeatherByTurn(m_scenarioData.CurrentTurn);
        }

        public string GetForbiddenWeather(int weatherId)
        {
            string result = ParametersData.GetParameterString(BattleName + "WHDWTR" + weatherId.ToString("000"), 4);
            return result;
        }

        /**
         * @return list if shift possibility + the probability
         */

        public Dictionary<int, int> GetShiftProbabilities()
        {
            // Maps each weather shift to a probability. Rows WHDWFC002 to WHDWFC008 match
            // shifts[0] to shifts[6], so row 5 holds the probability of a 0 shift.
            Dictionary<int, int> result = new Dictionary<int, int>();
            int[] shifts = new int[7] { -10, -5, -1, 0, 1, 5, 10 };
            for (int i = 2; i <= 8; i++)
            {
                int shift = shifts[i - 2];
                // The stored value is multiplied by 100, so 3 becomes 300. Shifts whose value is
                // zero or negative are left out of the dictionary.
                int probability =
                    ParametersData.GetParameterInt(BattleName + "WHDWFC" + i.ToString("000"), 1) * 100;
                if (probability > 0)
                {
                    result.Add(shift, probability);
                }
            }
            return result;
        }

        public int GetNbTurnInBattle()
        {
            return ParametersData.GetParameterInt(BattleName + "GENGIB004", 1);
        }

        public int GetWeatherForecasts()
        {
            return ParametersData.GetParameterInt(BattleName + "WHDWFC001", 1);
        }

        /**
         * Return the weather for the next turns in parameter
         * @param nbTurn : 1 is the next turn
         * @return 
         */

        public int GetWeatherNextTurn(int nbTurn)
        {
            // nbTurn is relative to the current turn, so 0 gives the current turn's weather. Turns
            // past the scenario end return 0, and otherwise m_weatherList is indexed from the
            // starting turn: starting turn 3, current 5 and nbTurn 1 read index 3.
            int desiredTurn = m_scenarioData.CurrentTurn + nbTurn;
            if (desiredTurn > GetScenarioEndTurn())
                return 0;
            else return m_weatherList[desiredTurn - m_startingTurn];
        }

        /// <summary>
        /// True only on the exact end turn and false once play goes past it.
        /// </summary>
        public bool IsLastTurn()
        {
            return m_scenarioData.CurrentTurn == GetScenarioEndTurn();
        }

        #endregion WEATHERLOGIC

        #region Air unit combat

        public List<AirUnitLogic> AirUnits
        {
            get { return m_airUnits; }
            set { m_airUnits = value; }
        }

        public Dictionary<string, AirUnitResult> AirUnitCombatResult
        {
            get { return m_airUnitCombatResult; }
            set { m_airUnitCombatResult = value; }
        }

        /// <summary>
        /// Read-only exposure of the stored count. ComputeNumberOfAirUnitAttacks returns its result
        /// rather than assigning this field.
        /// </summary>
        public int NumberOfAirUnitAttacks
        {
            get { return m_numberOfAirUnitAttacks; }
        }

        public int DCARatioLoss
        {
            get { return m_DCARatioLoss; }
            set { m_DCARatioLoss = value; }
        }

        public List<MapCoordinate> SamMissileStacks
        {
            get { return m_samMissileStacks; }
            set { m_samMissileStacks = value; }
        }

        /// <summary>
        /// Counts how many air attacks the anti-aircraft defence around a defending stack allows.
        /// All units in the defending stack count, and enemy units in range that are Full or Ok and
        /// in Ok supply also count. The sum is divided by the battle's per-attack value. As a side
        /// effect it refills the list of stack positions that can fire SAM missiles.
        /// </summary>
        public int ComputeNumberOfAirUnitAttacks(StackLogic defendingStack)
        {
            // The SAM list is rebuilt from scratch on every call, so it reflects only this
            // defence.
            m_samMissileStacks.Clear();

            float totalDefensiveAA = 0.0f;

            List<UnitData> AAATotals = new List<UnitData>();

            // Compute defender DCA (AA Attack) retrieved from defender's stack
            foreach (UnitData unit in defendingStack.Units)
            {
                // Every defending unit counts, whatever its status or supply. It is also recorded
                // in AAATotals so it cannot be counted again from an enemy stack.
                AAATotals.Add(unit);
                totalDefensiveAA += defendingStack.GetUnitAntiAircraftAttack(unit, false);
            }

            // Compute defender DCA (AA Attack) retrieved from other enemy stacks in range
            List<StackLogic> enemyStacks = GetStacks(StackGetterFlags.Enemy);

            // Sorting enemy stacks on distance to defending stack, as per the 'StackShortestDistanceComparer'
            StackLogic.StackShortestDistanceComparer stackShortestDistanceComparer =
                new StackLogic.StackShortestDistanceComparer
                {
                    m_destination = defendingStack.GetCoordinates()
                };
            // Sorting by distance is what lets the loop below stop at the first stack beyond the
            // maximum range.
            enemyStacks.Sort(stackShortestDistanceComparer);

            // Iterating enemy stacks sorted by distance
            foreach (StackLogic enemyStack in enemyStacks)
            {
                float distanceToEnemy = enemyStack.GetCoordinates().DistanceTo(defendingStack.GetCoordinates());

                // No need to check further stacks since we went past our maximum anti-aircraft range
                if (distanceToEnemy > m_maxAntiAircraftRange)
                {
                    // Every later stack is at least as far away, so none of them can be in range
                    // either.
                    break;
                }

                // Iterating units of the enemy stack
                foreach (UnitData unit in enemyStack.Units)
                {
                    // Unit is not in the anti-air range of its stack
                    var stackAaRange = enemyStack.GetUnitAntiAircraftRange(unit);
                    // Each unit has its own range, so a stack in overall range can still
                    // contribute only some of its units.
                    if (distanceToEnemy > stackAaRange)
                    {
                        continue;
                    }

                    // Unit is destroyed or damaged
                    // Include "Ok" units only
                    if (unit.Status == ScenarioConstants.UnitStatus.Full ||
                        unit.Status == ScenarioConstants.UnitStatus.Ok)
                    {

                        // Unit is out of supply
                        if (unit.SupplyLevel == ScenarioConstants.SupplyLevel.Ok)
                        {
                            // Add unit to AA computation
                            if (!AAATotals.Contains(unit))
                            {
                                // AAATotals prevents a unit from adding its strength twice when it
                                // turns up in more than one stack.
                                AAATotals.Add(unit);
                                totalDefensiveAA += enemyStack.GetUnitAntiAircraftAttack(unit, false);

                                WBDebug.Log("ComputeAirUnitPreCombat > " + unit.ExcelId + " AAC at range : " +
                                            distanceToEnemy, false);
                            }

                            // Fire SAM missile if possible
                            if (!m_samMissileStacks.Contains(enemyStack.GetCoordinates())
                                && unit.CanFireSamMissile(enemyStack.ParametersData))
                            {
                                // The SAM check runs even for a unit already counted, but each
                                // stack position is listed at most once.
                                m_samMissileStacks.Add(enemyStack.GetCoordinates());
                            }
                        } // Unit is out of supply
                    } // Unit is destroyed or damaged
                } // Iterating units of the enemy stack
            } // Iterating enemy stacks sorted by distance

            int airUnitAttack = ParametersData.GetParameterInt(m_battleName + "AACAAD001", 1);
            // The total is floored after division: 7.5 total strength with a per-attack value of 2
            // gives 3.75, so 3 attacks.
            int numberOfAttacks = (int)Math.Floor(totalDefensiveAA / airUnitAttack);
            WBDebug.Log("ComputeAirUnitPreCombat > numberOfAttacks : " + totalDefensiveAA + " / " + airUnitAttack +
                        " = " + numberOfAttacks, false);
            return numberOfAttacks;
        }

        #endregion
    }
}
