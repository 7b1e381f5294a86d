/*
 * Runs the AI for one faction on a private copy of the scenario and collects the actions it
 * decides on. Initialize stores the real scenario, builds the copy, loads the Excel tuning values
 * and creates the node factory and the root node, in that order. ExecuteRootNode runs three
 * generation trees each time it is called: reinforcement, then the root tree, then bombing. The
 * nodes in those trees report their choices through AddWBAction, which plays each action on the
 * copy and records it with its interest in ResultActions. Tuning values are layered: built-in
 * defaults are overridden by battle-wide rows, and those by rows from the scenario's difficulty
 * sheet.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Globalization;

using static GameRules.WBString;

namespace GameRules.IA
{
	public class ArtificialIntelligenceMasterMind
	{
        /// <summary>
        /// The factory gets MasterMind set to this instance in Initialize, so every node it creates
        /// can reach the shared parameters and AddWBAction.
        /// </summary>
        ArtificialIntelligenceNodeFactory m_nodeFactory = null;  /*! AI node factory. */
        ArtificialIntelligenceGeneration m_rootNode = null;      /*! Root node of the AI. */
        ScenarioLogic m_originalScenarioLogic;                   /*! Logic scenario of the game in play. */
        /// <summary>
        /// All simulation happens here, and actions played by earlier nodes change what later nodes
        /// see; the real scenario is only read when the copy is built.
        /// </summary>
        ScenarioLogic m_scenarioLogicAICopy = null;              /*! Logic scenario for the artificial intelligence (copy made from m_originalScenarioLogic). */
        ScenarioConstants.Faction m_iaFaction;                   /*! IA camps. */
        StringContainer m_mapData;
        /// <summary>
        /// Pairs each executed action with its interest, in the order it was played on the copy;
        /// the list is cleared at the start of each ExecuteRootNode.
        /// </summary>
        List<KeyValuePair<WBAction, float>> m_resultActions;   /*! Actions resulted by the AI. */

        /// <summary>
        /// Counter handed out by GetNodeId; ExecuteRootNode resets it to 1.
        /// </summary>
        int m_nodeId;

        /// <summary>
        /// Parameters shared across the whole node tree (for example DefendingStacks); a value set
        /// by one node is read by later nodes in the same run.
        /// </summary>
        Dictionary<ParamType, object> m_mastermindNodeParameters;
        /// <summary>
        /// Tuning values keyed by node type; the SystemDefaultExcelParameters entry holds the
        /// defaults used when a node type has no value of its own.
        /// </summary>
        Dictionary<NodeType, Dictionary<ParamExcelType, object>> m_mastermindNodesExcelParameters;

        private IADifficultyType m_iaDifficultyType = IADifficultyType.Beginner;

        public ArtificialIntelligenceGeneration RootNode
        {
            get { return m_rootNode; }
        }

        public IADifficultyType IaDifficultyType
        {
            get { return m_iaDifficultyType; }

            set { m_iaDifficultyType = value; }
        }

        public ScenarioConstants.Faction IaFaction
        {
            get { return m_iaFaction; }
        }

        public ScenarioLogic ScenarioLogicAICopy
        {
            get { return m_scenarioLogicAICopy; }
        }

        public List<KeyValuePair<WBAction, float>> ResultActions
        {
            get { return m_resultActions; }
        }

        /// <summary>
        /// Post-increment: after a reset to 1, the first call returns 1 and the next returns 2.
        /// </summary>
        public int GetNodeId()
        {
            return m_nodeId++;
        }

        /// <summary>
        /// Must run before ExecuteRootNode, since it creates the result list, the factory and the
        /// root node that ExecuteRootNode uses.
        /// </summary>
        public void Initialize(ScenarioLogic scenarioLogic, StringContainer mapData, ScenarioConstants.Faction iaFaction)
        {
            m_originalScenarioLogic = scenarioLogic;
            m_iaFaction = iaFaction;

            m_mapData = mapData;

            // A new dictionary each time, so calling Initialize again drops all shared node
            // parameters.
            m_mastermindNodeParameters = new Dictionary<ParamType, object>();


            if (ApplicationStaticParameters.DEBUG_IA_ACTIVE)
                WBDebug.Log("MASTERMIND START AS " + iaFaction + " FOR " + scenarioLogic.ScenarioDatas.ExcelId);

            // The copy must exist before InitializeExcelParameters, because loading battle rows
            // reads BattleName and ExcelId from the copy.
            CreateScenarioCopy(null);

            InitializeExcelParameters();

            // Stockage   
            m_resultActions = new List<KeyValuePair<WBAction, float>>();

            m_nodeFactory = new ArtificialIntelligenceNodeFactory();
            m_nodeFactory.MasterMind = this;
            // Requires m_nodeFactory to be set up, so it must come after the factory lines.
            CreateRootAction();
        }

        /// <summary>
        /// With a null map, the copy is built from the raw map data; otherwise the given map is
        /// reused, and the map data argument is null and the reuse flag true.
        /// </summary>
        private void CreateScenarioCopy(MapLogic logicMap)
        {
            m_scenarioLogicAICopy = new ScenarioLogic();
            ScenarioData scd = new ScenarioData(m_originalScenarioLogic.ScenarioDatas);
            // The copy is played from the AI's side; this PlayerFaction also decides which
            // difficulty sheet is loaded later.
            scd.PlayerFaction = m_iaFaction;

            m_scenarioLogicAICopy.StartGame(scd, m_originalScenarioLogic.ParametersData, logicMap == null ? m_mapData : null, logicMap != null, logicMap);

            // Automatic replenishment for the active faction is applied to the copy right away, so
            // the AI starts planning from a refitted state.
            List<ReplenishmentAction> repActionList = m_scenarioLogicAICopy.LaunchAutomaticReplenishment(m_scenarioLogicAICopy.ScenarioDatas.ActiveFaction);

            foreach (ReplenishmentAction repAction in repActionList)
            {
                repAction.ExecuteAction(m_scenarioLogicAICopy);
            }
        }

        private void CreateRootAction()
        {
            m_rootNode = m_nodeFactory.Create<AIG_RootNode>(); // AIG_RootNode
            // The root has no parent action, so the parent action type is stored as null.
            m_rootNode.SetParameter<Action>(ParamType.ParentActionType, null);
        }

        /// <summary>
        /// Rebuilds the copy from the current real scenario data but keeps the copy's existing map;
        /// this discards every action earlier played on the copy.
        /// </summary>
        public void PrepareIAScenarioLogicCopy()
        {
            CreateScenarioCopy(m_scenarioLogicAICopy.LogicMap);
        }

        /// <summary>
        /// Each call rebuilds the tree from scratch and refills ResultActions, so callers read
        /// ResultActions only after it returns.
        /// </summary>
        public void ExecuteRootNode()
        {
            m_nodeId = 1;
            m_resultActions.Clear();
            // Children left from the previous run are dropped, so the root generation starts from
            // an empty tree.
            m_rootNode.ChildConditions.Clear();

            // --------------------------

            // REINFORCEMENT GENERATION
            ArtificialIntelligenceGeneration genReinforcementRootNode = m_nodeFactory.Create<AIG_ReinforcementRootNode>();
            genReinforcementRootNode.SetParameter<Action>(ParamType.ParentActionType, null);
            // Reinforcement runs first, so its actions are already on the copy when the root tree
            // plans.
            genReinforcementRootNode.ExecuteGeneration();

            // ----------------------

            if (ApplicationStaticParameters.DEBUG_IA_ACTIVE)
                WBDebug.Log("MASTERMIND START REFLEXION FOR IMPULSION : " + m_scenarioLogicAICopy.ScenarioDatas.CurrentImpulsion);

            // Root generation
            m_rootNode.ExecuteGeneration();

            // ----------------------

			// BOMBING GENERATION
			ArtificialIntelligenceGeneration genBombingRootNode = m_nodeFactory.Create<AIG_BombingRootNode>();

			genBombingRootNode.SetParameter<Action>(ParamType.ParentActionType, null);

			// Bombing runs last and sees every move and attack already played on the copy.
			genBombingRootNode.ExecuteGeneration();
        }

        // Prevent to all caller to use try catch
        public delegate void BeforeExecuteServerAction();

        /// <summary>
        /// The callback, if given, runs right after the action is played on the copy and before the
        /// server action, whether or not execution succeeded.
        /// </summary>
        public void AddWBAction(WBAction action, float interest, int callerNodeId, NodeType callerNodeType, BeforeExecuteServerAction callback = null)
		{
            // Interest of zero or below drops the action with no log; a positive interest with an
            // unrealizable action is logged as an error.
            if (interest > 0)
            {
                if (action.IsRealizable(ScenarioLogicAICopy) == true)
                {
                    if (ApplicationStaticParameters.DEBUG_IA_ACTION_ACTIVE)
                        WBDebug.Log("<IA>  --- AddWBAction - ParentId" + callerNodeId + "\n" + action.PrintString());

                    // Playing the action on the copy right away makes later checks by other nodes
                    // see its result.
                    bool execution = action.ExecuteAction(m_scenarioLogicAICopy);
                    if (execution == false)
                    {
                        WBDebug.Log("<IA>  --- Action not executed - ParentId" + callerNodeId + "\n" + action.PrintString());
                    }

                    if (callback != null)
                        callback();

                    if (execution)
                    {
                        // Recorded only after a successful execution, so ResultActions holds only
                        // actions that worked on the copy.
                        action.ExecuteServerAction(m_scenarioLogicAICopy); // copy of scenario logic is used for the Simulation
                        m_resultActions.Add(new KeyValuePair<WBAction, float>(action, interest));
                    }
                    else
                    {
                        // On failure, the log lists every actor id, the target, and the calling
                        // node's id and type.
                        string debugMessage = "Error> could not execute action (" + action.ActionType + ") with actors : ";
                        foreach (string actorId in action.ActorsList)
                        {
                            debugMessage += " - " + actorId;
                        }
                        debugMessage += "\ntarget : " + action.TargetCoordinates.PrintString();
                        debugMessage += "\nnodeId : " + callerNodeId;
                        debugMessage += "\nnodeType : " + callerNodeType;
                        WBDebug.LogError(debugMessage);
                    }
                }
                else
                {
                    WBDebug.LogError("MasterMind> Error in executing action, not realizable!");
                }
            }
		}


        /// <summary>
        /// Stacks come from the AI copy, so they reflect actions already played in this run.
        /// </summary>
        public List<StackLogic> GetStacks(StackGetterFlags stackGetterOptions = StackGetterFlags.All, Dictionary<string, int> ignoreUnitList = null)
        {
            List<StackLogic> allStacks = ScenarioLogicAICopy.GetStacks(stackGetterOptions);

            /// Remove attacker units that are planning to execute a future attack, because we want 1-turn more of waiting.
            if (ignoreUnitList != null && ignoreUnitList.Count > 0)
            {
                // The loop walks backward so that removing a stack does not shift the indices
                // still to be visited.
                for (int i = allStacks.Count - 1; i >= 0; --i)
                {
                    bool remove = false;
                    foreach (UnitData unit in allStacks[i].Units)
                    {
                        // A stack is held back if any of its units is listed with a turn later
                        // than the current one; with {"U1": 5}, a stack holding U1 is skipped on
                        // turn 3 and returned from turn 5 on.
                        if (ignoreUnitList.ContainsKey(unit.ExcelId) && ScenarioLogicAICopy.ScenarioDatas.CurrentTurn < ignoreUnitList[unit.ExcelId])
                        {
                            remove = true;
                            break;
                        }
                    }
                    if (remove)
                    {
                        allStacks.Remove(allStacks[i]);
                    }
                }
            }
            return allStacks;
        }

        #region Excel Parameter Manager

        /// <summary>
        /// Every value except Initialized is stored as a string, and typed reads convert it through
        /// GetExcelParameter&lt;T&gt;.
        /// </summary>
        private void InitializeExcelParameters()
        {
            m_mastermindNodesExcelParameters = new Dictionary<NodeType, Dictionary<ParamExcelType, object>>();
            // The defaults bucket is created first, and the battle overrides below write into it.
            m_mastermindNodesExcelParameters.Add(NodeType.SystemDefaultExcelParameters, new Dictionary<ParamExcelType, object>());

            // Defaults parameters, new excel parameter MUST be added here  with its corresponding ParamExcelType
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.Initialized, false);

            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.StrategyChoice, "0");

            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.ChangeStrategyPercentThreshold, "1.0");

            // General Planification
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationObjectiveIgnoreUntilTurn, "");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationObjectiveAlwaysIgnoreUntilTurn, "");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationUnitIgnoreUntilTurn, "");

            // Generic parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.NeighborDistanceInterestValue,  "0.3");

            // Attack Battle parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackLowInterestRatio,                "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackLowInterestValue,                 "0.3"); 
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackMediumInterestRatio,              "3");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackMediumInterestValue,               "0.5"); 
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackHighInterestValue,                 "0.7");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackInterestThreeshold,                   "0.5");

            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackAirUnitUseRatioMin,                 "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackAirUnitUseRatioMax,                 "5");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackAirUnitUseNumberMin,                "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackAirUnitUseNumberMax,                "3");

            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackAirUnitRatioEvaluationBonus,        "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackRatioPostAdjustDesired,             "7");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackPursuitAuto,                        "1");

            // Attack Opportunity parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityNeighborDistanceInterestValue, "-0.1");  
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityLowInterestRatio,             "3");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityLowInterestValue,              "0.3");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityMediumInterestRatio,           "5");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityMediumInterestValue,            "0.5");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityHighInterestValue,              "0.7");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityInterestThreeshold,                "0.5");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.AttackOpportunityPursuitAuto,                     "0");

            // Supply Cut Parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.SupplyCutActive,                             "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.SupplyCutIsolationRadius,                    "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.SupplyCutIsolationCloseStackThreesholdNumber, "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.SupplyCutSupplyLevelToCut,                    "1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.SupplyCutHexValue,                            "3");

            // Bombing Parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.BombingOnObjectiveValue,                "0.3");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.BombingTargetFatigueValue,              "0.15");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.BombingAttackModifier,                  "0.01");

            // Plannification Parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationObjectiveValueModifier, "0.01");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationStackDistanceModifier,  "10.0");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationStackValueModifier,     "0.1");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationObjectifUnassigned,             "0.0");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.PlannificationObjectifLossBonusModifier,       "1.0");

            // Defense Parameters
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.DefenseInitialCenterInterest,                      "2.2");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.DefenseInitialSideInterest,                        "1.3");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.DefenseInitialFrontInterest,                       "0.4");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.DefenseInitialRearInterest,                        "0.6");
            // Read by the defense position action as the multiplier for a covered side's
            // SideModifier.
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.DefenseCoveredInterestLostRatio,                    "0.5");
            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(ParamExcelType.DefenseSpacingModifier,                             "0.5");

            // Overrides are applied after all defaults are in place, so a sheet row replaces a
            // default instead of being replaced by it.
            InitializeExcelParametersDefaultBattle();
        }

        /// <summary>
        /// Public, so the overrides can be reapplied on top of the current values without resetting
        /// the defaults.
        /// </summary>
        public void InitializeExcelParametersDefaultBattle()
        {
            // Parameters concerning every difficulty for the battle has priorities on default IA parameters
            string battleName = ScenarioLogicAICopy.BattleName;

            // Taking parameters for all level
            foreach (List<string> listResult in Parameter.Instance.Get(battleName, "GEN", "IAP").Values)
            {
                // In the battle-wide "GEN"/"IAP" rows, column 0 names the parameter and column 1
                // holds its value.
                string excelParameter = listResult[0];
                ParamExcelType paramType;

                if (excelParameter != null)
                {
                    paramType = (ParamExcelType)Enum.Parse(typeof(ParamExcelType), excelParameter);
                    // Initialized is never taken from a sheet, so its built-in false stays unless
                    // set in code.
                    if (paramType != ParamExcelType.Initialized)
                    {
                        object parameter = listResult[1];

                        if (m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].ContainsKey(paramType))
                        {
                            // Existing keys are overwritten and new ones are added, so sheets may
                            // add parameters with no default.
                            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters][paramType] = parameter;
                        }
                        else
                        {
                            m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(paramType, parameter);
                        }
                    }
                }
            }

            // Taking parameters for current level
            string difficultySheet = "1";
            // PlayerFaction on the copy is the AI's own faction, so an AI playing Red reads sheet
            // "IA3" and any other faction reads "IA1".
            if (ScenarioLogicAICopy.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Red)
                difficultySheet = "3";

            // Takes three characters from index 5 of the scenario id; for an id "ABCDE123X" the
            // label is "123". The id needs at least 8 characters.
            string scenarioLabel = ScenarioLogicAICopy.ScenarioDatas.ExcelId.Substring(5, 3);

            // The scenario rows override the battle-wide values just loaded, so they have the last
            // word.
            foreach (List<string> listResult in Parameter.Instance.Get(battleName, scenarioLabel, "IA" + difficultySheet).Values)
            {
                string  sheetName       = listResult[0];

                if (!String.IsNullOrEmpty(sheetName))
                {
                    try 
                    {
                        // Column 0 must name a node type; only rows for
                        // SystemDefaultExcelParameters are applied here, and other node names are
                        // parsed but skipped.
                        NodeType enumName = (NodeType)Enum.Parse(typeof(NodeType), sheetName);
                        if (enumName == NodeType.SystemDefaultExcelParameters)
                        {
                            string  excelParameter  = listResult[1];

                            if (excelParameter != null)
                            {
                                // Column 1 names the parameter and column 2 holds its value.
                                ParamExcelType paramType = (ParamExcelType)Enum.Parse(typeof(ParamExcelType), excelParameter);
                                object parameter = listResult[2];

                                if (m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].ContainsKey(paramType))
                                {
                                    m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters][paramType] = parameter;
                                }
                                else
                                {
                                    m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].Add(paramType, parameter);
                                }
                            }
                        }
                    }
                    catch (ArgumentException e)
                    {
                        // A name that fails to parse as either enum is logged with the battle,
                        // scenario and sheet, and only that row is skipped.
                        WBDebug.LogError(new ArgumentException("Invalid parameter from Excel", battleName + scenarioLabel + "IA" + difficultySheet, e).ToString());

                        continue;
                    }
                }
            }
        }

        #endregion

        #region Parameters Getter / Setter

        /// <summary>
        /// The lookup goes to the root node's own parameters, by paramType alone.
        /// </summary>
        public T GetParameter<T>(NodeType nodeType, ParamType paramType)
        {
            return m_rootNode.GetParameter<T>(paramType);
        }

        public void SetParameter<T>(NodeType nodeType, ParamType paramType, object value)
        {
            m_rootNode.SetParameter<T>(paramType, value);
        }

        #endregion

        #region MasterMind parameters

        /// <summary>
        /// These read and write the tree-wide dictionary shared by all nodes, not any single node's
        /// parameters.
        /// </summary>
        public T GetParameter<T>(ParamType paramType)
        {
            return m_mastermindNodeParameters.GetParameter<T>(paramType);
        }

        public void SetParameter<T>(ParamType paramType, object value)
        {
            m_mastermindNodeParameters.SetParameter<T>(paramType, value);
        }

        public void SetParameter(ParamType paramType, object value)
        {
            m_mastermindNodeParameters.SetParameter<object>(paramType, value);
        }

        public Dictionary<NodeType, Dictionary<ParamExcelType, object>> MastermindNodesExcelParameters
        {
            get { return m_mastermindNodesExcelParameters; }
        }

        #endregion

        #region Excel Parameter Manager

        /// <summary>
        /// Looks in the node type's own bucket first; if the node type or the key is absent, it
        /// falls back to the SystemDefaultExcelParameters bucket.
        /// </summary>
        public T GetExcelParameter<T>(NodeType nodeType, ParamExcelType paramType)
        {
            if (m_mastermindNodesExcelParameters.ContainsKey(nodeType) && m_mastermindNodesExcelParameters[nodeType].ContainsKey(paramType))
            {
                return m_mastermindNodesExcelParameters[nodeType].GetExcelParameter<T>(paramType);
            }
            else // Look for its parameter in the default node ("SystemDefaultExcelParameters", see InitializeExcelParameters)
            {
                return m_mastermindNodesExcelParameters[NodeType.SystemDefaultExcelParameters].GetExcelParameter<T>(paramType);
            }
        }

        /// <summary>
        /// Creates the node type's bucket on first use, so values set this way take priority over
        /// defaults for that node type only.
        /// </summary>
        public void SetExcelParameter<T>(NodeType nodeType, ParamExcelType paramType, object value)
        {
            if (!m_mastermindNodesExcelParameters.ContainsKey(nodeType))
            {
                m_mastermindNodesExcelParameters.Add(nodeType, new Dictionary<ParamExcelType, object>());
            }

            Dictionary<ParamExcelType, object> parameters = m_mastermindNodesExcelParameters[nodeType];

            parameters.SetExcelParameter<T>(paramType, value);
        }

        public bool ContainsExcelParameter(NodeType nodeType, ParamExcelType paramType)
        {
            if (m_mastermindNodesExcelParameters.ContainsKey(nodeType) && m_mastermindNodesExcelParameters[nodeType].ContainsKey(paramType))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads the parameter as a string for the node type only; when absent, the string stays
        /// empty and no objectives are returned.
        /// </summary>
        public List<IAObjective> GetExcelObjectives(ParamExcelType objectiveParamExcelType, NodeType nodeType)
        {

            List<IAObjective> neutralObjectives = new List<IAObjective>();

            string neutralObjectivesStr = "";

            if (this.ContainsExcelParameter(nodeType, objectiveParamExcelType))
            {
                neutralObjectivesStr = this.GetExcelParameter<string>(nodeType, objectiveParamExcelType);
            }

            // AttackObjectives gives attack checkpoints; any other parameter gives defense
            // checkpoints.
            ObjectiveType neutralObjectiveType = objectiveParamExcelType == ParamExcelType.AttackObjectives ? ObjectiveType.AttackObjectiveCheckpoint : ObjectiveType.DefenseObjectiveCheckpoint;

            const int NEUTRAL_OBJECTIVE_PARAMETERS_COUNT = 3; /*(x, y, value)*/

            foreach (string neutralObjective in neutralObjectivesStr.Split('n'))
            {
                string[] neutralObjectiveParameters = neutralObjective.Split(',');

                // Entries with fewer than three comma-separated fields are skipped without a log;
                // extra fields are ignored.
                if (neutralObjectiveParameters.Length >= NEUTRAL_OBJECTIVE_PARAMETERS_COUNT)
                {
                    int x;
                    // Parsing uses the invariant culture, so "12,7,0.8" gives an objective at (12,
                    // 7) worth 0.8 whatever the machine's locale.
                    bool isParsableX = Int32.TryParse(neutralObjectiveParameters[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                    int z;
                    bool isParsableZ = Int32.TryParse(neutralObjectiveParameters[1], NumberStyles.Any, CultureInfo.InvariantCulture, out z);

                    float objectiveValue = 0.0f;
                    bool isParsableObjectiveValue = Single.TryParse(neutralObjectiveParameters[2], NumberStyles.Any, CultureInfo.InvariantCulture, out objectiveValue);

                    // If any of the three fields fails to parse, only that entry is dropped, with
                    // an error logged.
                    if (isParsableX && isParsableZ && isParsableObjectiveValue)
                    {
                        neutralObjectives.Add(new IAObjective(neutralObjectiveType, new MapCoordinate(x, z), objectiveValue));
                    }
                    else
                    {
                        WBDebug.LogError("AIA_AttackObjectivePlannification> GetExcelObjectives could not parse objectives");
                    }
                }
            }

            return neutralObjectives;
        }


        #endregion
    }
}
