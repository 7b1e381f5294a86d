/*
 * Base class for AI decision nodes. Initialize assigns an id, attaches the master mind, creates
 * the node's own parameter dictionary and loads the Excel tuning values for the node's type, and
 * only then calls the subclass's InitializeInternal. Tuning values are stored in the master mind
 * keyed by node type, so every node of one type shares them, and once one node has loaded them the
 * others skip the sheet read. Debug text is collected in a per-node buffer by the LogIa overloads
 * and written out by PrintString; both do nothing unless the IA debug flag is on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameRules.IA
{
	public abstract class ArtificialIntelligenceNode : INode<ArtificialIntelligenceNodeFactory>
	{
		public enum DebugLogType
        {
            IaTitleCondition,
            IaTitleAction,
            IaTitleGeneration,
            IaDescription,
			IaDetail,
        }

		protected int m_nodeId;
        /// <summary>
        /// Collected log text; emptied each time PrintString writes it out.
        /// </summary>
        string m_debugString = "";

        ArtificialIntelligenceNodeFactory m_sourceFactory;
		ArtificialIntelligenceMasterMind m_masterMind;
        Dictionary<ParamType, object> m_nodeParameters;

		WBCpuProfiler m_nodeCpuProfiler;

		public abstract void InitializeInternal();
		public abstract NodeType GetNodeType();

		public abstract string GetNodeInfo();

		public int NodeId
		{
			get { return m_nodeId; }
		}
        
        public ScenarioLogic ScenarioLogicAi
        {
            get { return m_masterMind.ScenarioLogicAICopy; }

        }

        /// <summary>
        /// Order matters here. The master mind must be set before InitializeExcelParameters, which
        /// reads it and ScenarioLogicAi, and InitializeInternal runs last so subclasses can use the
        /// parameters already loaded. InitializeProfiling runs earlier because it needs only
        /// GetNodeType. Calling Initialize again replaces the node's parameter dictionary and drops
        /// earlier values.
        /// </summary>
        public void Initialize(ArtificialIntelligenceMasterMind masterMind)
        {
			// Ne pas utiliser le randon de scenariologic pour l'Id des nodes afin de ne pas perturber le random du code partag
			// (cela entraine à la fois des perturbation représentée sur le serveur à la fois sur le client
			m_nodeId = masterMind.GetNodeId();
			InitializeProfiling();

            m_masterMind = masterMind;

            m_nodeParameters = new Dictionary<ParamType, object>();

            InitializeExcelParameters();

            InitializeInternal();
        }

        public void SetFactory(ArtificialIntelligenceNodeFactory factory)
        {
            m_sourceFactory = factory;
        }

        public ArtificialIntelligenceNodeFactory GetFactory()
        {
            return m_sourceFactory;
        }

        public ArtificialIntelligenceMasterMind MasterMind
        {
            get { return m_masterMind; }
            set { m_masterMind = value; }
        }

        public void PrintString()
        {
            if (ApplicationStaticParameters.DEBUG_IA_ACTIVE)
            {
                if (m_debugString.Length == 0)
                {
                    return; // Only messages with content are printed
                }

                // The node description from GetNodeInfo is appended after the buffered lines. The
                // buffer is then cleared so the next print starts fresh.
                m_debugString = "<IA>" + m_debugString + GetNodeInfo();
                WBDebug.Log(m_debugString);
                m_debugString = "";
            }
        }

		/// <summary>
		/// Appends each stack's top unit id followed by every unit id in that stack, then hands the
		/// whole text to the params overload.
		/// </summary>
		protected void LogIa(DebugLogType type, string debugStrings, List<StackLogic> stacks)
		{
			if (ApplicationStaticParameters.DEBUG_IA_ACTIVE)
			{
				string modifiedString = "";
				modifiedString += debugStrings;
				foreach(StackLogic stack in stacks)
				{
					modifiedString += "\n**Stack : " + stack.GetStackTopUnitId().ExcelId;
					foreach(UnitData unit in stack.Units)
					{
						modifiedString += "\nUnit : " + unit.ExcelId;
					}
				}
				LogIa(type, modifiedString);
			}
		}

		protected void LogIa(DebugLogType type, string debugStrings, float value)
        {
            if (ApplicationStaticParameters.DEBUG_IA_ACTIVE)
            {
                // Passes the label and the current-culture text of the value to the params
                // overload, which joins them with no separator.
                LogIa(type, debugStrings, value.ToString());
            }
        }

        /// <summary>
        /// Concatenates every argument with no separator, then appends one decorated line chosen by
        /// type. For example, IaDescription with "a" and 2 adds "         -&gt; a2". A type outside
        /// the five listed adds nothing.
        /// </summary>
        protected void LogIa(DebugLogType type, params object[] debugStrings)
        {
            if (ApplicationStaticParameters.DEBUG_IA_ACTIVE)
            {
                string debugString = "";
                
                foreach (object s in debugStrings)
                {
                    debugString += s;
                }

                if (type == DebugLogType.IaTitleCondition)
                {
                    m_debugString += "  ** " + debugString + " ** \n";
                }
                else if (type == DebugLogType.IaTitleAction)
                {
                    m_debugString += " +++ " + debugString + " +++ \n";
                }
                else if (type == DebugLogType.IaTitleGeneration)
                {
                    m_debugString += " °°° " + debugString + " °°° \n";
                }
                else if (type == DebugLogType.IaDescription)
                {
                    m_debugString += "         -> " + debugString + "\n";
                }
                else if (type == DebugLogType.IaDetail)
				{
					m_debugString += "         (" + debugString + ")\n";
				}
            }
        }

		#region INode parameters management

		public Dictionary<ParamType, object> NodeParameters
        {
            get { return m_nodeParameters; }
        }

		/// <summary>
		/// These values belong to this node alone, unlike the Excel parameters below.
		/// </summary>
		public T GetParameter<T>(ParamType paramType)
		{
			return m_nodeParameters.GetParameter<T>(paramType);
		}

		public void SetParameter<T>(ParamType paramType, object value)
		{
			m_nodeParameters.SetParameter<T>(paramType, value);
		}

		public void SetParameter(ParamType paramType, object value)
		{
			m_nodeParameters.SetParameter<object>(paramType, value);
		}
		#endregion
		
		#region Excel Parameters management
		/// <summary>
		/// Excel parameters are stored in the master mind under this node's type, so a value set
		/// through one node is seen by every node of the same type.
		/// </summary>
		public T GetExcelParameter<T>(ParamExcelType paramType)
		{
            return MasterMind.GetExcelParameter<T>(GetNodeType(), paramType);
		}

		public void SetExcelParameter<T>(ParamExcelType paramType, object value)
		{
            MasterMind.SetExcelParameter<T>(GetNodeType(), paramType, value);
		}

		public bool ContainsExcelParameter(ParamExcelType paramType)
		{
            return MasterMind.ContainsExcelParameter(GetNodeType(), paramType);
		}

		public void PrintExcelParameters()
		{
            string debugString = "PrintExcelParameters\n";

            if (MasterMind.MastermindNodesExcelParameters.ContainsKey(GetNodeType()))
            {
                foreach (var entry in MasterMind.MastermindNodesExcelParameters[GetNodeType()])
                {
                    debugString = debugString + entry.Key + " : " + entry.Value + "\n";
                }
            }

            WBDebug.Log(debugString);
		}

		public void InitializeExcelParameters()
        {
            if (!MasterMind.MastermindNodesExcelParameters.ContainsKey(GetNodeType())
                || !MasterMind.MastermindNodesExcelParameters[GetNodeType()].ContainsKey(ParamExcelType.Initialized)
                || !GetExcelParameter<bool>(ParamExcelType.Initialized))
            {
                // The table suffix depends on the player's side: "IA1" normally and "IA3" when the
                // player is Red. The sheet comes from characters 5 to 7 of the scenario's Excel
                // id. Parameter.Get creates an empty category when none exists, so a missing table
                // loads nothing but still marks the type initialized.
                string mastermindParam = "1";
                if (ScenarioLogicAi.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Red)
                {
                    mastermindParam = "3";
                }
                string battFolder = ScenarioLogicAi.BattleName;
                string scenarioFolder = ScenarioLogicAi.ScenarioDatas.ExcelId.Substring(5, 3);
                string cellList;
                var wholeLine = Parameter.Instance.Get(battFolder, scenarioFolder, "IA" + mastermindParam);
                foreach (List<string> values in wholeLine.Values)
                {
                    cellList = values[0];
                    if (cellList == null)
                    {
						continue;
                    }
					try
					{
						// Each row is read as node type, parameter name and value, and rows for
						// other node types are ignored. An unknown enum name, or a matching row
						// too short for columns 1 and 2, raises an ArgumentException or a subclass
						// of it; the error is logged and the loop moves on.
						NodeType cellListNodeType = (NodeType) Enum.Parse(typeof(NodeType), cellList);
						if (cellListNodeType == GetNodeType())
						{
							string cellListParamType = values[1];
							ParamExcelType paramType = (ParamExcelType)Enum.Parse(typeof(ParamExcelType), cellListParamType);
							string value = values[2];
							SetExcelParameter<string>(paramType, value);
						}
					}
					catch (ArgumentException e)
					{
						WBDebug.LogError(new ArgumentException("Invalid parameter from Excel", battFolder + scenarioFolder + "IA" + mastermindParam, e).ToString(), true);
					}
                }

                // Set even if some rows failed, so later nodes of this type do not retry the bad
                // rows.
                SetExcelParameter<bool>(ParamExcelType.Initialized, true);
            }            
        }        

        public int GetExcelParameterInt(ParamExcelType paramExcelType)
        {
            string stringParam = GetExcelParameter<string>(paramExcelType);
            int paramInt = 0;
            // A missing value reads as 0; text that is present but not an integer throws.
            if (stringParam == null)
            {
                return paramInt;
            }
            if (int.TryParse(stringParam, NumberStyles.Any, CultureInfo.InvariantCulture, out paramInt))
            {
                return paramInt;
            }
            throw new Exception("AI could not parse param (" + paramExcelType +")");
        }

        public float GetExcelParameterFloat(ParamExcelType paramExcelType)
        {
			try
			{
				// Commas become periods, so "0,5" parses as 0.5. Any failure, including a missing
				// value, is rethrown with the parameter name.
				return float.Parse(GetExcelParameter<string>(paramExcelType).Replace(',', '.'), CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				throw new Exception("AI could not parse param (" + paramExcelType + ")", e);
			}
        }

        public MapOrientation GetExcelParameterMapOrientation(ParamExcelType paramExcelType)
        {
            string stringParam = GetExcelParameter<string>(paramExcelType);
            // Matching ignores case.
            MapOrientation paramMapOrientation = (MapOrientation)Enum.Parse(typeof(MapOrientation), stringParam, true);
            return paramMapOrientation;
        }

        public Dictionary<MapCoordinate, int> GetExcelParameterIgnoreObjectives(ParamExcelType paramExcelType)
        {
            Dictionary<MapCoordinate, int> ignoreObjectives = new Dictionary<MapCoordinate, int>();

            string stringParam = GetExcelParameter<string>(paramExcelType);

            int parameterFields = 3;
        
            // Entries are separated by the letter 'n', and each entry holds x,y,turn. For example,
            // "3,4,2n5,6,7" yields (3,4) → 2 and (5,6) → 7. Entries with fewer than three fields
            // are skipped silently, extra fields are ignored, and a repeated coordinate makes Add
            // throw.
            foreach (string ignorePerTurn in stringParam.Split('n'))
            {
                string[] coordinates = ignorePerTurn.Split(',');
                if (coordinates.Length < parameterFields)
                {
                    continue;
                }
                int xIgnore = 0;
                bool xValid = int.TryParse(coordinates[0], NumberStyles.Any, CultureInfo.InvariantCulture, out xIgnore);
                int yIgnore = 0;
                bool yValid = int.TryParse(coordinates[1], NumberStyles.Any, CultureInfo.InvariantCulture, out yIgnore);
                int turnIgnore = 0;
                bool turnValid = int.TryParse(coordinates[2], NumberStyles.Any, CultureInfo.InvariantCulture, out turnIgnore);
                if (xValid && yValid && turnValid)
                {
                    ignoreObjectives.Add( new MapCoordinate(xIgnore, yIgnore), turnIgnore);
                }
                else
                {
                    WBDebug.LogError("GetExcelParameterIgnoreObjectives> could not parse ignore objectives", true);
                }               
            }
            return ignoreObjectives;
        }

        public Dictionary<string, int> GetExcelParameterIgnoreUnits(ParamExcelType paramExcelType)
        {
            Dictionary<string, int> ignoreUnits = new Dictionary<string, int>();

            string stringParam = GetExcelParameter<string>(paramExcelType);

            int parameterFields = 2;

            // The text is a flat comma list of id,turn pairs, read at even indices. For example,
            // "U1,3,U2,5" yields U1 → 3 and U2 → 5, and a trailing unpaired id is ignored. A
            // repeated id makes Add throw.
            string[] units = stringParam.Split(',');
            if (units.Length < parameterFields)
            {
                return ignoreUnits;
            }

            for (int i = 0; i + 1 < units.Length; ++i)
            {
                if (i % parameterFields == 0)
                {
                    string unitID = units[i];
                    int dateIgnore = 0;
                    bool dateValid = int.TryParse(units[i+1], NumberStyles.Any, CultureInfo.InvariantCulture, out dateIgnore);
                    if (dateValid)
                    {
                        ignoreUnits.Add(unitID, dateIgnore);
                    }
                    else
                    {
                        WBDebug.LogError("GetExcelParameterIgnoreUnits> could not parse unit objectives", true);
                    }
                }
            }
            return ignoreUnits;
        }
		#endregion

		#region Profiling
		public void InitializeProfiling()
		{
			if (ApplicationStaticParameters.DEBUG_IA_PROFILE_ACTIVE)
			{ 
                // The profiler exists only if profiling was on when the node was initialized, so
                // Start and Stop check both the flag and the instance.
                m_nodeCpuProfiler = new WBCpuProfiler(GetNodeType().ToString());
			}
		}

		public void StartProfiling()
		{
			if (ApplicationStaticParameters.DEBUG_IA_PROFILE_ACTIVE && m_nodeCpuProfiler != null)
			{
				m_nodeCpuProfiler.Restart();
			}
		}

		public void StopProfiling()
		{
			if (ApplicationStaticParameters.DEBUG_IA_PROFILE_ACTIVE && m_nodeCpuProfiler != null)
			{
				m_nodeCpuProfiler.Stop();
			}
		}
		#endregion
	}

}
