/*
 * Lays out the player's score breakdown in the journal: a tinted title followed by pooled rows for
 * per-turn points and end points. A damage row and an immediate-victory bonus row are added only
 * when their values apply. Rows stack downward from the zone's measured height, each placed a line
 * height plus m_spacing below the previous one. The line height comes from a text line that the
 * constructor creates.
 */
using System;
using GameRules;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.display;
using pumpkin.events;
using pumpkin.external;


public class ScoreDetailsZone : JournalZone
{
    private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ObjectifsDetailsZone";

    static private int m_positionX = 10;
    static private int m_spacingY = 38; //24 + 5 (spacing) + 9 (interline)
    static private int m_offsetY = 115;
    static private int m_spacing = 5;
    /// <summary>
    /// The third text line created in the constructor; Initialize reads only its height, using it
    /// as the row step.
    /// </summary>
    private TextLineValue m_objectifDetailTextLine3;

    public ScoreDetailsZone()
        : base(ScoreDetailsZone.m_clipName)
    {
        this.CreateTextLine(TextLineValue.m_textLineClipName);
        this.CreateTextLine(TextLineValue.m_textLineClipName);
        this.m_objectifDetailTextLine3 = this.CreateTextLine(TextLineValue.m_textLineClipName);
    }

	public void Initialize(UnityEngine.Color color, string battleName)
	{
		// The old rows are removed and the bounds refreshed first, so that height measures only the
		// fixed clip and calling this again does not stack rows.
		this.ClearRemovableChilds();
		this.updateBounds();

		ScenarioLogic scenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

		// title
		TextField textLine = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
		textLine.text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP002").ToUpper();
		textLine.colorTransform = color;

		// Example: a fixed height of 100 and a line height of 24 put the rows at 115, 144, 173 and
		// 202.
		float posY = this.height;
		posY += 15;

		bool immediateVictory = scenario.IsEndGame_ImmediateVictory();
		// Scores is indexed by the player's faction, so every value shown belongs to the player,
		// not the enemy.
		Score factionScore = scenario.ScenarioDatas.Scores[scenario.ScenarioDatas.PlayerFaction];

		var textLineValue30J = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
		textLineValue30J.Initialize("WB000TRASEP005", color, factionScore.AllTurnVictoryPoints.ToString(), posY);
		this.AddChildRemovable(textLineValue30J.m_movieClip);

		posY += this.m_objectifDetailTextLine3.m_movieClip.height + m_spacing;

		var textLineValueEnd = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
		textLineValueEnd.Initialize("WB000TRASEP006", color, factionScore.EndTurnVictoryPoints.ToString(), posY);
		this.AddChildRemovable(textLineValueEnd.m_movieClip);

		// The damage row is gated on InflictedDamageRatioValue but displays
		// InflictedVictoryPoints.
		if (factionScore.InflictedDamageRatioValue > 0)
		{
			posY += this.m_objectifDetailTextLine3.m_movieClip.height + m_spacing;

			var textLineValueDamage = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
			textLineValueDamage.Initialize("WB000TRASEP013", color, factionScore.InflictedVictoryPoints.ToString(), posY);
			this.AddChildRemovable(textLineValueDamage.m_movieClip);
		}

		if (immediateVictory)
		{
			// Under immediate victory, posY moves down one row before the bonus check, and the
			// bonus row is added only for a positive Bonus.
			posY += this.m_objectifDetailTextLine3.m_movieClip.height + m_spacing;
		
			if (factionScore.Bonus > 0)
			{
				var textLineValueBonus = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);

				textLineValueBonus.Initialize("WB000TRASEP014", color, factionScore.Bonus.ToString(), posY);
				this.AddChildRemovable(textLineValueBonus.m_movieClip);
			}
		}
	}
}
