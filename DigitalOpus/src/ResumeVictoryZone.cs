/*
 * Fills the victory summary block of the journal with an upper-cased, tinted title and one pooled
 * subtitle row placed 24 below the zone's current height. Both localization keys are chosen from
 * the immediate-victory flag and the end-game type.
 */
using System;
using GameRules;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.display;
using pumpkin.events;
using pumpkin.external;

public class ResumeVictoryZone : JournalZone
{
    private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:LosesUnitsZone";
	private const int m_spacing = 4;
    
    public ResumeVictoryZone()
        : base(ResumeVictoryZone.m_clipName)
    {
    }
	
	public void Initialize(UnityEngine.Color color, bool isImmediateVictory, ScenarioLogic.EndGameType endGameType)
	{ 
		// Under an immediate ending, the title is the same for every type; only the subtitle
		// changes, with Loose getting its own text.
		if(isImmediateVictory)
		{
			// title
			TextField textField = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
            textField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAOBP004").ToUpper();
			textField.colorTransform = color;
			
			// subtitle
			TextLineValue textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
			if(endGameType == ScenarioLogic.EndGameType.Loose)
			{
				textLineValue.Initialize("WB000TRASEP004", color, string.Empty, this.height+24);
			}
			else
			{
				textLineValue.Initialize("WB000TRASEP003", color, string.Empty, this.height+24);
			}
			this.AddChildRemovable(textLineValue.m_movieClip);
		}
		else
		{
			// Without an immediate ending, Decisive_victory, Tactical_victory and Minor_victory
			// share one title and subtitle; for example, Tactical_victory gives the keys
			// WB000TRAOBP003 and WB000TRASEP020.
			if(endGameType == ScenarioLogic.EndGameType.Decisive_victory ||
			   endGameType == ScenarioLogic.EndGameType.Tactical_victory ||
			   endGameType == ScenarioLogic.EndGameType.Minor_victory)
			{
				// title
				TextField textField = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
                textField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAOBP003").ToUpper();
				textField.colorTransform = color;
	
				// subtitle
				TextLineValue textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
				textLineValue.Initialize("WB000TRASEP020", color, string.Empty, this.height+24);
				this.AddChildRemovable(textLineValue.m_movieClip);
			}
			else if(endGameType == ScenarioLogic.EndGameType.Loose)
			{
				// title
				TextField textField = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
                textField.text = LocalstringManager.Instance.GetLocalstring("WB000TRATOV005").ToUpper();
				textField.colorTransform = color;

				// subtitle
				TextLineValue textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
				textLineValue.Initialize("WB000TRASEP022", color, string.Empty, this.height+24);
				this.AddChildRemovable(textLineValue.m_movieClip);
			}
			else
			{
				// title
				TextField textField = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
                textField.text = LocalstringManager.Instance.GetLocalstring("WB000TRATOV004").ToUpper();
				textField.colorTransform = color;

				// subtitle
				TextLineValue textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
				textLineValue.Initialize("WB000TRASEP021", color, string.Empty, this.height+24);
				this.AddChildRemovable(textLineValue.m_movieClip);
			}
		}
    }
}
