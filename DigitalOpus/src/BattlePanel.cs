/*
 * Builds the detail panel for one battle from a named clip. It loads the background, wires a play
 * button and a close button whose presses and clicks are reported to the owning BattleChoicePanel,
 * and fills each text field from localized strings and battle parameters, tinting it with one of
 * the two given colors. Localized keys come from ShortBattleNum and parameter keys from the full
 * battle number. The owner must forward StageUp so both buttons receive it.
 */
using System;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.text;
using UnityEngine;

// UI Panel display by battle detail button
public class BattlePanel : WBMovieClipOptimized {
	/// <summary>
	/// Owner that receives every press and click from this panel.
	/// </summary>
	private BattleChoicePanel	m_battleChoicePanelRef;						//ref to main class
	/// <summary>
	/// Full battle number, used as the image folder and the prefix of parameter keys;
	/// ShortBattleNum takes a slice of it for the localized keys.
	/// </summary>
	private string				m_battleNum;								//number ID of the clip (helps to select it's options)
	/// <summary>
	/// Read only at the end of the constructor to decide whether the play button and the detail
	/// lines are hidden.
	/// </summary>
	private bool 				m_active;									//whether the battle is playable
	private TwoStateButton		m_playButton;								//icon button
	private TwoStateButton		m_closeButton;								//animated close button

