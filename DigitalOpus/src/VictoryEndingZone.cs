/*
 * Fills the final-result block of the journal. It sets a tinted title, then a two-sided score line
 * with the player's side first, then a row giving the size of the victory-point gap, colored
 * according to the sign of that gap.
 */
using System;
using GameRules;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.display;
using pumpkin.events;
using pumpkin.external;

public class VictoryEndingZone : JournalZone
{
    private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:LosesUnitsZone";
	private const int m_spacing = 4;

    public VictoryEndingZone()
        : base(VictoryEndingZone.m_clipName)
    {
    }

	public void Initialize(UnityEngine.Color color, UnityEngine.Color enemyColor)
    {
        ScenarioLogic scenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        // title
        TextField textField = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
        textField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN023").ToUpper();
        textField.colorTransform = color;

		DoubleTextLine factionValue = GUIManager.Instance.GetMovieClipPooled<DoubleTextLine>(DoubleTextLine.m_clipName, string.Empty);
		// The player's side comes first with its camp picture, its battle-prefixed label key and
		// the tint. The enemy's side follows in black, so a Red player sees the TRAGEN003 label
		// first.
		if (scenario.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
		{
			factionValue.Initialize(scenario.BattleName + "TRAGEN002", scenario.GetPlayerScore().ToString(), 
						"picCampBlue", color, 
						scenario.BattleName + "TRAGEN003", scenario.GetEnemyScore().ToString(), 
						"picCampRed", UnityEngine.Color.black, this.height + 12.0f);
		}
		else
		{
			factionValue.Initialize(scenario.BattleName + "TRAGEN003", scenario.GetPlayerScore().ToString(), 
                        "picCampRed", color,
                        scenario.BattleName + "TRAGEN002", scenario.GetEnemyScore().ToString(), 
                        "picCampBlue", UnityEngine.Color.black, this.height + 12.0f);
		}
		this.AddChildRemovable(factionValue.m_movieClip);

		var victoryPointLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
		// The difference is shown without its sign and colored by it: -7 gives "7" in enemyColor,
		// 7 gives "7" in color, and 0 gives "0" in enemyColor, because only a positive value
		// counts for the player.
		string victoryPointDifferenceStr = scenario.GetVictoryPointsDifference(false) > 0 ? scenario.GetVictoryPointsDifference(false).ToString() : (-scenario.GetVictoryPointsDifference(false)).ToString();
		UnityEngine.Color victoryPointDifferenceColor = scenario.GetVictoryPointsDifference(false) > 0 ? color : enemyColor;
		// Placed 40 below the zone's current height, compared with 12 for the score line.
		victoryPointLineValue.Initialize("WB000TRASEP017", victoryPointDifferenceColor, victoryPointDifferenceStr, this.height + 40);
		this.AddChildRemovable(victoryPointLineValue.m_movieClip);
    }
}
