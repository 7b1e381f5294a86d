/*
 * Builds the concrete WBAction subclass for an action type: Attack, Move, Rotation, Bombing,
 * Replenishment or Reinforcement. One overload builds from an existing WBAction, handing it to the
 * subclass constructor. The other builds from raw coordinates, actors and options. Both log an
 * error and return null for any other type.
 */
using System.Collections.Generic;

namespace GameRules
{
    public class WBActionFactory
    {
        /// <summary>
        /// The subclass is chosen from action.ActionType, and the whole source action is passed to
        /// its constructor.
        /// </summary>
        public static WBAction CreateWBAction(WBAction action)
        {
            WBAction wbAction = null;

            switch (action.ActionType)
            {
                case WBActionType.Attack:
                    wbAction = new AttackAction(action);
                    break;
                case WBActionType.Move:
                    wbAction = new MoveAction(action);
                    break;
                case WBActionType.Rotation:
                    wbAction = new RotationAction(action);
                    break;
                case WBActionType.Bombing:
                    wbAction = new BombingAction(action);
                    break;
                case WBActionType.Replenishment:
                    wbAction = new ReplenishmentAction(action);
                    break;
                case WBActionType.Reinforcement:
                    wbAction = new ReinforcementAction(action);
                    break;
                // For an unhandled type an error is logged and wbAction stays null, so callers
                // receive null and must check for it.
                default:
                    WBDebug.LogError("CreateWBAction type " + action.ActionType + " unknown.", true);
                    break;
            }

            return wbAction;
        }

        /// <summary>
        /// Not every argument is used: option1 reaches only Move and Replenishment, and both
        /// orientations reach only Rotation. Attack, Bombing and Reinforcement use just the
        /// coordinates and the actor list.
        /// </summary>
        public static WBAction CreateWBAction(WBActionType type, MapCoordinate coordinates, List<string> actorsList, MapOrientation actorsOrientation, MapOrientation actorsFinalOrientation, int option1)
        {
            WBAction wbAction = null;

            switch (type)
            {
                case WBActionType.Attack:
                            wbAction = new AttackAction(coordinates, actorsList);
                    break;
                case WBActionType.Move:
                    wbAction = new MoveAction(coordinates, actorsList, option1);
                    break;
                case WBActionType.Rotation:
                    wbAction = new RotationAction(coordinates, actorsList, actorsOrientation, actorsFinalOrientation);
                    break;
                case WBActionType.Bombing:
                    wbAction = new BombingAction(coordinates, actorsList);
                    break;
                case WBActionType.Replenishment:
                    wbAction = new ReplenishmentAction(coordinates, actorsList, option1);
                    break;
                case WBActionType.Reinforcement:
                    wbAction = new ReinforcementAction(coordinates, actorsList);
                    break;
                // As in the other overload, an unknown type is logged and the method returns null.
                default:
                    WBDebug.LogError("CreateWBAction type " + type + " unknown.", true);
                    break;
            }

            return wbAction;
        }
    }
}