	public BattlePanel(string battlePanelClipName, BattleChoicePanel battleChoicePanelRef, string battleNum, bool active,
					   UnityEngine.Color color1, UnityEngine.Color color2) : base(battlePanelClipName) {
		//Init Variables
		this.m_battleChoicePanelRef = battleChoicePanelRef;
		m_battleNum = battleNum;
		this.m_active = active;

		//Set clip opacity to 0, kind of useless now but
		//previously helped to do the spacing between button and box border
		MovieClip spacingMovie = getChildByName("spacingBox") as MovieClip;
		spacingMovie.alpha = 0f;
		
		//Adds the background image
		ImgContainer imgBackground = new ImgContainer(getChildByName("imgBackground") as MovieClip);
		imgBackground.AddImage("WB000/" + m_battleNum + "/", "HomePageBattleDetails_Container");

		//Handles the buttons
		MovieClip playMovie = getChildByName("playButton") as MovieClip;
		// A press is sent to the owner through a separate listener on the raw clip, while the
		// click goes through the callback handed to the button.
		playMovie.addEventListener(MouseEvent.MOUSE_DOWN, BattlePanelButtonMouseDown);
		m_playButton = new GenericColoredTwoStateButton(playMovie, "WBHBA/generic_buttons_icons/", "White_Play_Icon",
		                                                  PlayButtonMouseClick, PortalHelper.Instance.GetGUIBattleColor(battleNum),
		                                                  LocalstringManager.Instance.GetLocalstring("WB000PORGEN001"), "_small");
		MovieClip closeMovie = getChildByName<MovieClip>("closeButton");
		closeMovie.addEventListener(MouseEvent.MOUSE_DOWN, BattlePanelButtonMouseDown);
		m_closeButton = new GenericColoredTwoStateButton(closeMovie, "WBHBA/generic_buttons_icons/", "White_Cancel_Icon",
		                                                        CloseButtonMouseClick, PortalHelper.Instance.GetGUIBattleColor(battleNum),
																null, "_square");
		
		//Text handling
		TextField titleText = getChildByName("textBattleTitre") as TextField;
		// Title, date and description use keys ending in 001, 002 and 003 built from
		// ShortBattleNum; only the title is upper-cased.
		titleText.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + ShortBattleNum() + "001").ToUpper();
		titleText.colorTransform = color1;
		TextField dateText = getChildByName("textBattleDate") as TextField;
		dateText.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + ShortBattleNum() + "002");
		dateText.colorTransform = color1;
		TextField desText = getChildByName("textBattleDescription") as TextField;
		desText.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + ShortBattleNum() + "003");
		desText.colorTransform = color1;
		TextField mapText = getChildByName("textCarte") as TextField;
		mapText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN002");
		mapText.colorTransform = color2;
		TextField unitsDetailText = getChildByName("textUnitsDetail") as TextField;
		string text = LocalstringManager.Instance.GetLocalstring("WB000POR" + ShortBattleNum() + "006");
		char[] charArray = new char[text.Length];
		//Convert string to char array to treat char then
		text.CopyTo(0, charArray, 0, text.Length);
		string modified = string.Empty;
        // Each '.' becomes a line break and every other character is kept, so a text such as
        // "A.B." becomes "A", "B" and an empty last line.
        for (int i = 0; i < text.Length; i++)
        {
			//if no linebreak
			if(!charArray[i].Equals('.'))
				modified += charArray[i];
			//else linebreak
			else
				modified += "\n";
        }
        unitsDetailText.text = modified;
        unitsDetailText.colorTransform = color1;

		//Dynamically fill in the battle parameters
		TextField hexText = getChildByName("textHexagones") as TextField;
		// Shows the two size parameters joined by " x ", then a localized word.
		hexText.text = PortalHelper.Instance.ParametersData.GetParameterString(m_battleNum + "PORINF001", 0) + " x " +
        PortalHelper.Instance.ParametersData.GetParameterString(m_battleNum + "PORINF002", 0) + " " +
        LocalstringManager.Instance.GetLocalstring("WB000PORGEN029");
		hexText.colorTransform = color1;
		TextField unitsText = getChildByName("textUnits") as TextField;
		unitsText.text = PortalHelper.Instance.ParametersData.GetParameterString(m_battleNum + "PORINF003", 0) + " " +
        LocalstringManager.Instance.GetLocalstring("WB000PORGEN030");
		unitsText.colorTransform = color2;
		
		//Aligning proprely dynamic text with the textfield
		float space = 1.3f;
		TextField valScenText = getChildByName("textValScenAca") as TextField;
		valScenText.text = PortalHelper.Instance.ParametersData.GetParameterString(m_battleNum + "PORINF004", 0);
		valScenText.colorTransform = color2;
		TextField scenText = getChildByName("textScenAca") as TextField;
		scenText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN003");
		scenText.colorTransform = color1;
		// Places the value from its label's geometry: with a label at x 10, srcWidth 200 and width
		// 150, and a value srcWidth of 20, x becomes 10 + 200 - 150 - 26 = 34.
		valScenText.x = scenText.x + scenText.srcWidth - scenText.width - space*valScenText.srcWidth;
		
		TextField valHistText = getChildByName("textValScenHisto") as TextField;
		valHistText.text = PortalHelper.Instance.ParametersData.GetParameterString(m_battleNum + "PORINF005", 0);
		valHistText.colorTransform = color2;
		TextField histText = getChildByName("textScenHisto") as TextField;
		histText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN004");
		histText.colorTransform = color1;
		valHistText.x = histText.x + histText.srcWidth - histText.width - space*valHistText.srcWidth;
		
		TextField valBatText = getChildByName("textValBatailleComp") as TextField;
		valBatText.text = PortalHelper.Instance.ParametersData.GetParameterString(m_battleNum + "PORINF006", 0);
		valBatText.colorTransform = color2;
		TextField batText = getChildByName("textBatailleComp") as TextField;
		batText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN005");
		batText.colorTransform = color1;
		valBatText.x = batText.x + batText.srcWidth - batText.width - space*valBatText.srcWidth;
		
		// An inactive battle keeps its title, date, description, background and close button
		// visible; only the play button and the detail lines are hidden.
		if(!m_active) {
			playMovie.visible = false;
			mapText.visible = false;
			hexText.visible = false;
			unitsText.visible = false;
			unitsDetailText.visible = false;
			valScenText.visible = false;
			scenText.visible = false;
			histText.visible = false;
			valHistText.visible = false;
			batText.visible = false;
			valBatText.visible = false;
		}
	}
	
	//Unload unitilized references to avoid performance loss
	public override void Unload() {
		// Clears the owner reference, then lets the base class unload the clip.
		m_battleChoicePanelRef = null;
		base.Unload();
	}

	private void PlayButtonMouseClick(CEvent mouseEvent) {
		m_battleChoicePanelRef.PlayButtonMouseUp();
	}

	private void CloseButtonMouseClick(CEvent mouseEvent) {
		// Passes false to the owner's close handler, which decides what the flag means.
		m_battleChoicePanelRef.CloseButtonMouseUp(false);
	}
	private void BattlePanelButtonMouseDown(CEvent mouseEvent) {
		m_battleChoicePanelRef.ButtonMouseDown();
	}

	//Battle number without its two-letter prefix; useful to get localstrings
	private string ShortBattleNum() {
		// Takes 3 characters from index 2, so a number such as "XY123" gives "123"; a number
		// shorter than 5 characters makes Substring throw ArgumentOutOfRangeException.
		return m_battleNum.Substring(2, 3);
	}

	/// <summary>
	/// Forwards the stage-level release to both buttons, the close button first.
	/// </summary>
	public void StageUp() {
		m_closeButton.StageUp();
		m_playButton.StageUp();
	}
}
