// Stand-in for the native computer-opponent engine that Telveren wraps; the engine is not part of
// this project. It keeps what Telveren fills in and, when asked to think, moves the unit to the
// free hexagon nearest to the destination it was given.
using System;

namespace GameRules
{
    public class DLLWrapper
    {
        // HexagonIAState values, as Telveren sends them.
        private const int ENEMY_ZOC = 1;
        private const int EMPTY = 2;
        private const int ALLY_ZOC = 3;

        private int m_destinationX;
        private int m_destinationY;
        private int[] m_hexagonX = new int[0];
        private int[] m_hexagonY = new int[0];
        private int[] m_hexagonState = new int[0];

        public void Init()
        {
            m_hexagonX = new int[0];
            m_hexagonY = new int[0];
            m_hexagonState = new int[0];
        }

        public void Free()
        {
            Init();
        }

        public void FillUnit(int unitId, int lifePoints, int lifePointsMax, float movementPoints, float attackPoints, float defensePoints, int unitCount, int destinationX, int destinationY, int hexagonCount)
        {
            m_destinationX = destinationX;
            m_destinationY = destinationY;
            m_hexagonX = new int[hexagonCount];
            m_hexagonY = new int[hexagonCount];
            m_hexagonState = new int[hexagonCount];
        }

        public void FillHexagon(int index, int x, int y, int state)
        {
            m_hexagonX[index] = x;
            m_hexagonY[index] = y;
            m_hexagonState[index] = state;
        }

        /// <summary>
        /// choice is 1 with the chosen hexagon, 0 when no hexagon is free to enter.
        /// </summary>
        public void Think(ref int choice, ref int x, ref int y)
        {
            choice = 0;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < m_hexagonState.Length; i++)
            {
                int state = m_hexagonState[i];
                if (state != EMPTY && state != ALLY_ZOC && state != ENEMY_ZOC)
                {
                    continue;
                }
                int distance = HexDistance(m_hexagonX[i], m_hexagonY[i], m_destinationX, m_destinationY);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    choice = 1;
                    x = m_hexagonX[i];
                    y = m_hexagonY[i];
                }
            }
        }

        // Axial coordinates, as MapCoordinate's neighbour offsets are.
        private static int HexDistance(int x1, int y1, int x2, int y2)
        {
            int dx = x1 - x2;
            int dy = y1 - y2;
            return (Math.Abs(dx) + Math.Abs(dy) + Math.Abs(dx + dy)) / 2;
        }
    }
}
