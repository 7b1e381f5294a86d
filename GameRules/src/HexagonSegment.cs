/*
 * Models one edge of a hexagon cell as a cell plus a direction index from 0 to 5, and turns a set
 * of cells into ordered, closed outline paths. Each segment records, when it is built, the cell
 * across that edge and the opposite direction, so one physical edge can be named from either side,
 * and equality and hashing treat both namings as the same segment. GetOutlines collects every edge
 * that faces a cell outside the set. LinkAndOrderSegments then chains those edges, stepping
 * through the candidates that GetNeighborSegments offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules
{
    public class HexagonSegment
    {
        public MapCoordinate m_coordinate;
        public MapOrientation m_orientation;
        /// <summary>
        /// The counterpart fields are derived from m_coordinate and m_orientation only in the
        /// constructor, so reassigning either public field leaves them unchanged, and equality and
        /// hashing still read them.
        /// </summary>
        public MapCoordinate m_counterPartCoordinate;
        public MapOrientation m_counterPartOrientation;

        public HexagonSegment(MapCoordinate coord, MapOrientation orientation)
        {
            this.m_coordinate = coord;
            this.m_orientation = orientation;

            this.m_counterPartCoordinate = this.ComputeCounterPartCoordinate();
            this.m_counterPartOrientation = this.ComputeCounterPartOrientation();
        }

        /// <summary>
        /// Returns the four edges that share an endpoint with this one: the edges one direction
        /// before and after on the same cell, and the two edges of the cell across that flank the
        /// shared edge from its side. The list order otherLeft, right, otherRight, left decides
        /// which branch LinkAndOrderSegments follows when several neighbours are still unlinked.
        /// </summary>
        public List<HexagonSegment> GetNeighborSegments()
        {
            List<HexagonSegment> neighbors = new List<HexagonSegment>();

            // Same Hexagon
            HexagonSegment segmentLeft = new HexagonSegment(this.m_coordinate, (MapOrientation)(byte)(((byte)this.m_orientation + 5) % 6));
            HexagonSegment segmentRight = new HexagonSegment(this.m_coordinate, (MapOrientation)(byte)(((byte)this.m_orientation + 1) % 6));

            // Other Hexagon
            MapCoordinate otherHexagon = this.m_counterPartCoordinate;
            // Adding 3 modulo 6 gives the shared edge as seen from the other cell, the same value
            // as m_counterPartOrientation.
            MapOrientation otherHexagonOrientation = (MapOrientation)(((byte)this.m_orientation + 3) % 6);

            HexagonSegment segmentOtherLeft = new HexagonSegment(otherHexagon, (MapOrientation)(byte)(((byte)otherHexagonOrientation + 5) % 6));
            HexagonSegment segmentOtherRight = new HexagonSegment(otherHexagon, (MapOrientation)(byte)(((byte)otherHexagonOrientation + 1) % 6));

            neighbors.Add(segmentOtherLeft);
            neighbors.Add(segmentRight);
            neighbors.Add(segmentOtherRight);
            neighbors.Add(segmentLeft);

            return neighbors;
        }

        /// <summary>
        /// Consumes its argument: each segment that is linked is removed, so the caller's set is
        /// empty on return. Each pass starts from an arbitrary remaining segment and moves to the
        /// first neighbour that is still in the set. The pass stops when no neighbour remains, and
        /// the starting segment is then appended again. A loop of n edges therefore yields n+1
        /// entries.
        /// </summary>
        public static List<List<HexagonSegment>> LinkAndOrderSegments(HashSet<HexagonSegment> allSegments)
        {
            List<List<HexagonSegment>> returnValue = new List<List<HexagonSegment>>();

            while (allSegments.Count > 0)
            {
                List<HexagonSegment> outlineReturn = new List<HexagonSegment>();

                HexagonSegment currentToLink = allSegments.First();
                outlineReturn.Add(currentToLink);
                allSegments.Remove(currentToLink);

                bool found = true;

                while (found)
                {
                    List<HexagonSegment> neighbors = currentToLink.GetNeighborSegments();
                    found = false;
                    foreach (var neighbor in neighbors)
                    {
                        if (allSegments.Contains(neighbor))
                        {
                            outlineReturn.Add(neighbor);
                            allSegments.Remove(neighbor);

                            currentToLink = neighbor;
                            found = true;
                            break;
                        }
                    }
                }

                outlineReturn.Add(outlineReturn[0]);
                returnValue.Add(outlineReturn);
            }

            return returnValue;
        }
        /// <summary>
        /// The outlines of a set of hexagons: every edge between a hexagon of the set and one
        /// outside it, linked and ordered by LinkAndOrderSegments.
        /// </summary>
        public static List<List<HexagonSegment>> GetOutlines(HashSet<MapCoordinate> hexagons)
        {
            HashSet<HexagonSegment> segments = new HashSet<HexagonSegment>();
            foreach (MapCoordinate coordinate in hexagons)
            {
                for (int direction = 0; direction < 6; direction++)
                {
                    // Only edges facing a non-member cell are added, so an edge between two member
                    // cells is skipped from both sides.
                    if (!hexagons.Contains(coordinate.GetNeighborCoordinate(direction)))
                    {
                        segments.Add(new HexagonSegment(coordinate, (MapOrientation)(byte)direction));
                    }
                }
            }
            return LinkAndOrderSegments(segments);
        }

        public MapCoordinate ComputeCounterPartCoordinate()
        {
            return this.m_coordinate.GetNeighborCoordinate((byte)this.m_orientation);
        }
        public MapOrientation ComputeCounterPartOrientation()
        {
            return (MapOrientation)(((byte)this.m_orientation + 3) % 6);
        }

        public static bool operator ==(HexagonSegment segment1, HexagonSegment segment2)
        {
            if (object.ReferenceEquals(segment1, segment2))
            {
                return true;
            }

            // The casts to object test for null by reference instead of calling this operator
            // again.
            if (((object)segment1 == null) || ((object)segment2 == null))
            {
                return false;
            }

            // Equal when both name the same edge from the same cell, or when segment2 names
            // segment1's edge from the cell across it.
            if (segment1.m_coordinate == segment2.m_coordinate && segment1.m_orientation == segment2.m_orientation)
            {
                return true;
            }

            var counterCoord = segment1.m_counterPartCoordinate;
            var counterOrient = segment1.m_counterPartOrientation;

            if (segment2.m_coordinate == counterCoord && segment2.m_orientation == counterOrient)
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(HexagonSegment segment1, HexagonSegment segment2)
        {
            return !(segment1 == segment2);
        }

        public bool Equals(HexagonSegment segment)
        {
            return this == segment;
        }

        public override bool Equals(object obj)
        {
            try
            {
                if ((obj == null) || this.GetType() != obj.GetType())
                    return false;

                return this == (HexagonSegment)obj;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sums each side's coordinates and orientations, so both namings of an edge hash alike, as
        /// equality requires. For example, (0,0) direction 0 and (0,1) direction 3 both give an x
        /// sum of 0, a y sum of 1 and an orientation sum of 3.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash ^= (this.m_coordinate.m_x + this.m_counterPartCoordinate.m_x).GetHashCode();
            hash ^= (this.m_coordinate.m_y + this.m_counterPartCoordinate.m_y).GetHashCode();

            hash ^= ((byte)this.m_orientation + (byte)m_counterPartOrientation).GetHashCode();

            return hash;
        }

        public override string ToString()
        {
            return "Coordinates : " + this.m_coordinate.PrintString() + "  / Orientation : " + this.m_orientation.ToString();
        }
    }
}
