namespace GameRules.IATelveren
{
	/// <summary>
	/// IAScenarioCopy<br/>
	/// </summary>
	public class IAScenarioCopy
	{
		/// <summary>
		/// IA Initialisation
		/// </summary>
		public static ScenarioLogic IA_Initialize( ScenarioLogic BaseIACopyScenarioLogic, WBString.StringContainer mapData )
		{
			return CreateFirstScenarioCopy( BaseIACopyScenarioLogic, mapData );
		}

		/// <summary>
		/// Copy base scenario into a scenario.<br/>
		/// Initialize logic map and other IA datas.
		/// </summary>
		public static ScenarioLogic CreateFirstScenarioCopy( ScenarioLogic scenarioLogic, WBString.StringContainer mapData )
		{
			ScenarioLogic scenario = new ScenarioLogic();
			// The new scenario is started as a saved game from a ScenarioData built over the
			// source's data, together with the source's parameters and the given map data.
			ScenarioData scenarioData = new ScenarioData( scenarioLogic.ScenarioDatas );

			scenario.StartSavedGame( scenarioData, scenarioLogic.ParametersData, mapData, false, null );
			
			return scenario;
		}
	}
}
