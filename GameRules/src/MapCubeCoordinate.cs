/*
 * Represents a hex-grid position in floating-point cube form and converts it back into integer
 * MapCoordinate cells. LineDrawing samples evenly spaced points between two cube positions using
 * the scaling and addition operators. It hands each sample to GetMapCoordinates and gathers the
 * returned cells into groups: one cell when the sample falls inside a hex, two or three when it
 * lies on a shared edge or corner. Equality, Equals and GetHashCode compare the three components
 * exactly, with no tolerance.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace GameRules
{
    public class MapCubeCoordinate
    {
        // Cube (x,y,z) to hexagonal map coordinate (q,r) conversion: (x,y,z) -> (q == x, r == y)

        private const float epsilon = 1e-6f;

        public float m_x;
        public float m_y;
        public float m_z;

        public MapCubeCoordinate()
        {

        }

        public MapCubeCoordinate(float x, float y, float z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        public MapCubeCoordinate(MapCoordinate mapCoordinate)
        {
            m_x = mapCoordinate.m_x;
            m_y = mapCoordinate.m_y;
            // Derives z so the three components sum to zero, the rule GetMapCoordinates relies on
            // when it rebuilds one rounded component from the other two.
            m_z = -m_x - m_y;
        }

        // http://www.redblobgames.com/grids/hexagons/#line-drawing
        public List<List<MapCoordinate>> LineDrawing(MapCubeCoordinate targetCoordinates , bool onlyNeighbor=false)
        {
            List<List<MapCoordinate>> returnCoordsList = new List<List<MapCoordinate>>();
            Dictionary<MapCoordinate, MapCoordinate> allCoords = new Dictionary<MapCoordinate, MapCoordinate>();
            // The start is nudged by (+1e-6, +1e-6, -2e-6), which keeps the component sum
            // unchanged; the nudged point feeds only the step count, while the interpolation below
            // starts from this instance itself.
            float pointA_x = m_x + epsilon;
            float pointA_y = m_y + epsilon;
            float pointA_z = m_z - 2e-6f;
            float posX   = pointA_x - targetCoordinates.m_x;
            float posY   = pointA_y - targetCoordinates.m_y;
            float posZ = pointA_z - targetCoordinates.m_z;
            // The step count n is the largest pairwise difference between the offset components,
            // rounded. Example from (0,0,0) to (2,-1,-1): the offsets are about (-2, 1, 1), the
            // differences are 3, 0 and 3, so n = 3 and samples are taken at t = 0, 1/3, 2/3 and 1.
            float distanceBetweenPoints = Math.Max(Math.Abs(posX - posY), Math.Abs(posY - posZ));
            distanceBetweenPoints = Math.Max(distanceBetweenPoints, Math.Abs(posZ- posX));
            int n = WBMath.Round(distanceBetweenPoints);

            List<MapCoordinate> newCoords=null;
            MapCubeCoordinate cubeCoords=null;
            for (int i = 0; i <= n; i++)
            {
                // When both points coincide n is 0; this guard avoids a division by zero, so the
                // single sample is the start point.
                float t = n == 0 ? 0f : (float)i / n;
                cubeCoords=this * (1 - t) + targetCoordinates* t;
                newCoords = cubeCoords.GetMapCoordinates();

                if (newCoords.Count > 1)
                {
                    // Walks backwards so RemoveAt does not shift entries still to be checked;
                    // ContainsKey depends on MapCoordinate's own equality and hashing.
                    for (int j = newCoords.Count - 1; j >= 0; j--)
                    {
                        bool check = allCoords.ContainsKey(newCoords[j]);
                        if (check == true)
                        {
                            newCoords.RemoveAt(j);
                        }
                    }
                }
                // A sample that still touches several unseen cells is stored as an ambiguous group
                // of candidates; these are not added to allCoords, so later samples can still
                // claim them.
                if (newCoords.Count>1)
                {
                    List<MapCoordinate> twoNeighbors = new List<MapCoordinate>();
                    
                    foreach (MapCoordinate coord in newCoords)
                    {
                        twoNeighbors.Add(coord);
                    }
                    returnCoordsList.Add(twoNeighbors);
                }
                else	if (newCoords.Count==1)
                {
                    // Cells already seen are skipped, so each cell appears at most once as a
                    // single-cell group. A new single cell that matches a member of the preceding
                    // ambiguous group resolves it: that group is dropped and the single cell
                    // replaces it.
                    bool check = allCoords.ContainsKey(newCoords[0]);
                    if (check==false)
                    {
                        if (returnCoordsList.Count>0)
                        {
                            List<MapCoordinate> lastList = returnCoordsList.ElementAt(returnCoordsList.Count-1);
                            if (lastList.Count>1)
                            {
                                MapCoordinate finder = lastList.Find(coord => coord.m_x==newCoords[0].m_x && coord.m_y==newCoords[0].m_y);
                                if (finder!=null)
                                {
                                    returnCoordsList.RemoveAt(returnCoordsList.Count-1);
                                }
                            }
                        }
                        allCoords.Add(newCoords[0], newCoords[0]);
                        List<MapCoordinate> list = new List<MapCoordinate>();
                        list.Add(newCoords[0]);
                        returnCoordsList.Add(list);
                    }

                }
                // With onlyNeighbor the walk stops as soon as two groups exist, for example the
                // start cell and the first step's group.
                if (onlyNeighbor)
                {
                    if (returnCoordsList.Count>=2)
                    {
                        return returnCoordsList;
                    }
                }

            }
            return returnCoordsList;
        }

        // get Hexagonal Map Coordinates from cube coordinate
        public List<MapCoordinate> GetMapCoordinates()
        {
            // Rounds each component and compares the rounding errors to decide whether the point
            // is inside one hex, on an edge between two, or on a corner shared by three, then
            // returns every candidate as (x, y).
            List<MapCoordinate> mapCoordinateList = new List<MapCoordinate>();

            float x1 = WBMath.Round(m_x);
            float y1 = WBMath.Round(m_y);
            float z1 = WBMath.Round(m_z);

            float dx = Math.Abs(x1 - m_x);
            float dy = Math.Abs(y1 - m_y);
            float dz = Math.Abs(z1 - m_z);
            MapCoordinate mapCoordinate;
            float tolerance = 2e-6f;
            // All errors within tolerance means the point already sits on a hex centre.
            if (dx <= tolerance && dy <= tolerance && dz <= tolerance)
            {
                mapCoordinate = new MapCoordinate((int)x1, (int)y1);
                mapCoordinateList.Add(mapCoordinate);
            }
            else if (Math.Abs(dx - dy) <= tolerance && Math.Abs(dx - dz) <= tolerance && Math.Abs(dz - dy) <= tolerance)
            {
                // coordinate (2.33,1.33,-3.666)
                // correct coordinates are: (2.0,2.0) (3.0,1.0) (2.0,1.0)

                float tmp2 = -y1 - z1;
                // Each candidate keeps two rounded components and recomputes the third from the
                // zero-sum rule; in the example above rounding gives (2, 1, -4), so x becomes 3
                // here and y becomes 2 in the next candidate.
                mapCoordinate = new MapCoordinate((int)tmp2, (int)y1);
                mapCoordinateList.Add(mapCoordinate);
                float tmp1 = -x1 - z1;
                mapCoordinate = new MapCoordinate((int)x1, (int)tmp1);
                mapCoordinateList.Add(mapCoordinate);	// add 2.0,2.0f
                mapCoordinate = new MapCoordinate((int)x1, (int)y1);
                mapCoordinateList.Add(mapCoordinate);
            }
            else if (Math.Abs(dx - dy) <= tolerance && dx > dz  && dy > dz)
            {
                // Equal x and y errors that exceed z's put the point on an edge; the two
                // neighbours come from rebuilding x and then rebuilding y.
                float tmp = -y1 - z1;
                mapCoordinate = new MapCoordinate((int)tmp, (int)y1);
                mapCoordinateList.Add(mapCoordinate);

                tmp = -x1 - z1;
                mapCoordinate = new MapCoordinate((int)x1, (int)tmp);
                mapCoordinateList.Add(mapCoordinate);

            }
            else if (Math.Abs(dx - dz) <= tolerance && dx > dy && dz > dy)
            {
                // Here x and z tie, so the second candidate stands for rebuilding z, which leaves
                // the rounded x and y unchanged.
                float tmp = -y1 - z1;
                mapCoordinate = new MapCoordinate((int)tmp, (int)y1);
                mapCoordinateList.Add(mapCoordinate);	

                mapCoordinate = new MapCoordinate((int)x1, (int)y1);
                mapCoordinateList.Add(mapCoordinate);
            }
            else if (Math.Abs(dy - dz) <= tolerance && dy > dx && dz > dx)
            {
                // Here y and z tie; as above, keeping rounded x and y stands for rebuilding z.
                float tmp = -x1 - z1;
                mapCoordinate = new MapCoordinate((int)x1, (int)tmp);
                mapCoordinateList.Add(mapCoordinate);

                mapCoordinate = new MapCoordinate((int)x1, (int)y1);
                mapCoordinateList.Add(mapCoordinate);

            }
            else
            {
                // Ordinary cube rounding: the component with the largest error is rebuilt from the
                // others. Example (0.4, 0.3, -0.7) rounds to (0, 0, -1) with errors 0.4, 0.3 and
                // 0.3; x has the largest error and becomes 1, giving (1, 0).
                if (dx> dy && dx> dz)
                {
                    x1 = -y1 - z1;
                }
                else if (dy > dz)
                {
                    y1 = -x1 - z1;
                }
                else
                {
                    z1 = -x1 - y1;
                }
                mapCoordinate = new MapCoordinate((int)x1, (int)y1);
                mapCoordinateList.Add(mapCoordinate);
            }
            return mapCoordinateList;
        }

        #region Overload
        /// <summary>
        /// Scaling and addition each return a new instance and leave their operands unchanged;
        /// LineDrawing combines them as this*(1-t) + target*t.
        /// </summary>
        public static MapCubeCoordinate operator *(MapCubeCoordinate coord, float value)
        {
            return new MapCubeCoordinate(coord.m_x * value, coord.m_y * value, coord.m_z * value);
        }

        public static MapCubeCoordinate operator *(float value, MapCubeCoordinate coord)
        {
            return new MapCubeCoordinate(coord.m_x * value, coord.m_y * value, coord.m_z * value);
        }

        public static MapCubeCoordinate operator +(MapCubeCoordinate coord1, MapCubeCoordinate coord2)
        {
            return new MapCubeCoordinate(coord1.m_x + coord2.m_x, coord1.m_y + coord2.m_y, coord1.m_z + coord2.m_z);
        }

        /// <summary>
        /// Components are compared with exact float equality, so interpolated values that differ
        /// only by rounding noise count as different.
        /// </summary>
        public static bool operator ==(MapCubeCoordinate coord1, MapCubeCoordinate coord2)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(coord1, coord2))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)coord1 == null) || ((object)coord2 == null))
            {
                return false;
            }

            // Return true if the fields match:
            return coord1.m_x == coord2.m_x && coord1.m_y == coord2.m_y && coord1.m_z == coord2.m_z;

        }

        public static bool operator !=(MapCubeCoordinate coord1, MapCubeCoordinate coord2)
        {
            return !(coord1 == coord2);
        }
        public override bool Equals(object obj)
        {
            try
            {
                // Requires the exact same runtime type, so an instance of a derived type never
                // equals a base instance.
                if (obj == null || GetType() != obj.GetType()) return false;
                return this == (MapCubeCoordinate)obj;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            int hash = 0;

            // XOR ignores order, so coordinates whose components are permutations of each other
            // share a hash.
            hash ^= m_x.GetHashCode();
            hash ^= m_y.GetHashCode();
            hash ^= m_z.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            // Formats all three components, for example ( 1 , 0 , -1 ).
            return "( " + m_x + " , " + m_y + " , " + m_z + " )";
        }
    

#endregion
    }
}
