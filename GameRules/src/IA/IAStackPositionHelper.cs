/*
 * Holds one process-wide snapshot of stack positions, unit lists and hexagon occupants, so trial
 * placements can be made on the live map and undone. SavePositions clears and refills the three
 * static caches. RestorePositions writes them back and leaves them intact, so one save can be
 * restored after each of several trials, as IACombatHelper does. A new save overwrites the
 * previous one, so saves cannot nest.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Used by IA to save stacks and coords to modify them to test states...
    /// </summary>
    public static class IAStackPositionHelper
    {
        /// <summary>
        /// Each saved stack's coordinate at save time.
        /// </summary>
        private static Dictionary<StackLogic, MapCoordinate> m_savedPositionsCache = null;
        public static Dictionary<StackLogic, MapCoordinate> SavedPositionsCache
        {
            get
            {
                // Created lazily on first access, and again after FreeStaticCache has dropped it.
                if (m_savedPositionsCache == null)
                {
                    m_savedPositionsCache = new Dictionary<StackLogic, MapCoordinate>();
                }
                return m_savedPositionsCache;
            }
        }

        /// <summary>
        /// Saved occupant, possibly null, of each coordinate passed as toRestorePositions.
        /// </summary>
        private static Dictionary<MapCoordinate, StackLogic> m_savedStacksCache = null;
        public static Dictionary<MapCoordinate, StackLogic> SavedStacksCache
        {
            get
            {
                if (m_savedStacksCache == null)
                {
                    m_savedStacksCache = new Dictionary<MapCoordinate, StackLogic>();
                }
                return m_savedStacksCache;
            }
        }

        /// <summary>
        /// New lists copied from each saved stack's units, so later AddUnits calls on the stack do
        /// not change them.
        /// </summary>
        private static Dictionary<StackLogic, List<UnitData>> m_savedUnitsCache = null;
        public static Dictionary<StackLogic, List<UnitData>> SavedUnitsCache
        {
            get
            {
                if (m_savedUnitsCache == null)
                {
                    m_savedUnitsCache = new Dictionary<StackLogic, List<UnitData>>();
                }
                return m_savedUnitsCache;
            }
        }


        /// <summary>
        /// Drops the caches entirely; the next access through a property creates empty ones.
        /// </summary>
        public static void FreeStaticCache()
        {
            if (m_savedPositionsCache != null)
            {
                m_savedPositionsCache.Clear();
                m_savedPositionsCache = null;
            }
            if (m_savedStacksCache != null)
            {
                m_savedStacksCache.Clear();
                m_savedStacksCache = null;
            }
            if (m_savedUnitsCache != null)
            {
                m_savedUnitsCache.Clear();
                m_savedUnitsCache = null;
            }
        }

        /// <summary>
        /// saves the positions (hexagon, that is) of the <paramref name="toSaveStacks">Stacks</paramref>and their content and also the <paramref name="toRestorePositions">positions coordinates</paramref>an their content too.
        /// </summary>
        /// <param name="toSaveStacks"> Stack whose states we wanted to save.</param>
        /// <param name="toRestorePositions"> Positions whihc stakcs will be saved.</param>
        /// <param name="scenarioLogic"> Logic parameters in the scenario.</param>
        public static void SavePositions(List<StackLogic> toSaveStacks, List<MapCoordinate> toRestorePositions, ScenarioLogic scenarioLogic)
        {
            SavedPositionsCache.Clear();
            SavedStacksCache.Clear();
            SavedUnitsCache.Clear();

            if (toSaveStacks != null)
            {
                foreach (var s in toSaveStacks)
                {
                    // Dictionary.Add throws on a repeated key, so each stack must appear only once
                    // in toSaveStacks.
                    SavedPositionsCache.Add(s, s.GetCoordinates());
                    var units = new List<UnitData>(s.Units);
                    SavedUnitsCache.Add(s, units);
                }
            }

            if (toRestorePositions != null)
            {
                foreach (var c in toRestorePositions)
                {
                    // Coordinates without a hexagon are skipped. An occupant already saved as a
                    // stack is not saved twice, but a repeated coordinate would throw.
                    HexagonLogic hex = scenarioLogic.LogicMap.GetHexagonByGridCoord(c);
                    if (hex != null)
                    {
                        SavedStacksCache.Add(c, hex.StackLogic);
                        if (hex.StackLogic != null && !SavedPositionsCache.ContainsKey(hex.StackLogic))
                        {
                            SavedPositionsCache.Add(hex.StackLogic, hex.StackLogic.GetCoordinates());
                            var units = new List<UnitData>(hex.StackLogic.Units);
                            SavedUnitsCache.Add(hex.StackLogic, units);
                        }
                    }
                }
            }
        }

        public static int logIndex = 0;

        /// <summary>
        /// Restores all the previous cached positions and stacks.
        /// </summary>
        /// <param name="scenarioLogic"></param>
        public static void RestorePositions(ScenarioLogic scenarioLogic)
        {
            // Stacks are moved back first; the occupant loop below runs last, so saved occupants,
            // including empty hexagons, win over anything this loop set.
            foreach (var kvp in SavedPositionsCache)
            {
                var stackLogic = kvp.Key;
                var startHexa = scenarioLogic.LogicMap.GetHexagonByGridCoord(stackLogic.GetCoordinates());
                if (SavedUnitsCache.ContainsKey(stackLogic))
                {
                    // The unit list is rebuilt from the saved copy, which undoes merges, and the
                    // selection is cleared.
                    stackLogic.Units.Clear();
                    stackLogic.AddUnits(SavedUnitsCache[stackLogic]);
                    stackLogic.SelectedUnits.Clear();
                }
                // A stack whose current coordinate has no hexagon gets its units back but stays
                // where it is.
                if (startHexa != null)
                {
                    HexagonLogic hexLogic = scenarioLogic.LogicMap.GetHexagonByGridCoord(kvp.Value);
                    if (hexLogic != null)
                    {
                        // The hexagon the stack currently stands on is emptied, unless another
                        // restored stack already holds it, before the stack returns to its saved hexagon.
                        if (startHexa.StackLogic == stackLogic)
                        {
                            startHexa.StackLogic = null;
                        }
                        hexLogic.StackLogic = stackLogic;
                        stackLogic.CurrentOccupiedHexagon = hexLogic;
                        stackLogic.SetCoordinates(hexLogic.m_gridCoordinates);
                        stackLogic.SelectedUnits.Clear();
                    }
                }

            }
            // Every saved coordinate ends with its saved occupant, or none, even when a stack that
            // is not in the position cache was placed there during the trial.
            foreach (var kvp in SavedStacksCache)
            {
                HexagonLogic hexLogic = scenarioLogic.LogicMap.GetHexagonByGridCoord(kvp.Key);
                if (hexLogic != null)
                {
                    hexLogic.StackLogic = kvp.Value;
                }

            }
        }






    }
}
