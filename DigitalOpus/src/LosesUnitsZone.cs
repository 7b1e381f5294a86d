/*
 * Builds the unit-loss block of the journal. It first clears rows left by an earlier call and sets
 * a tinted title. It then adds two pooled text rows with the player's and the enemy's lost-unit
 * counts. The scenario's player faction decides which counter belongs to the player, so the rows
 * follow the player's side rather than a fixed color.
 */
using System;
using pumpkin.text;
using pumpkin.display;
using UnityEngine;
using GameRules;

public class LosesUnitsZone : JournalZone
{
    private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:LosesUnitsZone";
	private const int m_spacing = 4;

    public LosesUnitsZone()
        : base(LosesUnitsZone.m_clipName)
    {
    }

    public void Initialize(Color color)
    {
		this.ClearRemovableChilds();
        ScenarioLogic scenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        
		// title
		TextField textField = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
		textField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN019").ToUpper();
        textField.colorTransform = color;

		string unitLostPlayer, unitLostEnemy;

		// A Blue player takes LostUnitsCountBlue as their own and LostUnitsCountRed as the
		// enemy's; any other faction swaps them, so a Red player with 3 blue and 5 red losses sees
		// 5 and 3.
		if(scenario.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
		{
			unitLostPlayer = scenario.ScenarioDatas.LostUnitsCountBlue.ToString();
			unitLostEnemy = scenario.ScenarioDatas.LostUnitsCountRed.ToString();
		}
		else
		{
			unitLostEnemy = scenario.ScenarioDatas.LostUnitsCountBlue.ToString();
			unitLostPlayer = scenario.ScenarioDatas.LostUnitsCountRed.ToString();
		}

		var playerLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
		// Each row's offset is the zone's current height plus a gap: 12 for the player row and
		// m_spacing (4) for the enemy row.
		playerLineValue.Initialize("WB000TRAGEN020", color, unitLostPlayer, this.height + 12);
		this.AddChildRemovable(playerLineValue.m_movieClip);
		var enemyLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
		enemyLineValue.Initialize("WB000TRAGEN021", color, unitLostEnemy, this.height + m_spacing);
		this.AddChildRemovable(enemyLineValue.m_movieClip);
    }
}
