/*
 * Abstract action node of the AI tree. A subclass supplies ExecuteActionInternal, and
 * ExecuteAction profiles that call and then runs the child generation. Both the child generation
 * and the parent condition are read from the node's parameter store. The class also holds helpers
 * for actions: splitting a division (a dictionary of stack lists keyed by subgroup name) by
 * nearest objective or by low risk, storing and extending the commander stack list, building an
 * objective interest table, and building replenishment actions. These helpers change the given
 * dictionary and lists in place and share results through MasterMind parameters.
 */
using System.Collections.Generic;
using System;

namespace GameRules.IA
{
	public abstract class ArtificialIntelligenceAction : ArtificialIntelligenceNode 
	{
		public abstract void ExecuteActionInternal();

		/// <summary>
		/// Read from the parameter store on each access. GetConditionsToExecute, ExecuteAction,
		/// AddChild and SetParallelNodeExecutionLimit all go through it, so it has to be set before
		/// they are called.
		/// </summary>
		public ArtificialIntelligenceGeneration ChildGeneration
		{
			get
			{ 
				ArtificialIntelligenceGeneration aiGeneration = GetParameter<ArtificialIntelligenceGeneration>(ParamType.ChildGenerationType);
				return aiGeneration;
			}
		}
		/// <summary>
		/// Can be null; GetNodeInfo checks for this before reading NodeId.
		/// </summary>
		public ArtificialIntelligenceCondition ParentCondition
		{
			get
			{
				ArtificialIntelligenceCondition aiGeneration = GetParameter<ArtificialIntelligenceCondition>(ParamType.ParentConditionType);
				return aiGeneration;
			}
		}

		public List<ArtificialIntelligenceCondition> GetConditionsToExecute()
		{
			return ChildGeneration.GetConditionsToExecute();
		}

		public override void InitializeInternal()
		{

		}
		/// <summary>
		/// Profiling covers only the subclass's own work. The child generation runs afterwards, so
		/// child nodes see what this action changed.
		/// </summary>
		public void ExecuteAction()
		{
			StartProfiling();
			ExecuteActionInternal();
			StopProfiling();
            PrintString();
            ChildGeneration.ExecuteGeneration();
            PrintString();
        }

		/// <summary>
		/// Delegates to the child generation and returns the condition node it creates.
		/// </summary>
		public AICondition AddChild<AICondition, AIAction, AIGeneration>()
			where AICondition : ArtificialIntelligenceCondition, new()
			where AIAction : ArtificialIntelligenceAction, new()
			where AIGeneration : ArtificialIntelligenceGeneration, new()
		{
			return ChildGeneration.AddChild<AICondition, AIAction, AIGeneration>();
		}

		/// <summary>
		/// The limit is stored on the child generation, not on this node.
		/// </summary>
		public void SetParallelNodeExecutionLimit(int value)
		{
			ChildGeneration.SetParameter<int>(ParamType.ParallelNodeExecutionLimit, value);
		}

		public override string GetNodeInfo()
		{
			string retVal = "IAInfo;";
			string parentNodeId = "";
			if (ParentCondition != null)
			{
				parentNodeId += ParentCondition.NodeId;
			}
			// "Type" + "Name" yields "TypeName". With node type ActionEmpty, an id printing as 7
			// and no parent, the result is "IAInfo;TypeAction;TypeNameActionEmpty;Id7;ParentId".
			retVal += "TypeAction;Type" + "Name" + GetNodeType() + ";Id" + m_nodeId + ";ParentId" + parentNodeId;
			return retVal;
		}

        /// <summary>
        ///     Allow the split of a division in many objectives are present
        ///     we take the closest stack from que objective
        /// </summary>
        /// <param name="stackBySubgroup"></param>
        /// <param name="objectives"></param>
        public void MultipleObjectivesSplitDivision(Dictionary<string,List<StackLogic>> stackBySubgroup, MapCoordinate currentObjective, string currentSubGroup, List<IAObjective> objectives)
        {
            // récupération de la liste des zones où le combat est risqué
            Dictionary<MapCoordinate, bool> risk = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);

            // construction de la liste des objectifs de cette division
            List<StackLogic> stackListToSplit = stackBySubgroup[currentSubGroup];

