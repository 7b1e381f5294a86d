/// <summary>
/// This class represents a Map button displayed in the ScenarioChoicePanel.
/// </summary>
public class MapButton : WBMovieClipOptimized {
	//ATTRIBUTES
	int m_index;

	//CONSTRUCT
	public MapButton(string mapButtonClipName, int index): base(mapButtonClipName)
	{
		// m_index is handed to the panel so it can tell which map button was picked.
		m_index = index;
		((pumpkin.display.DisplayObjectContainer)this).getChildByName ("icon").addEventListener(pumpkin.events.MouseEvent.CLICK, MapButtonClick);
	}

	//Event functions
	void MapButtonClick (pumpkin.events.CEvent mouseEvent)
	{
		// The cast assumes the page registered under ScenarioChoicePanel is of that type.
		ScenarioChoicePanel panel = (ScenarioChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel);

		// Sound
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

		// Update the button frame
		if (panel.BattleMode == ScenarioConstants.BattleModes.Historical)
		{
			panel.UpdateHistoricalMapButtons (m_index);
		}
		else if (panel.BattleMode == ScenarioConstants.BattleModes.Training)
		{
			panel.UpdateTrainingMapButtons (m_index);
		}
	}
}
