/*
 * Represents a hexagon-grid cell as a mutable pair of integers and supplies the grid arithmetic
 * built on it: neighbours, direction between cells, distance, full and partial rings, line
 * drawing, and averaging. Value equality on x and y, with a matching hash, lets instances act as
 * keys in hash sets and in the static line-drawing cache. Line drawing itself is delegated to
 * MapCubeCoordinate. LineTo computes each line once per offset from (0,0), caches it, and on every
 * call translates a fresh copy to the real origin.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    [Serializable]
    public class MapCoordinate
    {
        public int m_x;
        public int m_y;

        /// <summary>
        /// Row i holds the (x, y) offset to the neighbour in direction index i. GetDirection maps
        /// these same offsets to N, NE, SE, S, SW and NW. A direction outside 0 to 5 throws
        /// IndexOutOfRangeException in GetNeighborCoordinate.
        /// </summary>
        static public int[,] m_neighborCoordinatesHelper = new int[,] { { 0, 1 }, { 1, 0 }, { 1, -1 }, { 0, -1 }, { -1, 0 }, { -1, 1 } };
        /// <summary>
        /// Created on first access through LineDrawingCache. Keys are target-minus-origin offsets,
        /// and each value is the line computed from (0,0), reused for every origin.
        /// </summary>
        static public Dictionary<MapCoordinate, List<List<MapCoordinate>>> m_lineDrawingCache;
        public static Dictionary<MapCoordinate, List<List<MapCoordinate>>> LineDrawingCache
        {
            get
            {
                if (m_lineDrawingCache == null)
                {
                    m_lineDrawingCache = new Dictionary<MapCoordinate, List<List<MapCoordinate>>>();
                }

                return m_lineDrawingCache;
            }
        }

        public MapCoordinate()
        {
        }

        public MapCoordinate(int x, int y)
        {
            m_x = x;
            m_y = y;
        }

        /// <summary>
        /// Coordinates equal by value collapse into one entry, because the set uses this class's
        /// Equals and GetHashCode.
        /// </summary>
        public static HashSet<MapCoordinate> ConvertListToHashSet(List<MapCoordinate> mapCoords)
        {
            var hashSet = new HashSet<MapCoordinate>();
            foreach (var mapCoord in mapCoords)
            {
                hashSet.Add(mapCoord);
            }
            return hashSet;
        }

        /// <summary>
        /// ReferenceEquals first covers two nulls or one instance, and the object casts then test
        /// for null without calling this operator recursively.
        /// </summary>
        public static bool operator ==(MapCoordinate coord1, MapCoordinate coord2)
        {
            if (object.ReferenceEquals(coord1, coord2))
            {
                return true;
            }

            if (((object)coord1 == null) || ((object)coord2 == null))
            {
                return false;
            }

            return ((coord1.m_x == coord2.m_x) && (coord1.m_y == coord2.m_y));
        }

        public static bool operator !=(MapCoordinate coord1, MapCoordinate coord2)
        {
            return !(coord1 == coord2);
        }

        /// <summary>
        /// Add and Divide change this instance in place, and with it its hash code, unlike the
        /// static Add and Substract, which return new instances.
        /// </summary>
        public void Add(MapCoordinate coord1)
        {
            this.m_x += coord1.m_x;
            this.m_y += coord1.m_y;
        }

        /// <summary>
        /// Integer division truncates toward zero, so (-3,5) divided by 2 becomes (-1,2), and a
        /// divisor of 0 throws DivideByZeroException.
        /// </summary>
        public void Divide(int iValue)
        {
            this.m_x /= iValue;
            this.m_y /= iValue;
        }

        /// <summary>
        /// Unlike ==, this overload reads the argument's fields directly, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(MapCoordinate toTestCoordinate)
        {
            return ((m_x == toTestCoordinate.m_x) && (m_y == toTestCoordinate.m_y));
        }

        /// <summary>
        /// Accepts only the six unit offsets in m_neighborCoordinatesHelper. Any other target,
        /// including this cell itself, throws an exception whose message gives the offset and both
        /// coordinates.
        /// </summary>
        public MapOrientation GetDirection(MapCoordinate target)
        {
            int xDist = target.m_x - this.m_x;
            int yDist = target.m_y - this.m_y;

            if (xDist == 0)
            {
                if (yDist == 1) return MapOrientation.N;
                if (yDist == -1) return MapOrientation.S;
            }
            else if (xDist == 1)
            {
                if (yDist == 0) return MapOrientation.NE;
                if (yDist == -1) return MapOrientation.SE;
            }
            else if (xDist == -1)
            {
                if (yDist == 1) return MapOrientation.NW;
                if (yDist == 0) return MapOrientation.SW;
            }

            throw new System.Exception("Wrong value for Direction x = " + xDist + " -> y = " + yDist + "(coord : " + this.PrintString() + " to : " + target.PrintString() + ")");
        }

        /// <summary>
        /// Works at any distance. Same x gives N or S, and the cell itself gives S. Same y gives NE
        /// or SW. Otherwise y is compared against half the x gap, truncated. From (0,0) to (4,-3),
        /// diff is 2 and -3 &lt; -2, so the result is SE.
        /// </summary>
        public MapOrientation GetFarDirection(MapCoordinate target)
        {

            if (target.m_x == this.m_x)
            {
                if (target.m_y > this.m_y) return MapOrientation.N;
                else return MapOrientation.S;
            }
            if (target.m_y == this.m_y)
            {
                if (target.m_x > this.m_x) return MapOrientation.NE;
                else return MapOrientation.SW;
            }

            int diff = Math.Abs((target.m_x - this.m_x) / 2);

            if (target.m_x > this.m_x)
            {

                if (target.m_y < (this.m_y - diff)) return MapOrientation.SE;
                else return MapOrientation.NE;
            }
            else
            {
                if (target.m_y > (this.m_y + diff)) return MapOrientation.NW;
                else return MapOrientation.SW;
            }

        }

        public MapCoordinate GetNeighborCoordinate(int direction)
        {
            MapCoordinate neighborCoordinates = new MapCoordinate(this.m_x + m_neighborCoordinatesHelper[direction, 0], this.m_y + m_neighborCoordinatesHelper[direction, 1]);
            return neighborCoordinates;
        }

        /// <summary>
        /// Returns 6 × ringRadius cells, or a copy of this cell when the radius is 0 or less. It
        /// first walks ringRadius steps toward SW to reach a corner. Then, for each direction index
        /// 0 to 5, it records the current cell before each of ringRadius steps, so the walk ends on
        /// the starting corner without recording it twice.
        /// </summary>
        public List<MapCoordinate> GetRingCoordinates(int ringRadius)
        {
            List<MapCoordinate> coordinatesReturn = new List<MapCoordinate>();
            if (ringRadius <= 0)
            {
                coordinatesReturn.Add(new MapCoordinate(this.m_x, this.m_y));

                return coordinatesReturn;
            }

            MapCoordinate cornerCoord = this;
            for (int ringCount = 0; ringCount < ringRadius; ringCount++)
            {
                cornerCoord = cornerCoord.GetNeighborCoordinate((int)(MapOrientation.SW));
            }
            for (int directionCount = 0; directionCount < 6; directionCount++)
            {
                for (int i = 0; i < ringRadius; i++)
                {
                    coordinatesReturn.Add(cornerCoord);
                    cornerCoord = cornerCoord.GetNeighborCoordinate(directionCount);
                }
            }
            return coordinatesReturn;
        }

        /// <summary>
        /// Returns 2 × ringRadius + 1 cells. It walks ringRadius steps in direction orientation+5
        /// (mod 6) and records that corner, then records every step along orientation+1 and then
        /// along orientation+2. With radius 1 and direction index 0 this gives (-1,1), (0,1) and
        /// (1,0) relative to this cell: the neighbour in that direction and the two cells beside
        /// it.
        /// </summary>
        public List<MapCoordinate> GetRingCoordinatesDirectional3(int ringRadius, MapOrientation orientation)
        {
            List<MapCoordinate> coordinatesReturn = new List<MapCoordinate>();
            if (ringRadius <= 0)
            {
                coordinatesReturn.Add(new MapCoordinate(this.m_x, this.m_y));
                return coordinatesReturn;
            }

            MapCoordinate cornerCoord = this;
            for (int ringCount = 0; ringCount < ringRadius; ringCount++)
            {
                cornerCoord = cornerCoord.GetNeighborCoordinate(((byte)orientation + 5) % 6);
            }
            coordinatesReturn.Add(cornerCoord);

            int dirCount = ((byte)orientation + 1) % 6;

            for (int i = 0; i < 2; i++)
            {
                for (int ringCount = 0; ringCount < ringRadius; ringCount++)
                {
                    cornerCoord = cornerCoord.GetNeighborCoordinate(dirCount);
                    coordinatesReturn.Add(cornerCoord);
                }
                dirCount++;
                dirCount %= 6;
            }

            return coordinatesReturn;
        }

        public string PrintString()
        {
            return "(" + m_x.ToString() + "," + m_y.ToString() + ")";
        }

        /// <summary>
        /// Hex distance is half of |dx| + |dy| + |dx+dy|. From (0,0) to (2,-1) this gives (2 + 1 +
        /// 1) × 0.5 = 2, and because that sum is always even, the float is always a whole number.
        /// </summary>
        public float DistanceTo(MapCoordinate destination)
        {
            return (Math.Abs(m_x - destination.m_x) + Math.Abs(m_y - destination.m_y) + Math.Abs(m_x + m_y - destination.m_x - destination.m_y)) * (0.5f);
        }

        public override bool Equals(object obj)
        {
            try
            {
                if ((obj == null) || this.GetType() != obj.GetType())
                    return false;

                return this == (MapCoordinate)obj;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// XOR of x and y keeps equal coordinates hashing alike. The result is symmetric, so (1,2)
        /// and (2,1) share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= m_x.GetHashCode();
            hash ^= m_y.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Draws directly from this cell to the target with the second argument true, bypassing the
        /// cache that LineTo uses with false.
        /// </summary>
        public List<List<MapCoordinate>> LineToNeighbor(MapCoordinate targetCoordinate)
        {
            MapCubeCoordinate originCoordinate = new MapCubeCoordinate(this);
            MapCubeCoordinate target = new MapCubeCoordinate(targetCoordinate);

            return originCoordinate.LineDrawing(target, true);
        }

        public List<List<MapCoordinate>> LineTo(MapCoordinate targetCoordinate)
        {
            return LineTo(this, targetCoordinate);
        }

        /// <summary>
        /// Uses only its two arguments and ignores this instance. For example, origin (3,4) and
        /// target (5,4) give the key (2,0), and the line from (0,0) to (2,0) is computed once for
        /// every later call with that offset. Each cached coordinate is shifted by the origin
        /// through the static Add into new lists and new instances, so callers can change the
        /// result without touching the cache.
        /// </summary>
        public List<List<MapCoordinate>> LineTo(MapCoordinate originCoordinate, MapCoordinate targetCoordinate)
        {
            MapCoordinate normalizedTargetCoordinate = Substract(targetCoordinate, originCoordinate);
            if (!LineDrawingCache.ContainsKey(normalizedTargetCoordinate))
            {
                MapCubeCoordinate testOrigin = new MapCubeCoordinate(new MapCoordinate(0, 0));
                MapCubeCoordinate test = new MapCubeCoordinate(normalizedTargetCoordinate);
                var lineToOrigin = testOrigin.LineDrawing(test, false);

                LineDrawingCache.Add(normalizedTargetCoordinate, lineToOrigin);
            }
            var ret = LineDrawingCache[normalizedTargetCoordinate];

            List<List<MapCoordinate>> realCoordList = new List<List<MapCoordinate>>();

            foreach (var list in ret)
            {
                List<MapCoordinate> coords = new List<MapCoordinate>();

                for (int coordCount = 0; coordCount < list.Count; coordCount++)
                {
                    coords.Add(Add(originCoordinate, list[coordCount]));
                }

                realCoordList.Add(coords);
            }

            return realCoordList;
        }

        public MapCoordinate GetRightCoordinate(MapOrientation orientation)
        {
            return GetNeighborCoordinate(((byte)orientation + 1) % 6);
        }

        /// <summary>
        /// Picks the smallest x, and among equal x the largest y, returning that list element
        /// itself. An empty list returns the sentinel (Int32.MaxValue, Int32.MinValue).
        /// </summary>
        public static MapCoordinate GetWestNorthCoordinate(List<MapCoordinate> coords)
        {
            MapCoordinate returnValue = new MapCoordinate(Int32.MaxValue, Int32.MinValue);

            foreach (MapCoordinate coord in coords)
            {
                if (coord.m_x < returnValue.m_x)
                {
                    returnValue = coord;
                }
                else if (coord.m_x == returnValue.m_x)
                {
                    if (coord.m_y > returnValue.m_y)
                    {
                        returnValue = coord;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Averages x and y over all cells in float, then rounds each average with WBMath.Round.
        /// </summary>
        public static MapCoordinate GetCenterCoordinate(List<MapCoordinate> coords)
        {
            int totalX = 0;
            int totalY = 0;
            for (int i = 0; i < coords.Count; i++)
            {
                totalX += coords[i].m_x;
                totalY += coords[i].m_y;
            }

            MapCoordinate returnCoord = new MapCoordinate(WBMath.Round((float)totalX / coords.Count),
                         WBMath.Round((float)totalY / coords.Count));

            return returnCoord;
        }

        public static List<MapCoordinate> GetStacksPositions(List<StackLogic> stacks)
        {
            List<MapCoordinate> returnList = new List<MapCoordinate>();

            foreach (StackLogic stack in stacks)
            {
                returnList.Add(stack.GetCoordinates());
            }

            return returnList;
        }

        public static MapCoordinate Substract(MapCoordinate leftOperand, MapCoordinate rightOperand)
        {
            return new MapCoordinate(leftOperand.m_x - rightOperand.m_x, leftOperand.m_y - rightOperand.m_y);
        }

        public static MapCoordinate Add(MapCoordinate leftOperand, MapCoordinate rightOperand)
        {
            return new MapCoordinate(leftOperand.m_x + rightOperand.m_x, leftOperand.m_y + rightOperand.m_y);
        }
    }
}