            // Collects the main objectives on which at least one stack of this division stands.
            // The break stops after the first matching stack.
            List<MapCoordinate> concernedObjectives = new List<MapCoordinate>();

            foreach (IAObjective objective in objectives)
            {
                if (objective.IsMainObjective())
                {
                    foreach (StackLogic stack in stackListToSplit)
                    {
                        if (stack.GetCoordinates() == objective.m_coordinate)
                        {
                            concernedObjectives.Add(objective.m_coordinate);
                            break;
                        }
                    }
                }
            }
            // on ne splite que si plusieurs objectifs zones <=> attaque | défense
            if (concernedObjectives.Count > 1)
            {
                // Construction du dictionnaire d'objectifs associant les stacks qui vont en même coordonnées
                Dictionary<MapCoordinate, List<StackLogic> > newDivisions = new Dictionary<MapCoordinate, List<StackLogic>>();
                // The loop runs backwards, so removing index i does not shift the stacks still to
                // be visited.
                if (stackListToSplit.Count > 0)
                {
                    for (int i = stackListToSplit.Count - 1; i >= 0; --i)
                    {
                        // recherche de l'objectif le plus proche
                        float minDistance = float.MaxValue;
                        MapCoordinate minCoordinateObjective = null;

                        foreach (MapCoordinate objCoordinate in concernedObjectives)
                        {
                            // The strict < keeps the first objective in list order when two are
                            // equally close.
                            float currentDistance = objCoordinate.DistanceTo(stackListToSplit[i].GetCoordinates());
                            if (currentDistance < minDistance)
                            {
                                minDistance = currentDistance;
                                minCoordinateObjective = objCoordinate;
                            }
                        }

                        // Stacks closest to currentObjective stay in the division. For example,
                        // with current objective A and objective B, a stack 2 from A and 5 from B
                        // stays, while a stack 6 from A and 1 from B moves to B's group.
                        if (minCoordinateObjective != null && minCoordinateObjective != currentObjective)
                        {                    
                            if (!newDivisions.ContainsKey(minCoordinateObjective))
                                newDivisions.Add(minCoordinateObjective, new List<StackLogic>());

                            newDivisions[minCoordinateObjective].Add(stackListToSplit[i]);
                            stackListToSplit.Remove(stackListToSplit[i]);                            
                        }
                    }
                }
                // Each group becomes a new subgroup under a generated key; the coordinate key is
                // not used in the name. The original key keeps the remaining stacks.
                foreach (KeyValuePair<MapCoordinate, List<StackLogic>> kvp in newDivisions)
                {
                    stackBySubgroup.Add("AUTO_DIV_MULT_OBJ_" + IAUtility.GetAutomaticDivisonId(), kvp.Value);
                    LogIa(DebugLogType.IaDetail, "Creating new division by splitting current division (multiple objectives) new division count : ", kvp.Value.Count);
                }
            }
        }


        /// <summary>
        ///     Splits a low risk division: only the commander stack stays, the other stacks form a new division
        /// </summary>
        /// <param name="stackBySubgroup"></param>
        /// <param name="currentObjective"></param>
        /// <param name="currentSubGroup"></param>
        /// <param name="isLowRisk"></param>
        public void LowRiskSplitDivision(Dictionary<string, List<StackLogic>> stackBySubgroup, MapCoordinate currentObjective, string currentSubGroup, bool isLowRisk)
        {
            Dictionary<MapCoordinate, bool> risk = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);

