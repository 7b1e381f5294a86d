/*
 * Stores a hexagonal map as one flat array of HexagonLogic laid out column by column, and converts
 * between grid coordinates and array positions. The generating constructor sizes the array,
 * creates hexagons in the order GetIndexByGridCoord expects, and then links neighbors; the linking
 * needs the filled array. Other methods mark which hexagons lie inside a scenario rectangle and
 * set strategic-move rules once per map from scenario parameters. The map can also be saved to and
 * loaded from a text format with one value per line, whose order must follow hexagon and neighbor
 * order on both sides.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace GameRules
{
    public class MapLogic
    {
        /// <summary>
        /// The array is column-major: a hexagon's index is its column times m_mapHeight plus its
        /// row inside that column.
        /// </summary>
        private HexagonLogic[] m_hexagonList;
        public HexagonLogic[] HexagonList
        {
            get { return m_hexagonList; }
            set { m_hexagonList = value; }
        }

        public int m_mapWidth;
        public int m_mapHeight;

        /// <summary>
        /// Holds the next free slot for PushHexagon, which is also the number of hexagons placed so
        /// far.
        /// </summary>
        public int m_hexListCreationIndex;
        /// <summary>
        /// InitHexagonStratMovPossibility sets this so that later calls return at once;
        /// ClearMapLogic does not reset it.
        /// </summary>
        private bool m_stratMoveInitialized;

        public WBVersion m_mapVersionNumber;

        public MapLogic()
        {
            // Leaves the hexagon array null and both sizes at zero.
            m_stratMoveInitialized = false;
        }

        public MapLogic(int mapWidth, int mapHeight, string versionNumber)
        {
            m_mapVersionNumber = new WBVersion(versionNumber);
            InitHexagonList(mapWidth, mapHeight);
            CreateMapHexagons(mapWidth, mapHeight);
            InitHexNeighbors();
            m_stratMoveInitialized = false;
        }

        /// <summary>
        /// Fills slots in list order without creating or linking any hexagon, so the list must
        /// already be ordered by index. Entries beyond width × height are dropped.
        /// </summary>
        public MapLogic(List<HexagonLogic> hexLogicList, int mapWidth, int mapHeight, string versionNumber)
        {
            m_mapVersionNumber = new WBVersion(versionNumber);
            InitHexagonList(mapWidth, mapHeight);
            foreach (HexagonLogic currentHex in hexLogicList)
            {
                PushHexagon(currentHex);
            }
            m_stratMoveInitialized = false;
        }

        public void ClearMapLogic()
        {
            foreach (HexagonLogic hex in HexagonList)
            {
                hex.ClearHexagonLogic();
            }
        }

        private void InitHexagonList(int mapWidth, int mapHeight)
        {
            // Set data
            m_mapWidth = mapWidth;
            m_mapHeight = mapHeight;
            m_hexagonList = new HexagonLogic[m_mapHeight * m_mapWidth];
            m_hexListCreationIndex = 0;
        }

        /// <summary>
        /// Columns run from -width/2 to width/2, and each column spans height/2*2+1 rows, so odd
        /// sizes yield exactly width × height hexagons.
        /// </summary>
        private void CreateMapHexagons(int mapWidth, int mapHeight)
        {
            // Create hexagons
            for (int x = -mapWidth / 2; x < mapWidth / 2 + 1; ++x)
            {
                // Shifts each column by half its x offset, with C# division truncating toward
                // zero: x = -1 gives 0, x = 1 and x = 2 give 1, and x = 3 gives 2. With height 3
                // and x = 2, y runs from -2 to 0.
                int Ybegin = x > 0 ? x + 1 : x;
                Ybegin /= 2;
                for (int y = -mapHeight / 2 - Ybegin; y < mapHeight / 2 - Ybegin + 1; ++y)
                {
                    HexagonLogic currentHex = new HexagonLogic();
                    currentHex.m_gridCoordinates = new MapCoordinate(x, y);
                    PushHexagon(currentHex);
                }
            }
        }

        private void PushHexagon(HexagonLogic hexagon)
        {
            // Once the array is full, further pushes do nothing and raise no error.
            if (m_hexListCreationIndex > m_hexagonList.Length - 1)
            {
                return;
            }
            m_hexagonList[m_hexListCreationIndex] = hexagon;
            m_hexListCreationIndex++;
        }

        /// <summary>
        /// Mirrors the creation order of CreateMapHexagons: the column (x + width/2) times height,
        /// plus y + height/2 plus the same half-offset. With width and height 3, (1, -1) gives 2 ×
        /// 3 + 1 = 7, the eighth hexagon created. Coordinates off the map can still yield an
        /// in-range index.
        /// </summary>
        public int GetIndexByGridCoord(MapCoordinate mapCoordinate)
        {
            int x = mapCoordinate.m_x;
            int y = mapCoordinate.m_y;

            int vXPartOne = x + m_mapWidth / 2;

            int vXPartTwo = 0;
            if (x > 0)
                vXPartTwo = (y + m_mapHeight / 2 + (x + 1) / 2);
            else
                vXPartTwo = (y + m_mapHeight / 2 + x / 2);

            int vResult = vXPartOne * (m_mapHeight) + vXPartTwo;

            return vResult;
        }

        /// <summary>
        /// Return the logic coordinate (x,y) of a logic hexagon by its index.
        /// </summary>
        /// <param name="mapIndex"></param>
        /// <returns></returns>
        public MapCoordinate GetCoordByGridIndex(int mapIndex)
        {
            // Find x
            int x = mapIndex / m_mapHeight - m_mapWidth / 2;
            // Find y
            int resultCountForColumn = (x + m_mapWidth / 2) * m_mapHeight;
            // This is the offset inside the column; subtracting height/2 plus the column's
            // half-offset turns it back into y. With width and height 3, index 7 gives x = 1,
            // delta 1, and y = 1 - 2 = -1.
            int deltaForCount = mapIndex - resultCountForColumn;
            int xPart = x > 0 ? x + 1 : x;
            int yPart = m_mapHeight / 2 + xPart / 2;
            int y = deltaForCount - yPart;

            return new MapCoordinate(x, y);
        }

        /// <summary>
        /// Return a hexagon by its coords.
        /// Important: only use this fonction from the MapLogic class
        /// </summary>
        /// <param name="mapCoordinate"></param>
        /// <returns></returns>
        public HexagonLogic GetHexagonByGridCoord(MapCoordinate mapCoordinate)
        {
            // Returns null for an index outside the array, for a computed index that lands on a
            // hexagon with different coordinates, or for a hexagon outside the scenario. With
            // height 3, (0, 2) maps to index 6, which holds (1, -2), so the result is null.
            int index = GetIndexByGridCoord(mapCoordinate);
            // Mecanism test for UI editor
            if (index >= 0 && index < m_hexagonList.Length)
            {
                HexagonLogic currentHex = m_hexagonList[index];
                if (currentHex.m_gridCoordinates.Equals(mapCoordinate) == false || currentHex.isPossibleOnScenario == false)
                {
                    return null;
                }
                return currentHex;
            }
            return null;
        }

        /// <summary>
        /// Init every hexagon neighbors.
        /// </summary>
        private void InitHexNeighbors()
        {
            // Init hexagon data
            for (int index = 0; index < m_hexagonList.Length; ++index)
            {
                // Each hexagon gets six lookups with fixed offsets. Map edges, and hexagons whose
                // isPossibleOnScenario is false at this moment, come back null and are passed to
                // AddNeighbor as null.
                HexagonLogic currentHex = m_hexagonList[index];
                MapCoordinate coord = currentHex.m_gridCoordinates;
                int x = coord.m_x;
                int y = coord.m_y;

                // N
                currentHex.AddNeighbor(GetHexagonByGridCoord(new MapCoordinate(x, y + 1)), MapOrientation.N);

                // NE
                currentHex.AddNeighbor(GetHexagonByGridCoord(new MapCoordinate(x + 1, y)), MapOrientation.NE);

                // SE
                currentHex.AddNeighbor(GetHexagonByGridCoord(new MapCoordinate(x + 1, y - 1)), MapOrientation.SE);

                // S
                currentHex.AddNeighbor(GetHexagonByGridCoord(new MapCoordinate(x, y - 1)), MapOrientation.S);

                // SW
                currentHex.AddNeighbor(GetHexagonByGridCoord(new MapCoordinate(x - 1, y)), MapOrientation.SW);

                // NW
                currentHex.AddNeighbor(GetHexagonByGridCoord(new MapCoordinate(x - 1, y + 1)), MapOrientation.NW);
            }
        }

        /// <summary>
        /// Init strategic move possibility for all the hexagons of the map. Should be called only one time (in the Awake of Battle for example)
        /// </summary>
        /// <param name="scenarioLogic"></param>
        public void InitHexagonStratMovPossibility(ScenarioLogic scenarioLogic)
        {
            // This runs once per MapLogic, so later calls return at once even when given another
            // scenarioLogic.
            if (m_stratMoveInitialized)
                return;
            Dictionary<InfrastructureTypes, bool> infraPossibility = new Dictionary<InfrastructureTypes, bool>();

            foreach (InfrastructureTypes infrastructureType in Enum.GetValues(typeof(InfrastructureTypes)))
            {
                if (InfrastructureTypes.none == infrastructureType)
                    continue;

                // The key is the battle name followed by the type's suffix; a stored 1 allows the
                // type and any other value forbids it. The none members are skipped in both
                // tables.
                bool sameInfraIsAllowed = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.BattleName + ParametersConstantsHelper.InfrastructureEndingExcelId[infrastructureType], 3) == 1;
                infraPossibility.Add(infrastructureType, sameInfraIsAllowed);
            }

            Dictionary<TerrainTypes, bool> terrainPossibility = new Dictionary<TerrainTypes, bool>();

            foreach (TerrainTypes terrainType in Enum.GetValues(typeof(TerrainTypes)))
            {
                if (TerrainTypes.none == terrainType)
                    continue;

                bool sameInfraIsAllowed = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.BattleName + ParametersConstantsHelper.TerrainEndingExcelId[terrainType], 3) == 1;
                terrainPossibility.Add(terrainType, sameInfraIsAllowed);
            }

            for (int i = 0; i < m_hexagonList.Length; i++)
            {
                // Both tables are complete before any hexagon reads them.
                m_hexagonList[i].InitStratLinkPossiblility(infraPossibility, terrainPossibility);
            }

            m_stratMoveInitialized = true;
        }

        public static Stream GenerateStreamFromString(string s)
        {
            // Writes the string with StreamWriter's default UTF-8 encoding, then rewinds to
            // position 0 so reading starts at the beginning. The writer is left undisposed,
            // because disposing it would also close the returned stream.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Converts both coordinates to their row inside their own column, using the formula of
        /// GetIndexByGridCoord, then compares the rows. A coordinate in an odd column tested
        /// against a line point in an even column is lowered by one row; since -1 % 2 is -1,
        /// negative odd columns count as odd too. With height 3, (1, -1) goes from row 1 to row 0
        /// against (0, 0) at row 1, so it is not above.
        /// </summary>
        public bool IsStrictlyAboveLine(MapCoordinate coord, MapCoordinate line)
        {
            int coordBegin = coord.m_x > 0 ? coord.m_x + 1 : coord.m_x;
            int lineBegin = line.m_x > 0 ? line.m_x + 1 : line.m_x;

            int coordY = coord.m_y - (-m_mapHeight / 2 - coordBegin / 2);
            int lineY = line.m_y - (-m_mapHeight / 2 - lineBegin / 2);

            if (coord.m_x % 2 != 0 && line.m_x % 2 == 0)
            {
                coordY--;
            }

            if (coordY > lineY)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same row comparison as IsStrictlyAboveLine, except that equal rows count as
        /// above.
        /// </summary>
        public bool IsAboveLine(MapCoordinate coord, MapCoordinate line)
        {
            int coordBegin = coord.m_x > 0 ? coord.m_x + 1 : coord.m_x;
            int lineBegin = line.m_x > 0 ? line.m_x + 1 : line.m_x;

            int coordY = coord.m_y - (-m_mapHeight / 2 - coordBegin / 2);
            int lineY = line.m_y - (-m_mapHeight / 2 - lineBegin / 2);

            if (coord.m_x % 2 != 0 && line.m_x % 2 == 0)
            {
                coordY--;
            }

            if (coordY >= lineY)
            {
                return true;
            }
            return false;
        }

        //Use this function to set every hexagon isPossibleOnScenario attribute given a 2 ponints who is draw scenario
        //Use this after drawing and validation of a scenario in the ScenarioEditor for example
        public void InitHexagonIsOnScenario(MapCoordinate coordUpLeft, MapCoordinate coordDownRight, bool fullMap = false)
        {
            // With fullMap, every hexagon is marked and the corners are ignored. Otherwise a
            // hexagon is inside when its column lies strictly between the corners' columns, its
            // row is strictly below coordUpLeft's row, and it is at or above the neighbor of
            // coordDownRight in direction 5.
            for (int i = 0; i < m_hexagonList.Length; ++i)
            {
                if (fullMap)
                {
                    m_hexagonList[i].isPossibleOnScenario = true;
                    continue;
                }

                MapCoordinate coordUpRight = coordDownRight.GetNeighborCoordinate(5);
                m_hexagonList[i].isPossibleOnScenario =
                    m_hexagonList[i].m_gridCoordinates.m_x > coordUpLeft.m_x && m_hexagonList[i].m_gridCoordinates.m_x < coordDownRight.m_x &&
                    !IsAboveLine(m_hexagonList[i].m_gridCoordinates, coordUpLeft) && IsAboveLine(m_hexagonList[i].m_gridCoordinates, coordUpRight);
            }
        }

        //Use this function to determine if a coordonate is in the given rectangle (2 coordonates)
        //Remember that coordonates and not hexagons have the notion of isOnScenario
        //Use this if you want to determine if a coord is INSIDE a rectangle (scenario)
        public bool IsOnScenario(MapCoordinate coord, MapCoordinate coordUpLeft, MapCoordinate coordDownRight)
        {
            // A null corner makes every coordinate count as on scenario. Otherwise both corner
            // columns are included, rows at or below coordUpLeft's row pass, and the lower bound
            // is the neighbor of coordDownRight in direction 4.
            if (coordUpLeft == null || coordDownRight == null)
                return true;
            MapCoordinate coordUpRight = coordDownRight.GetNeighborCoordinate(4);
            return coord.m_x >= coordUpLeft.m_x && coord.m_x <= coordDownRight.m_x && !IsStrictlyAboveLine(coord, coordUpLeft) && IsAboveLine(coord, coordUpRight);
        }

        public void SaveOptimized(string path)
        {
            // Writes width, height and version, then for each hexagon its elevation and terrain,
            // and for each of its neighbor links the infrastructure and separator, one enum name
            // per line. FileMode.Create overwrites an existing file.
            using (FileStream file = new FileStream(path, FileMode.Create))
            {
                TextWriter writer = new StreamWriter(file);
                writer.WriteLine(m_mapWidth);
                writer.WriteLine(m_mapHeight);
                writer.WriteLine(m_mapVersionNumber.ToString());
                foreach (HexagonLogic hexagon in HexagonList)
                {
                    writer.WriteLine(hexagon.m_elevation);
                    writer.WriteLine(hexagon.m_terrainType);
                    foreach (NeighborHexagonLink hexLink in hexagon.m_neighbors)
                    {
                        writer.WriteLine(hexLink.infrastructureType);
                        writer.WriteLine(hexLink.separatorType);
                    }
                }
                writer.Close();
            }
        }

        public static MapLogic LoadOptimized(WBString.StringContainer mapInfo)
        {
            try
            {
                // Rebuilds the map with the generating constructor, so hexagons and their links
                // come in the order SaveOptimized walks them for a map of the same size, then
                // overwrites their data line by line. Unparsable sizes become 0 through TryParse.
                // An unknown enum name, or a missing line (which makes ReadLine return null),
                // makes Enum.Parse throw; the error is logged and the method returns null.
                StringReader reader = new StringReader(mapInfo.m_text);
                Int32.TryParse(reader.ReadLine(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int width);
                Int32.TryParse(reader.ReadLine(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int height);
                MapLogic mapLogic = new MapLogic(width, height, reader.ReadLine());
                foreach (HexagonLogic hexagon in mapLogic.HexagonList)
                {
                    hexagon.m_elevation = (Elevation)Enum.Parse(typeof(Elevation), reader.ReadLine());
                    hexagon.m_terrainType = (TerrainTypes)Enum.Parse(typeof(TerrainTypes), reader.ReadLine());
                    foreach (NeighborHexagonLink hexLink in hexagon.m_neighbors)
                    {
                        hexLink.infrastructureType = (InfrastructureTypes)Enum.Parse(typeof(InfrastructureTypes), reader.ReadLine());
                        hexLink.separatorType = (SeparatorTypes)Enum.Parse(typeof(SeparatorTypes), reader.ReadLine());
                    }
                }
                return mapLogic;
            }
            catch (Exception e)
            {
                WBDebug.LogError("Error could not load map logic " + e.ToString());
            }
            return null;
        }
    }
}
