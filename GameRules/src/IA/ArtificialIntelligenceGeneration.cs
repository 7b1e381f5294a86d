/*
 * Base for generation nodes in a decision tree where each condition owns one action and each
 * action owns one generation. During its difficulty-specific step a generation fills
 * m_childConditions through AddChild. GetConditionsToExecute then scores and sorts those
 * conditions, keeps the best ones up to the ParallelNodeExecutionLimit parameter, unlinks the
 * rest, and the kept actions are run one after another. InitializeInternal must run before
 * AddChild or GetConditionsToExecute, because it creates the child list and sets the limit. The
 * protected helpers further down split stack groups, manage commander stacks and publish interest
 * and replenishment data on MasterMind.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    abstract public class ArtificialIntelligenceGeneration : ArtificialIntelligenceNode
    {
        //==================================================
        // Class attribute(s)
        //==================================================

        //------------------------------
        // Private(s)
        //------------------------------
        private List<ArtificialIntelligenceCondition> m_childConditions = null;

        //==================================================
        // Property(ies)
        //==================================================
        public List<ArtificialIntelligenceCondition> ChildConditions
        {            
            // Null until InitializeInternal runs, and emptied at the end of every
            // GetConditionsToExecute call.
            get { return m_childConditions; }
        }
        public ArtificialIntelligenceAction ParentAction
        {
            // Set on this generation by the AddChild call that created it.
            get { return GetParameter<ArtificialIntelligenceAction>(ParamType.ParentActionType); }
        }
        public ArtificialIntelligenceCondition ParentCondition
        {
            // Goes through the parent action, so it needs ParentAction to be set.
            get { return ParentAction.ParentCondition; }
        }

        /// <summary>
        /// The important function of generation, returns the list of conditions to be executed
        /// Sort ChildConditions list and create a new list up to the parallel node execution limit
        /// All unwanted condition have it's contect info (parent action, parent generation, child action) set to null
        /// Output : The list of condition to be executed in the next steps
        /// </summary>
        public List<ArtificialIntelligenceCondition> GetConditionsToExecute()
        {
            List<ArtificialIntelligenceCondition> toReturn = new List<ArtificialIntelligenceCondition>();

            foreach (ArtificialIntelligenceCondition condition in m_childConditions)
            {
                condition.ComputeConditionValue();
            }

            ArtificialIntelligenceConditionComparer comparer = new ArtificialIntelligenceConditionComparer();
            // Sorts the list in place, so the order produced by
            // ArtificialIntelligenceConditionComparer decides which children fall within the
            // limit.
            m_childConditions.Sort(comparer);

            // Example: with a limit of 2 and five children, the first two after sorting are kept
            // and the other three are unlinked. A limit equal to or above the count keeps every
            // child.
            int limit = NodeParameters.GetParameter<int>(ParamType.ParallelNodeExecutionLimit);
            if(limit < m_childConditions.Count)
            {
                toReturn.AddRange(m_childConditions.GetRange(0, limit));
            }
            else
            {
                toReturn.AddRange(m_childConditions);
            }

            // For each dropped condition, this clears the action's link back to the condition and
            // the condition's links to its actions.
            foreach (ArtificialIntelligenceCondition condition in m_childConditions)
            {
                if (!toReturn.Contains(condition))
                {
                    ArtificialIntelligenceAction childAction = condition.GetParameter<ArtificialIntelligenceAction>(ParamType.ChildActionType);
                    childAction.SetParameter<ArtificialIntelligenceCondition>(ParamType.ParentConditionType, null);
                    condition.SetParameter<ArtificialIntelligenceAction>(ParamType.ParentActionType, null);
                    condition.SetParameter<ArtificialIntelligenceAction>(ParamType.ChildActionType, null);
                }
            }
            // Because the list is cleared, a second call returns an empty list until AddChild adds
            // new children.
            m_childConditions.Clear();
            return toReturn;
        }

        //==================================================
        // Function(s)
        //==================================================

        /// <summary>
        /// Purpose : Initialize generation parameters
        /// </summary>
        public override void InitializeInternal()
        {
            // Every generation starts with a limit of 1, so only the best-ranked child runs unless
            // a subclass raises the limit.
            SetParallelNodeExecutionLimit(1);
            m_childConditions = new List<ArtificialIntelligenceCondition>();
        }

        /// <summary>
        /// Purpose : Execution template of generation nodes
        /// </summary>
        public void ExecuteGeneration()
        {
            // Only the generation step is profiled; the child actions run after StopProfiling.
            StartProfiling();
            // Intermediate goes through ExecuteIntermediateGenerationInternal, which by default
            // repeats the beginner logic. Every other difficulty uses the beginner logic directly.
            switch (MasterMind.IaDifficultyType)
            {
                case IADifficultyType.Beginner:
                    ExecuteBeginnerGenerationInternal();
                    break;
                case IADifficultyType.Intermediate:
                    ExecuteIntermediateGenerationInternal();
                    break;
                default:
                    ExecuteBeginnerGenerationInternal();
                    break;
            }
            StopProfiling();
            PrintString();

            // Children run only after the generation step has finished, and their actions are
            // called in the sorted order.
            ExecuteChildActions();
            PrintString();
        }
        /// <summary>
        /// Subclasses override this. The base version only logs an error with a stack trace and
        /// adds no children, so nothing runs below the node.
        /// </summary>
        public virtual void ExecuteBeginnerGenerationInternal()
        {
            WBDebug.LogError("MasterMind error : beginner generation not implemented. Node Type : " + GetNodeType(),true);
        }
        /// <summary>
        /// Override only where intermediate difficulty should behave differently; by default it
        /// repeats the beginner logic.
        /// </summary>
        public virtual void ExecuteIntermediateGenerationInternal()
        {
            ExecuteBeginnerGenerationInternal();
        }

        private void ExecuteChildActions()
        {
            foreach (ArtificialIntelligenceCondition childCondition in GetConditionsToExecute())
            {
                ArtificialIntelligenceAction childAction = childCondition.GetParameter<ArtificialIntelligenceAction>(ParamType.ChildActionType);
                childAction.ExecuteAction();
            }
        }

        /// <summary>
        /// Creates a child node and sets it's parent id to the current node self id
        /// </summary>
        public AICondition AddChild<AICondition, AIAction, AIGeneration>()
            where AICondition : ArtificialIntelligenceCondition, new()
            where AIAction : ArtificialIntelligenceAction, new()
            where AIGeneration : ArtificialIntelligenceGeneration, new()
        {
            // Each call creates a fresh condition, action and generation through the node factory
            // and links them in the chain this generation → condition → action → generation. Only
            // the condition is added to m_childConditions, so it is the handle callers configure.
            AICondition condition = GetFactory().Create<AICondition>();
            AIAction action = GetFactory().Create<AIAction>();
            AIGeneration generation = GetFactory().Create<AIGeneration>();

            // Throws NullReferenceException if InitializeInternal has not yet created the list.
            m_childConditions.Add(condition);

            condition.SetParameter<ArtificialIntelligenceGeneration>(ParamType.ParentGenerationType, this);
            condition.SetParameter<AIAction>(ParamType.ChildActionType, action);
            
            action.SetParameter<AICondition>(ParamType.ParentConditionType, condition);
            action.SetParameter<AIGeneration>(ParamType.ChildGenerationType, generation);
            
            generation.SetParameter<AIAction>(ParamType.ParentActionType, action);

            return condition;
        }

        public void SetParallelNodeExecutionLimit(int value)
        {
            SetParameter<int>(ParamType.ParallelNodeExecutionLimit, value);
        }


        /// <summary>
        /// Builds a semicolon-separated description. For type T, id 7 and parent action id 3 the
        /// result is IAInfo;TypeAction;TypeNameT;Id7;ParentId3, and ParentId is left empty when
        /// there is no parent action.
        /// </summary>
        public override string GetNodeInfo()
        {
            string infoString = "IAInfo;";
            string parentId = "";

            if (ParentAction != null)
                parentId += ParentAction.NodeId;

            infoString += ("TypeAction;" + "TypeName" + GetNodeType() + ";" + "Id" + m_nodeId + ";" + "ParentId" + parentId);

            return infoString;
        }




        //-----------------------------------------
        // Advanced IA behavior
        //-----------------------------------------


        /// <summary>
        /// Purpose : Test if groups of stack are disjoined and if an objective has to be at both group
        /// </summary>
        public void MultipleObjectivesSplitDivision(Dictionary<string, List<StackLogic>> stackBySubgroup, MapCoordinate currentObjective, string currentSubGroup, List<IAObjective> objectives)
        {
            Dictionary<MapCoordinate, bool> objectiveRiskDictionary = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);

            // Indexing throws KeyNotFoundException if currentSubGroup is not a key. The list is
            // changed in place, so the caller's dictionary sees stacks leave this subgroup.
            List<StackLogic> currentStackList = stackBySubgroup[currentSubGroup];
            List<MapCoordinate> sortedObjectives = new List<MapCoordinate>();

            // Extract all main objective
            foreach (IAObjective testObjective in objectives)
            {
                if (testObjective.IsMainObjective())
                {
                    foreach (StackLogic testStack in currentStackList)
                    {
                        if(testStack.GetCoordinates() == testObjective.m_coordinate)
                        {
                            sortedObjectives.Add(testObjective.m_coordinate);
                            break;
                        }
                    }
                }
            }

            // Split stack to closer objective
            if(sortedObjectives.Count > 1)
            {
                Dictionary<MapCoordinate,List<StackLogic>> stacksAffectedToAnObjectiveDico = new Dictionary<MapCoordinate, List<StackLogic>>();

                if (currentStackList.Count > 0)
                {
                    // Walks backwards so that removing the current stack does not shift the stacks
                    // still to be visited.
                    for (int stackIndex = currentStackList.Count - 1; stackIndex >= 0; stackIndex--)
                    {
                        float currentDistance = float.MaxValue;
                        MapCoordinate closestObjective = null;

                        // Determine the closest objective
                        foreach (MapCoordinate testObjective in sortedObjectives)
                        {
                            float busyDistance = testObjective.DistanceTo(currentStackList[stackIndex].GetCoordinates());
                            // Strict less-than keeps the earlier objective on a tie. For example,
                            // a stack at distance 2 from objective A and 5 from B is assigned to
                            // A.
                            if (busyDistance < currentDistance)
                            {
                                currentDistance = busyDistance;
                                closestObjective = testObjective;
                            }
                        }

                        // Create a new stackList if needed
                        if (closestObjective != null && closestObjective != currentObjective)
                        {
                            if (!stacksAffectedToAnObjectiveDico.ContainsKey(closestObjective))
                            {
                                stacksAffectedToAnObjectiveDico.Add(closestObjective, new List<StackLogic>());
                            }
                            stacksAffectedToAnObjectiveDico[closestObjective].Add(currentStackList[stackIndex]);
                            currentStackList.Remove(currentStackList[stackIndex]);
                        }
                    }
                }

                // Create the new stack group
                foreach (KeyValuePair<MapCoordinate, List<StackLogic>> pair in stacksAffectedToAnObjectiveDico)
                {
                    // Each list becomes a new subgroup under a generated key; Dictionary.Add
                    // throws if that key already exists.
                    stackBySubgroup.Add("AUTO_DIV_MULT_OBJ_" + IAUtility.GetAutomaticDivisonId(), pair.Value);
                    LogIa(DebugLogType.IaDetail, "Creating new division by splitting current division (multiple objectives) new division count : ", pair.Value.Count);
                }
            }
        }



        /// <summary>
        /// Test if the current batch at target quarter is low risk
        /// If the objective is low risk, then we split the batch to isolate the stack near the objective
        /// </summary>
        public void LowRiskSplitDivision(Dictionary<string, List<StackLogic>> stackBySubgroup, MapCoordinate currentObjective, string currentSubGroup, bool isLowRisk)
        {
            Dictionary<MapCoordinate, bool> objectiveRiskDictionary = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);

            LogIa(DebugLogType.IaDetail, "isLowRisk : ", isLowRisk ? "true" : "false");
            // Nothing changes when the objective is not low risk.
            if (isLowRisk)
            {
                List<StackLogic> currentStackList = stackBySubgroup[currentSubGroup];
                List<StackLogic> secondList = new List<StackLogic>();

                // If the no stack is targeting the objective,
                // We find the stack with the highest defense points
                StackLogic stackTargetingObjective = null;
                foreach (StackLogic testStack in currentStackList)
                {
                    if (testStack.GetCoordinates() == currentObjective)
                    {
                        stackTargetingObjective = testStack;
                        break;
                    }
                }
                // The fallback picks the first stack whose defense points are strictly the highest
                // and above zero. With defenses 3, 5 and 5 the first 5 is selected; if no stack
                // exceeds zero, none is picked and nothing is split.
                if (stackTargetingObjective == null)
                {
                    float highestDefensePoints = 0.0f;
                    foreach (StackLogic testStack in currentStackList)
                    {
                        float testDefensePoints = testStack.GetDefensePoints();
                        if (testDefensePoints > highestDefensePoints)
                        {
                            highestDefensePoints = testDefensePoints;
                            stackTargetingObjective = testStack;
                        }
                    }
                }

                // We keep only the selected stack in the objective's group
                // and move all other stacks to a new group
                if (stackTargetingObjective != null && currentStackList.Count > 0)
                {
                    // Backward iteration keeps indexes valid while stacks are removed. Afterwards
                    // the current subgroup holds only the selected stack.
                    for (int stackIndex = currentStackList.Count - 1; stackIndex >= 0; stackIndex--)
                    {
                        if (currentStackList[stackIndex] != stackTargetingObjective)
                        {
                            secondList.Add(currentStackList[stackIndex]);
                            currentStackList.Remove(currentStackList[stackIndex]);
                        }
                    }
                }

                // Then we add the new stack group
                if (secondList.Count > 0)
                {
                    string newGroupSuffix = "AUTO_DIV_LOW_RISK_" + IAUtility.GetAutomaticDivisonId();
                    stackBySubgroup.Add(newGroupSuffix, secondList);
                    LogIa(DebugLogType.IaDetail, "Creating new division (" + newGroupSuffix + ") by splitting current division (low risk objective) new division count : ", secondList.Count);
                    LogIa(DebugLogType.IaDetail, "New div : ", secondList);
                }
            }
        }

        /// <summary>
        /// Purposes : Takes stacks with a commander out of the stacklist
        /// They will be used to replenish stacks with 0 guard or to attack.
        /// </summary>
        protected void SplitCommanders(List<StackLogic> stackList)
        {
            // Replaces whatever commander list MasterMind held before with the one extracted from
            // stackList.
            List<StackLogic> commanderStacks = IAUtility.ExtractCommanders(stackList);
            MasterMind.SetParameter<List<StackLogic>>(ParamType.CommanderStacks, commanderStacks);
        }

        /// <summary>
        /// Purposes : When a new stack group is formed, we splitCommander and add commanders as a new group
        /// The first group (analyse replenishment) will then have access to all commanders while the other group will not
        /// After the first group is done, we add back the original replenish alowed commander
        /// The new group of stack are refused access to the commander replenish group
        /// </summary>
        protected void ConcatCommanders(List<StackLogic> stackList)
        {
            // Relies on CommanderStacks having been stored first, for instance by SplitCommanders.
            // The stored list is extended in place, so every holder of that list sees the added
            // commanders.
            List<StackLogic> originalCommanderStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.CommanderStacks);
            List<StackLogic> replenishCommanders = IAUtility.ExtractCommanders(stackList);

            if(replenishCommanders.Count > 0)
            {
                originalCommanderStacks.AddRange(replenishCommanders);
            }
        }

        protected void InitializeTakeObjectiveInterestTable(List<IAObjective> objectives)
        {
            // Resulting values: an empty objective hex gets 1.2, one held by the active faction
            // gets 1.2 × 0.5 = 0.6, and one held by any other faction gets 0.
            float initialInterestLevel = 1.2f;
            float internalInterestModifier = 0.5f;

            Dictionary<MapCoordinate, float> interestDictionary = new Dictionary<MapCoordinate, float>();
            HexagonLogic tryHexa;
            foreach (IAObjective objective in objectives)
            {
                // Only scenario attack and defense objectives get an entry; objectives of other
                // types are absent from the table.
                if (objective.m_objectiveType == ObjectiveType.AttackObjectiveScenario ||
                    objective.m_objectiveType == ObjectiveType.DefenseObjectiveScenario)
                {
                    tryHexa = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(objective.m_coordinate);
                    // The duplicate check comes before the hex check, so a repeated coordinate
                    // keeps the value from its first occurrence.
                    if (interestDictionary.ContainsKey(objective.m_coordinate))
                    {
                        WBDebug.LogError("Error InitializeTakeObjectiveInterestTable> Duplicate objective key " + objective.m_coordinate.PrintString(),true);
                        continue;
                    }
                    if (tryHexa == null)
                    {
                        WBDebug.LogError("Invalid objectiveCoord : " + objective.m_coordinate.PrintString(),true);
                        continue;
                    }
                    if (tryHexa.StackLogic == null)
                    {
                        interestDictionary.Add(objective.m_coordinate, initialInterestLevel);
                        continue;
                    }

                    // The initial interst now depend on the holder
                    if (tryHexa.StackLogic.GetStackFaction() != ScenarioLogicAi.ScenarioDatas.ActiveFaction)
                    {
                        interestDictionary.Add(objective.m_coordinate, 0.0f);
                    }
                    else
                    {
                        // Side effect on the map: every unit on an objective held by the active
                        // faction loses all its movement points.
                        foreach (UnitData unit in tryHexa.StackLogic.Units)
                        {
                            // Lock to 0 movementPoint to force it into an internal interest state
                            unit.m_unitImpulsionData.MovementPoints = 0.0f;
                        }
                        interestDictionary.Add(objective.m_coordinate, initialInterestLevel * internalInterestModifier);
                    }
                }
            }

            // Both the modifier and a table rebuilt from scratch on each call are stored on
            // MasterMind for later nodes.
            MasterMind.SetParameter<float>(ParamType.AttackDefendTakeObjectiveInterestModifier, internalInterestModifier);
            MasterMind.SetParameter<Dictionary<MapCoordinate, float>>(ParamType.AttackDefendTakeObjectiveInterestRatio, interestDictionary);
        }

        protected List<ReplenishmentAction> CreateStackReplenishmentActions(StackLogic stack)
        {
            Dictionary<string, ReplenishmentAction> replenishmentActionDictionary = MasterMind.GetParameter<Dictionary<string, ReplenishmentAction>>(ParamType.ReplenishmentActionsDictionary);

            List<ReplenishmentAction> replenishmentActionList = new List<ReplenishmentAction>();

            List<int> replenishmentPool;
            // Blue uses the blue pool and every other faction uses the red pool. The list is
            // copied, so the scenario data itself is not reduced.
            if (MasterMind.IaFaction == ScenarioConstants.Faction.Blue)
            {
                replenishmentPool = new List<int>(MasterMind.ScenarioLogicAICopy.ScenarioDatas.BlueG1ReplenishmentPoints);
            }
            else
            {
                replenishmentPool = new List<int>(MasterMind.ScenarioLogicAICopy.ScenarioDatas.RedG3ReplenishmentPoints);
            }

            List<int> replenishmentPoolCopy = new List<int>(replenishmentPool);

            ReplenishmentAction replenishmentAction = null;
            int possibleReplenishment;
            foreach(UnitData unit in stack.Units)
            {
                if (replenishmentActionDictionary.ContainsKey(unit.ExcelId))
                {
                    replenishmentAction = replenishmentActionDictionary[unit.ExcelId];
                    // Pools are indexed by unit type minus one, so unit type value 1 reads slot 0.
                    if (replenishmentPoolCopy[(int)stack.GetUnitType(unit) - 1] > 0)
                    {
                        // Example: a pool of 5 and two units of that type missing 3 and 4 life
                        // points get Option1 values 3 and 2, leaving the pool at 0 so a third unit
                        // is skipped. A full-health unit still gets an action with Option1 set to
                        // 0.
                        possibleReplenishment = Math.Min(replenishmentPoolCopy[(int)stack.GetUnitType(unit) - 1], stack.GetBaseLifePoints(unit) - unit.CurrentLifePoint);
                        replenishmentPoolCopy[(int)stack.GetUnitType(unit) - 1] -= possibleReplenishment;
                        // The action object comes from MasterMind's dictionary and is modified
                        // there, so units sharing an ExcelId share one object and the last
                        // assignment to Option1 is what it holds.
                        replenishmentAction.Option1 = possibleReplenishment;
                        replenishmentActionList.Add(replenishmentAction);
                    }
                }
            }

            return replenishmentActionList;
        }
    }
}