            LogIa(DebugLogType.IaDetail, "isLowRisk : ", isLowRisk? "true":"false");
            // gestion des divisions à risques nulles (enable a false si on arrive pas a quadriller)
            if (isLowRisk)
            {
                // The division is taken from the dictionary by currentSubGroup. Nothing changes
                // when isLowRisk is false.
                List<StackLogic> stackListToSplit = stackBySubgroup[currentSubGroup];
                List<StackLogic> partedStackList = new List<StackLogic>();

                // recherche stack dans la division servant à la défense
                StackLogic commanderStack = null;
                foreach (StackLogic stack in stackListToSplit)
                {
                    // The commander is the first stack found standing on the current objective.
                    if (stack.GetCoordinates() == currentObjective)
                    {
                        commanderStack = stack;
                        break;
                    }
                }

                // si il n'y a pas de stack de la division sur l'objectif prendre le plus fort en def
                if (commanderStack == null)
                {
                    // Because maxDef starts at 0 and the test is strict, a stack with zero defense
                    // is never picked. If every stack has zero defense, no commander is found and
                    // nothing is split.
                    float maxDef = 0;
                    foreach (StackLogic stack in stackListToSplit)
                    {
                        float defPoint = stack.GetDefensePoints();
                        if (defPoint > maxDef)
                        {
                            maxDef = defPoint;
                            commanderStack = stack;
                        }
                    }
                }

                // retrait du commander de la liste des stacks à diviser
                if (commanderStack != null)
                {
                    if (stackListToSplit.Count > 0)
                    { 
                        // Walks backwards, moving every stack except the commander into
                        // partedStackList, which ends up in reverse order.
                        for (int i = stackListToSplit.Count - 1; i >= 0; --i)
                        {
                            if (stackListToSplit[i] != commanderStack)
                            {
                                partedStackList.Add(stackListToSplit[i]);
                                stackListToSplit.Remove(stackListToSplit[i]);
                            }
                        }
                    }                    
                }

                // Création d'une nouvelle division avec la liste de stack retiré.
                if (partedStackList.Count > 0)
                {
                    // The new division gets a generated key, and the original subgroup is left
                    // holding only the commander.
                    string newSubGroupKey = "AUTO_DIV_LOW_RISK_" + IAUtility.GetAutomaticDivisonId();
                    stackBySubgroup.Add(newSubGroupKey, partedStackList);
                    LogIa(DebugLogType.IaDetail, "Creating new division (" + newSubGroupKey + ") by splitting current division (low risk objective) new division count : ", partedStackList.Count);
                    LogIa(DebugLogType.IaDetail, "New div : ", partedStackList);
                }
            }
         }

        /// <summary>
        /// Whatever ExtractCommanders returns replaces the CommanderStacks parameter.
        /// </summary>
        protected void SplitCommanders(List<StackLogic> stackList)
        {
            List<StackLogic> partedStackList = IAUtility.ExtractCommanders(stackList);

            MasterMind.SetParameter<List<StackLogic>>(ParamType.CommanderStacks, partedStackList);
        }

        /// <summary>
        /// Adds to the list stored under CommanderStacks, such as the one set by SplitCommanders,
        /// in place and without a copy.
        /// </summary>
        protected void ConcatCommanders(List<StackLogic> stackList)
        {
            List<StackLogic> commanders = MasterMind.GetParameter<List<StackLogic>>(ParamType.CommanderStacks);
            List<StackLogic> partedStackList = IAUtility.ExtractCommanders(stackList);
            if (partedStackList.Count > 0)
                commanders.AddRange(partedStackList);
        }

        /// <summary>
        /// Only scenario attack and defense objectives get an entry. A duplicate coordinate or an
        /// unknown hex is logged and skipped. An empty hex scores 1.2, a hex held by another
        /// faction scores 0, and a hex held by the active faction scores 1.2 × 0.5 = 0.6.
        /// </summary>
        protected void InitializeTakeObjectiveInterestTable(List<IAObjective> objectives)
        {
            float InterestBase = 1.2f;
            float interestModifier =0.5f;

            Dictionary<MapCoordinate, float> objectiveInterests = new Dictionary<MapCoordinate, float>();
            
            foreach (IAObjective objective in objectives)
            {
                if (objective.m_objectiveType == ObjectiveType.AttackObjectiveScenario || objective.m_objectiveType == ObjectiveType.DefenseObjectiveScenario)
                {
                    HexagonLogic hex = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(objective.m_coordinate);
                    // The duplicate check runs before the hex lookup, so a repeated coordinate is
                    // rejected even when its hex is valid.
                    if(objectiveInterests.ContainsKey(objective.m_coordinate))
                    {
                        WBDebug.LogError("Error InitializeTakeObjectiveInterestTable> Duplicate objective key "+ objective.m_coordinate.PrintString(),true);
                        continue;
                    }

                    if (hex == null)
                    {
                        WBDebug.LogError("Invalid objectiveCoord : "+objective.m_coordinate.PrintString(),true);
                        continue;
                    }

                    if(hex.StackLogic== null)
                        objectiveInterests.Add(objective.m_coordinate, InterestBase);
                    else
                    { 
                        if (hex.StackLogic.GetStackFaction() != ScenarioLogicAi.ScenarioDatas.ActiveFaction)
                            objectiveInterests.Add(objective.m_coordinate, 0);
                        else {
                        //reset not before this
                        foreach(UnitData unitData in hex.StackLogic.Units){
                            // Leaves every unit of the active faction's stack on the objective
                            // with zero movement points.
                            unitData.m_unitImpulsionData.MovementPoints =0;
                                }
                        objectiveInterests.Add(objective.m_coordinate, InterestBase * interestModifier);
                        }
                    }
                }
            }
            // The modifier is stored alongside the table.
            MasterMind.SetParameter<float>(ParamType.AttackDefendTakeObjectiveInterestModifier, interestModifier);
            MasterMind.SetParameter<Dictionary<MapCoordinate, float>>(ParamType.AttackDefendTakeObjectiveInterestRatio, objectiveInterests);
        }
        /// <summary>
        /// Each unit type has a budget of points, taken from the Blue list for a Blue AI faction
        /// and from the Red list otherwise. The index is the unit type value minus one, so type
        /// values start at 1. Each unit that has an action keyed by its ExcelId gets the smaller of
        /// the remaining budget and its missing life points. For example, with a budget of 5, a
        /// unit missing 3 gets 3, and the next unit missing 4 gets the remaining 2.
        /// </summary>
        protected List<ReplenishmentAction> CreateStackReplenishmentActions(StackLogic stack)
        {
            Dictionary<string, ReplenishmentAction> unitReplenishments = MasterMind.GetParameter<Dictionary<string, ReplenishmentAction>>(ParamType.ReplenishmentActionsDictionary);
            List<ReplenishmentAction> results = new List<ReplenishmentAction>();
            List<int> replenishmentPoints;
            if (MasterMind.IaFaction == ScenarioConstants.Faction.Blue)
                replenishmentPoints = new List<int>(ScenarioLogicAi.ScenarioDatas.BlueG1ReplenishmentPoints);
            else
                replenishmentPoints = new List<int>(ScenarioLogicAi.ScenarioDatas.RedG3ReplenishmentPoints);

            // Budgets are used up on this copy, so the scenario data lists are not changed.
            List<int> replenishmentPointsSummarized = new List<int>(replenishmentPoints);
            ReplenishmentAction ra = null;
            foreach (UnitData unit in stack.Units)
            {
                if (unitReplenishments.ContainsKey(unit.ExcelId))
                {
                    ra = unitReplenishments[unit.ExcelId];
                    if (replenishmentPointsSummarized[((int)stack.GetUnitType(unit)) - 1] > 0)
                    {
                        int modifier = Math.Min(replenishmentPointsSummarized[((int)stack.GetUnitType(unit)) - 1], (stack.GetBaseLifePoints(unit) - unit.CurrentLifePoint));
                        replenishmentPointsSummarized[((int)stack.GetUnitType(unit)) - 1] -= modifier;
                        // The ReplenishmentAction objects belong to the shared dictionary and are
                        // changed in place. Option1 is reset on first use in this call and added
                        // to on repeats. A unit with no missing life still adds its action, with
                        // Option1 at 0.
                        if (results.Contains(ra))
                            ra.Option1 += modifier;
                        else
                        {
                            ra.Option1 = modifier;
                            results.Add(ra);
                        }
                    }
                }
            }
                return results;
        }

    }

	/// <summary>
	/// An action whose only effect is writing a line to the console.
	/// </summary>
	class ArtificialIntelligenceActionEmpty : ArtificialIntelligenceAction
	{
		public override NodeType GetNodeType()
		{
			return NodeType.ActionEmpty;
		}
		public override void ExecuteActionInternal()
		{
			Console.WriteLine("Execute Action Empty");
		}
	}
}
