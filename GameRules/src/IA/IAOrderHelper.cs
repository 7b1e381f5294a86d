/*
 * Builds the move, attack, bombing and reinforcement actions the AI issues. Each one is made from
 * a target coordinate and a list of unit Excel IDs gathered from stacks, units or air units. The
 * methods differ only in which units they take: whole stacks, a single ID, pursuit units,
 * attack-capable units or selected units.
 */
using System.Collections.Generic;

namespace GameRules.IA
{

    /// <summary>
    /// Helper to create orders for the IA
    /// </summary>
    public static class IAOrderHelper
    {
        /// <summary>
        /// Create a move order for a whole stack
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="coord"></param>
        /// <returns></returns>
        public static MoveAction CreateMoveOrder(StackLogic stack, MapCoordinate coord)
        {
            var unitIDs = new List<string>();
            // Every unit of the stack is included, whatever its selection.
            foreach (var data in stack.Units)
            {
                unitIDs.Add(data.ExcelId);
            }
            MoveAction order = new MoveAction(coord, unitIDs);
            return order;
        }

        public static MoveAction CreateMoveOrder(string actor, MapCoordinate coord)
        {
            var unitIDs = new List<string>();
            unitIDs.Add(actor);
            MoveAction order = new MoveAction(coord, unitIDs);
            return order;
        }

        public static MoveAction CreateMoveOrderPursuit(StackLogic stack, List<UnitData> pursuitUnits, MapCoordinate coord)
        {
            // Pursuit units no longer in the stack are dropped, so the order can end with an empty
            // list.
            List<string> unitIDs = new List<string>();
            foreach (var unit in pursuitUnits)
            {
                if (stack.Units.Contains(unit))
                {
                    unitIDs.Add(unit.ExcelId);
                }
            }

            // The pursuit type is passed as an int to mark the move as a pursuit.
            MoveAction order = new MoveAction(coord, unitIDs, (int)PursuitType.pursuit);

            return order;
        }

        /// <summary>
        /// Create an attack order for a list of stacks and air units
        /// </summary>
        /// <param name="stacks"></param>
        /// <param name="airUnits"></param>
        /// <param name="coord"></param>
        /// <returns></returns>
        public static AttackAction CreateAttackOrder(List<StackLogic> stacks, List<AirUnitLogic> airUnits, MapCoordinate coord)
        {
            var unitIDs = new List<string>();
            foreach (var stack in stacks)
            {
                foreach (var unit in stack.Units)
                {
                    // Units that cannot attack are left out unless they are commanders.
                    if (stack.IsUnitCommander(unit) || stack.CanUnitAttack(unit))
                    {
                        unitIDs.Add(unit.ExcelId);
                    }
                }
            }

            // Every air unit passed in is added with no selection check, unlike
            // CreateBombingOrder.
            foreach (var airUnit in airUnits)
            {
                unitIDs.Add(airUnit.AirUnitData.ExcelId);
            }

            AttackAction order = new AttackAction(coord, unitIDs);
            return order;
        }

        public static BombingAction CreateBombingOrder(List<StackLogic> stacks, List<AirUnitLogic> airUnits, MapCoordinate coord)
        {
            var unitIDs = new List<string>();
            foreach (var stack in stacks)
            {
                // Only the currently selected units of each stack are taken, so a stack with no
                // selection adds nothing.
                foreach (var unit in stack.SelectedUnits)
                {
                    unitIDs.Add(unit.ExcelId);
                }
            }

            foreach (var airUnit in airUnits)
            {
                // Air units join the bombing only when selected.
                if (airUnit.Selected)
                    unitIDs.Add(airUnit.AirUnitData.ExcelId);
            }

            BombingAction order = new BombingAction(coord, unitIDs);
            return order;
        }

        public static ReinforcementAction CreateReinforcementAction(UnitData unit, MapCoordinate coord)
        {
            var unitIDs = new List<string>();
            // The order holds this single unit.
            unitIDs.Add(unit.ExcelId);
            ReinforcementAction order = new ReinforcementAction(coord, unitIDs);
            return order;
        }
    }
}
