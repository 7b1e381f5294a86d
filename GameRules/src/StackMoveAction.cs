/*
 * Lists the kinds of stack change a move can record, and defines MoveAction, an order that moves
 * the listed actor units toward a target hex. ExecuteAction finds the actors' stack and builds a
 * path: two hexes for a pursuit, otherwise a shortest path trimmed to what is possible. It then
 * charges movement and activation, splits, relocates or merges the units, and appends the changes
 * to MoveActionList. ExecuteServerAction relies on the m_realPath left by ExecuteAction to update
 * movement borders, zone of control and enemy visibility. The path fields are marked
 * NonSerialized, so a serialized MoveAction does not carry them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules
{
    public enum StackMoveAction : byte
    {
        None,
        NewStackOccupied,
        NewStackEmpty,
        FusionStack,
        Split,
        Remove,
        Create,
        Fusion
    };

    [Serializable()]
    public class MoveAction : WBAction
    {
        /// <summary>
        /// m_displayPath is the path as computed toward the target, and m_realPath is the part the
        /// stack can actually travel. Both are rebuilt on every execution.
        /// </summary>
        [NonSerialized()]
        public List<HexagonLogic> m_displayPath;
        [NonSerialized()]
        public List<HexagonLogic> m_realPath;
        [NonSerialized()]
        public StackMoveAction m_start = StackMoveAction.None;
        [NonSerialized()]
        public StackMoveAction m_end = StackMoveAction.None;

        private List<StackMoveAction> m_moveActionList; // Storage

        public List<StackMoveAction> MoveActionList // get/set
        {
            get
            {
                return m_moveActionList;
            }
            set
            {
                m_moveActionList = value;
            }
        }

        /// <summary>
        /// Whatever cpy holds, the step list starts empty.
        /// </summary>
        public MoveAction(WBAction cpy)
            : base(cpy)
        {
            ActionType = WBActionType.Move;
            MoveActionList = new List<StackMoveAction>();
        }

        public MoveAction(MapCoordinate targetCoordinates, List<string> actorsList, int pursuit = 0)
            : base(targetCoordinates, actorsList)
        {
            ActionType = WBActionType.Move;
            MoveActionList = new List<StackMoveAction>();
            // Option1 carries the pursuit flag, and ExecuteAction compares it with
            // PursuitType.pursuit.
            Option1 = pursuit;
        }

        /// <summary>
        /// This always returns true, so ExecuteAction depends only on its own checks.
        /// </summary>
        public override bool IsRealizable(ScenarioLogic scenarioLogic)
        {
            bool realizable = true;

            return realizable;
        }

        public override bool ExecuteAction(ScenarioLogic scenarioLogic)
        {
            bool realizable = IsRealizable(scenarioLogic);
            if (realizable)
            {
                List<StackLogic> stackLogics = scenarioLogic.GetStacksWithSelectedUnitsFromActorsList(ActorsList);
                if (stackLogics.Count <= 0)
                {
                    WBDebug.Log("<IA>  --- stacks.Count <=0");
                    return false;
                }
                // Only the first stack that holds selected actor units is moved.
                StackLogic StackLogic = stackLogics[0];

                HexagonLogic hex = scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates);
                if (hex == null)
                {
                    WBDebug.Log("<IA>  --- hex is null");
                    return false;
                }

                // A pursuit path goes straight from the current hex to the target, skips the path
                // search, and always has two entries.
                if (Option1 == (int)PursuitType.pursuit)
                {
                    m_displayPath = new List<HexagonLogic>();
                    m_displayPath.Add(StackLogic.CurrentOccupiedHexagon);
                    m_displayPath.Add(hex);
                    m_realPath = new List<HexagonLogic>();
                    m_realPath.Add(StackLogic.CurrentOccupiedHexagon);
                    m_realPath.Add(hex);
                }
                else
                {
                    m_displayPath = StackLogic.ComputeShortestPathList(hex, true);
                    m_realPath = StackLogic.ComputePossiblePath(m_displayPath);
                }

                // A path of one hex or fewer means the stack cannot leave its hex. Every early
                // return so far happens before any state is changed.
                if (m_realPath.Count <= 1)
                {
                    WBDebug.Log("<IA>  --- realPath.Count <=1");
                    return false;
                }

                // The last reachable hex may fall short of TargetCoordinates.
                HexagonLogic destinationHexagon = m_realPath[m_realPath.Count - 1];

                // The size is taken before any split or removal, because the branch below uses it
                // to choose between creating a new stack and moving the old one.
                int initialUnitsCount = StackLogic.Units.Count;
                StackLogic.RemoveZoc();
                List<UnitData> units = scenarioLogic.GetUnitsByExcelId(ActorsList);

                // This is evaluated on m_realPath before any units move. The path includes the
                // start hex.
                bool enterEnemyCz = EnterEnemiTerritory(scenarioLogic);
                bool isDestinationBlockzoc = destinationHexagon.IsHexagonBlockingZoc(StackLogic.GetStackFaction());
                foreach (UnitData current in units)
                {
                    current.m_unitImpulsionData.HasMove = true;

                    // Each actor pays the full path cost. A negative result, or a destination that
                    // blocks zone of control, leaves 0 points: for example, 3 points minus a cost
                    // of 5 becomes 0.
                    current.m_unitImpulsionData.MovementPoints -= StackLogic.GetPathCost(m_realPath);

                    if (isDestinationBlockzoc || current.m_unitImpulsionData.MovementPoints < 0)
                    {
                        current.m_unitImpulsionData.MovementPoints = 0;
                    }

                    // Pursuit moves and units that are already activated cost nothing. Every other
                    // actor costs one activation point.
                    if (!current.m_unitImpulsionData.Activated && Option1 != (int)PursuitType.pursuit)
                    {
                        scenarioLogic.ActivationPoints = scenarioLogic.ActivationPoints - 1;
                        current.m_unitImpulsionData.Activated = true;
                    }

                    if (enterEnemyCz)
                    {
                        current.NextImpulsionVisibility = scenarioLogic.GetDetection();
                    }
                }

                // Worked sequences: moving 2 of a 3-unit stack to an empty hex records None, then
                // NewStackEmpty. Moving a whole stack onto an occupied hex records
                // NewStackOccupied, then FusionStack.
                if (StackLogic.Units.Count > ActorsList.Count)
                {
                    ScenarioLogic.SplitStack(StackLogic, units);
                    MoveActionList.Add(StackMoveAction.None);
                }
                else if (StackLogic.Units.Count == ActorsList.Count)
                {
                    // The whole stack is removed only when its units will be merged into the
                    // destination stack below.
                    if (destinationHexagon.StackLogic != null)
                    {
                        ScenarioLogic.RemoveStack(StackLogic, scenarioLogic);
                    }

                    MoveActionList.Add(StackMoveAction.NewStackOccupied);
                }
                else
                {
                    WBDebug.LogError("Too many actors for this stack : stack units count : " + StackLogic.Units.Count +
                                     " - actor list count : " + ActorsList.Count);
                }
                if (destinationHexagon.StackLogic == null)
                {
                    StackLogic newStackLogic;

                    // After a split, a new stack is created for the moved units. Otherwise the
                    // existing stack object is unlinked from its old hex and linked to the
                    // destination.
                    if (initialUnitsCount > ActorsList.Count)
                    {
                        newStackLogic = ScenarioLogic.CreateStack(destinationHexagon, units, scenarioLogic);
                    }
                    else
                    {
                        string id = StackLogic.GetStackTopUnitId().ExcelId;
                        if (StackLogic.CurrentOccupiedHexagon == null)
                        {
                            WBDebug.LogError("Error with stack " + id + " has no current hex");
                        }
                        StackLogic.CurrentOccupiedHexagon.StackLogic = null;
                        StackLogic.CurrentOccupiedHexagon = destinationHexagon;
                        StackLogic.SetCoordinates(destinationHexagon.m_gridCoordinates);
                        destinationHexagon.StackLogic = StackLogic;
                    }
                    MoveActionList.Add(StackMoveAction.NewStackEmpty);
                }
                else
                {
                    // The actors are looked up again by ExcelId and merged into the stack already
                    // on the destination hex.
                    ScenarioLogic.FusionInStack(destinationHexagon.StackLogic, scenarioLogic.GetUnitsByExcelId(ActorsList));
                    MoveActionList.Add(StackMoveAction.FusionStack);
                }
            }
            return realizable;
        }

        public override bool ExecuteServerAction(ScenarioLogic scenarioLogic)
        {
            // The stack is found from the first actor alone.
            StackLogic stack = scenarioLogic.GetStackFromUnitsList(ActorsList[0]);

            scenarioLogic.UpdateMovementBorder(stack, m_realPath);
            stack.UpdateZoc();

            scenarioLogic.ComputeEnemyUnitsVisibility(false);

            return true;
        }

        /// <summary>
        /// Returns true at the first hex of m_realPath, including the start hex, that lies in the
        /// enemy-controlled zone. If firstHex is given, that hex's coordinates are copied into it.
        /// </summary>
        public bool EnterEnemiTerritory(ScenarioLogic scenarioLogic, MapCoordinate firstHex = null)
        {
            foreach (HexagonLogic current in m_realPath)
            {
                if (scenarioLogic.GetEnemiControledZone().Contains(current.m_gridCoordinates))
                {
                    if (firstHex != null)
                    {
                        firstHex.m_x = current.m_gridCoordinates.m_x;
                        firstHex.m_y = current.m_gridCoordinates.m_y;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
