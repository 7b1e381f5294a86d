using System.Collections.Generic;
using System;

namespace GameRules
{
    /// <summary>
    /// Serializable base of unit actions: target coordinate, actor stack ids, action type and an
    /// optional integer.
    /// </summary>
    [Serializable]
    public abstract class WBAction
    {
        // Member Variables

        /// <summary>
        /// Cible de l'action (début action pour déplacement)
        /// </summary>
        private MapCoordinate m_targetCoordinates;
        /// <summary>
        /// Liste des stacks impliqués dans l'action
        /// </summary>
        private List<string> m_actorsList;
        /// <summary>
        /// Type d'action.
        /// </summary>
        private WBActionType m_actionType;
        // option parfois utile pour passer un paramètre optionel d'action
        private int m_Option1;

        public List<string> log = new List<string>();
        public MapCoordinate TargetCoordinates { get { return m_targetCoordinates; } protected set { m_targetCoordinates = value; } }

        public List<string> ActorsList { get { return m_actorsList; } protected set { m_actorsList = value; } }	// 2 attaquants max pour les assauts

        public WBActionType ActionType { get { return m_actionType; } protected set { m_actionType = value; } }

        public int Option1 {get { return m_Option1; } set { m_Option1 = value; } }


        protected WBAction() { }
        public WBAction(MapCoordinate targetCoordinates, List<string> actorsList, int option1 = 0)
        {
            TargetCoordinates = targetCoordinates;
            ActorsList = actorsList;
            Option1 = option1;
        }

        /// <summary>
        /// The actors list reference is shared, not copied. ActionType is not copied; derived copy
        /// constructors set their own.
        /// </summary>
        public WBAction(WBAction cpy)
        {
            TargetCoordinates = cpy.TargetCoordinates;
            ActorsList = cpy.ActorsList;
            Option1 = cpy.Option1;
        }

        /// <summary>
        /// Détermine la validité d'une action, en vérifiant que les id des stacks impliqués existent bien.
        /// </summary>
        /// <param name="scenarioLogic"></param>
        /// <returns></returns>
        public bool IsValid(ScenarioLogic scenarioLogic)
        {
            // False if any actor id does not resolve to a stack. An empty actor list counts as
            // valid.
            bool retVal = true;
            StackLogic tmpStack;
            foreach (string actor in ActorsList)
            {
                tmpStack = scenarioLogic.GetStackFromUnitsList(actor);
                if (tmpStack == null)
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Détermine la faisabilité d'une action.
        /// </summary>
        /// <param name="scenarioLogic"></param>
        /// <returns></returns>
        public abstract bool IsRealizable(ScenarioLogic scenarioLogic);

        /// <summary>
        /// Execute l'action et retourne vrai en cas de succès. N'affectera rien si l'action à effectuer n'est pas faisable
        /// </summary>
        /// <param name="scenarioLogic"></param>
        /// <returns></returns>
        public virtual bool ExecuteAction(ScenarioLogic scenarioLogic)
        {
            // The base action changes nothing and reports success.
            return true;
        }

        /// <summary>
        /// Execute action server side
        /// </summary>
        /// <param name="scenarioLogic"></param>
        /// <returns></returns>
        public virtual bool ExecuteServerAction(ScenarioLogic scenarioLogic)
        {
            return true;
        }
        public string PrintString()
        {
            string retVal = "Action " + ActionType.ToString();
            retVal += "\nActors : ";
            foreach(string actor in ActorsList)
            {
                retVal += actor + " ";
            }
            retVal += "\nTarget : " + TargetCoordinates.PrintString();
            return retVal;
        }
    }    
}
