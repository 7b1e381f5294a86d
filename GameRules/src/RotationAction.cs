/*
 * A WBAction that turns the stack of the first actor to the target orientation, with the origin
 * orientation kept beside it. IsRealizable always returns true, so ExecuteAction always returns
 * true, even when no stack is found and nothing changes.
 */
using System.Collections.Generic;

namespace GameRules
{
    [System.Serializable]
    public class RotationAction : WBAction
    {
        private MapOrientation m_actorsOriginOrientation;
        private MapOrientation m_actorsTargetOrientation;

        public MapOrientation ActorsOriginOrientation { get { return m_actorsOriginOrientation; } set{ m_actorsOriginOrientation =  value;  } }
        public MapOrientation ActorsTargetOrientation { get { return m_actorsTargetOrientation; } set{ m_actorsTargetOrientation =  value;  } }

        public RotationAction(MapCoordinate targetCoordinates, List<string> actorsList, MapOrientation actorsOriginOrientation, MapOrientation actorsTargetOrientation) : base(targetCoordinates, actorsList)
        {
            ActionType = WBActionType.Rotation;
            ActorsOriginOrientation = actorsOriginOrientation;
            ActorsTargetOrientation = actorsTargetOrientation;
        }

        /// <summary>
        /// WBAction holds no orientations, so both orientations keep their default values after
        /// this copy.
        /// </summary>
        public RotationAction(WBAction cpy) : base(cpy)
        {
            ActionType = WBActionType.Rotation;
        }

        /// <summary>
        /// No check is made; every rotation counts as realizable.
        /// </summary>
        public override bool IsRealizable(ScenarioLogic scenarioLogic)
        {
            bool retVal = true;
            if (retVal) { }

            return retVal;
        }

        public override bool ExecuteAction(ScenarioLogic scenarioLogic)
        {
            bool retVal = IsRealizable(scenarioLogic);
            if (retVal)
            {
                // Only the first actor is used. An empty ActorsList makes this index throw.
                StackLogic actorStack = scenarioLogic.GetStackFromUnitsList(ActorsList[0]);
                try
                {
                    if (actorStack != null)
                    {
                        // Only the target orientation is applied; the origin orientation is not
                        // read here.
                        actorStack.SetOrientation(ActorsTargetOrientation);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            return retVal;
        }
    }
}
