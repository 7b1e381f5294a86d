/*
 * Builds and runs the in-game save dialog. CreateUI, called from Load, creates the panel clip
 * hidden at its own depth and wires up the close button, background and save button.
 * DisplaySavePanel fills every text field from the current scenario logic and the clock, then
 * plays the show animation. The date and time read there are kept in fields and passed to
 * SaveManager.SaveLocalGame when the player confirms, together with the typed name and the
 * displayed turn text. Close, background click and a successful save all leave through
 * HideAnimation, and each is ignored while m_animationIsRunning is set.
 */
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.swf;
using pumpkin.ui.controls;
using UnityEngine;
using GameRules;
using System;
using pumpkin.ui.styles;
using pumpkin.managers;

public class IngameSavePanel : GuiUniSWF
{
	private const string m_ingameSavePanelClipName = "Swf/Ingame/IngamePanels.swf:IngameSavePanel";
	
	private MovieClip m_closeButton;
	
	private TwoStateButton m_saveButton;

    private MovieClip m_BGClip;

    /// <summary>
    /// Text input for the save name. It must have Update called every frame, and SaveButtonClick
    /// refuses an empty value.
    /// </summary>
    private LoginPageTextInput m_saveName;
	
	private TextField m_battleName;
	private TextField m_scenarioType;
	private TextField m_scenarioTitle;
	private TextField m_scenarioSubtitle;
	private TextField m_date;
	private TextField m_hour;
	private TextField m_turnTitle;
	private TextField m_turnNumber;

	/// <summary>
	/// Clock values captured by UpdatePanelInformation. SaveButtonClick passes these on, so the
	/// saved time is when the panel was opened, not when save was pressed.
	/// </summary>
	private int m_hourInt;
	private int m_minuteInt;
	private int m_dayInt;
	private int m_monthInt;
	private int m_yearInt;

	private ImgContainer m_logoImg;
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.IngameSavePanel;
	}
	
	/// <summary>
	/// CreateUI runs first so that m_root and all child references exist before base.Load runs.
	/// </summary>
	public override void Load()
    {
		CreateUI ();
		base.Load();
	}
	
	/// <summary>
	/// Removes the three listeners that CreateUI added with addEventListener: close click, close
	/// mouse-down and background click.
	/// </summary>
	public override void Unload()
    {
		m_closeButton.removeEventListener (MouseEvent.CLICK, CloseButtonClick);
		m_closeButton.removeEventListener (MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
        m_BGClip.removeEventListener (MouseEvent.CLICK, BGMouseUp);
    }
	
	private void CreateUI()
    {
		// The panel starts hidden, and DisplaySavePanel is what shows it.
		m_root = new WBMovieClipOptimized (m_ingameSavePanelClipName);
		GUIManager.Instance.AddDisplayObject (m_root, (int)UniSWFDepth.IngameSavePanel, false);
		m_root.visible = false;
		// Puts the left edge 512 units left of the stage centre. For example, a stage width of
		// 1920 gives x = 960 - 512 = 448.
		m_root.x = GetStage ().stageWidth * 0.5f - 512f;
        TextField title = m_root.getChildByName<TextField>("title");
        // The title and the save button label use the same localized key, both uppercased.
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIOM006").ToUpper();
		
		m_closeButton = m_root.getChildByName<MovieClip>("closeButton");
		// Frame 1 is the released look. CloseButtonMouseDown switches to frame 2, and
		// CloseButtonClick and StageUp return to frame 1.
		m_closeButton.gotoAndStop(1);
		m_closeButton.addEventListener (MouseEvent.CLICK, CloseButtonClick);
		m_closeButton.addEventListener (MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);

        m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
        m_BGClip.addEventListener (MouseEvent.CLICK, BGMouseUp);

        m_saveButton = new GenericColoredTwoStateButton(
            m_root.getChildByName<MovieClip>("saveButton"),
            "WBHBA/generic_buttons_icons/",
            "White_Save_Icon",
            SaveButtonClick,
            PortalHelper.Instance.ValidateColor,
            LocalstringManager.Instance.GetLocalstring("WB000TRAIOM006").ToUpper(), "_medium");

        MovieClip textInputClip = (m_root.getChildByName("saveTitle") as MovieClip);
        // The save name field starts with empty text, so the player must type a name before
        // SaveButtonClick will save.
        m_saveName = new LoginPageTextInput(m_root, textInputClip, TouchScreenKeyboardType.Default, string.Empty);

        m_battleName = m_root.getChildByName<TextField>("battleName");
		m_scenarioType = m_root.getChildByName<TextField>("scenarioType");
		m_scenarioTitle = m_root.getChildByName<TextField>("scenarioTitle");
		m_scenarioSubtitle = m_root.getChildByName<TextField>("scenarioSubtitle");
		m_date = m_root.getChildByName<TextField>("date");
		m_hour = m_root.getChildByName<TextField>("hour");
		m_turnTitle = m_root.getChildByName<TextField>("tourText");
		m_turnNumber = m_root.getChildByName<TextField>("tourNumber");
		m_logoImg = new ImgContainer(m_root.getChildByName<MovieClip>("logo"), false);
	}
	
	private void init(){
	}
	
	/// <summary>
	/// The fields are filled before ShowAnimation, so the panel never appears with stale text.
	/// </summary>
	public void DisplaySavePanel()
	{
		init ();
		UpdatePanelInformation ();
		ShowAnimation ();
	}
	
	/// <summary>
	/// The null check skips the forward until CreateUI has created the text input.
	/// </summary>
	private void Update()
    {
		if(m_saveName!=null)
			m_saveName.Update ();
	}
	
	private void CloseButtonMouseDown (CEvent mouseEvent)
	{
		m_closeButton.gotoAndStop (2);
	}
	
	private void CloseButtonClick (CEvent mouseEvent)
	{
		// Clicks during a show or hide animation are dropped, and the button keeps its pressed
		// frame until StageUp resets it.
		if(!m_animationIsRunning)
        {
			m_closeButton.gotoAndStop (1);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound ("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
			HideAnimation();
		}
	}
	
	private void SaveButtonClick(CEvent mouseEvent)
	{
		// The empty-name check comes before the animation guard, so the popup appears even
		// mid-animation. Nothing is saved and the panel stays open.
		if (m_saveName.GetTextFieldText () == string.Empty) {
			GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage 
						(
							LocalstringManager.Instance.GetLocalstring("WB000TRASYS045"), 
							LocalstringManager.Instance.GetLocalstring("WB000TRASYS044"), 
							false, true, false,
							null, null
					  	);
			return;
		} 

		if (!m_animationIsRunning) {
			GUIManager.Instance.m_soundGUIManager.PlayGUISound ("WBHBA/Sound/clic_menu_gen");
			// The saved timestamp and turn text are the values set by UpdatePanelInformation when
			// the panel was displayed, not values read now.
			SaveManager.Instance.SaveLocalGame (WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic (), m_saveName.GetTextFieldText (), m_hourInt, m_minuteInt, m_dayInt, m_monthInt, m_yearInt, m_turnNumber.text);
			HideAnimation ();
		}
	}


	/// <summary>
	/// Restores the close button's released frame so the pressed look from mouse-down does not
	/// persist, and forwards the event to the save button.
	/// </summary>
	public override void StageUp()
    {
		m_closeButton.gotoAndStop (1);
		m_saveButton.StageUp ();
	}
	
	/// <summary>
	/// A background click behaves like the close button, with the same sound and hide, but has no
	/// pressed frame to reset.
	/// </summary>
	private void BGMouseUp(CEvent mouseEvent)
	{
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
            HideAnimation();
        }
    }

    private void UpdatePanelInformation()
    {
		ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ();
        
		// Takes three characters from index 2 of BattleName, so it needs at least five characters
		// or Substring throws. For "ABCDEFG" the keys are "WB000TRABANCDE" and "WB000TRABAYCDE".
		m_battleName.text = LocalstringManager.Instance.GetLocalstring("WB000TRABAN" + scenarioLogic.BattleName.Substring(2,3)).ToUpper() + " " + LocalstringManager.Instance.GetLocalstring("WB000TRABAY" + scenarioLogic.BattleName.Substring(2,3));
		// Searches each parameter string for the ExcelId tail from index 5, and the first match
		// wins. The PORINF008 and PORINF009 lists share one label, and with no match a fixed
		// literal is shown.
		if(PortalHelper.Instance.ParametersData.GetParameterString(scenarioLogic.BattleName+"PORINF007",0).Contains (WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.ExcelId.Substring (5)))
			m_scenarioType.text = LocalstringManager.Instance.GetLocalstring("WB000TRASCT002");
		else if (PortalHelper.Instance.ParametersData.GetParameterString(scenarioLogic.BattleName+"PORINF008",0).Contains (WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.ExcelId.Substring (5))
			||PortalHelper.Instance.ParametersData.GetParameterString(scenarioLogic.BattleName+"PORINF009",0).Contains (WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.ExcelId.Substring (5)))
			m_scenarioType.text = LocalstringManager.Instance.GetLocalstring("WB000TRASCT001");
		else if (PortalHelper.Instance.ParametersData.GetParameterString(scenarioLogic.BattleName+"PORINF010",0).Contains (WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.ExcelId.Substring (5))) 
			m_scenarioType.text = LocalstringManager.Instance.GetLocalstring("WB000TRASCT003");
		else
			m_scenarioType.text = "No scenario type"; 			

        // For an ExcelId of "ABCDEFGH", Substring(3) is "DEFGH", which gives the keys
        // "WBCOMBDEFGH001" for the title and "WBCOMBDEFGH002" for the subtitle.
        m_scenarioTitle.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.ExcelId.Substring(3) + "001").ToUpper();
        m_scenarioSubtitle.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.ExcelId.Substring(3) + "002");
		
		// DateTime.Now is read once per field, and these values are what SaveButtonClick later
		// stores.
		m_hourInt = DateTime.Now.Hour;
		m_minuteInt = DateTime.Now.Minute;
		m_dayInt = DateTime.Now.Day;
		m_monthInt = DateTime.Now.Month;
		m_yearInt = DateTime.Now.Year;

		// Fills the localized template's "MM", "JJ" and "AAAA" placeholders. Month and day are
		// padded to two digits (3 becomes "03") and the year is written in full.
		m_date.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET016");
		m_date.text = m_date.text.Replace("MM",m_monthInt.ToString("D2"));
		m_date.text = m_date.text.Replace("JJ",m_dayInt.ToString("D2"));
		m_date.text = m_date.text.Replace("AAAA",m_yearInt.ToString());

		// Minutes are replaced first and padded to two digits, so 7 becomes "07".
		m_hour.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET015");
		m_hour.text = m_hour.text.Replace("MM",m_minuteInt.ToString("D2"));
		// For FR the hour stays in 24-hour form without padding, and any "AMPM" placeholder is
		// left as is.
		if(LocalstringManager.Instance.CurrentLanguage == LocalstringManager.SupportedLanguage.FR)
			m_hour.text = m_hour.text.Replace("HH",m_hourInt.ToString());
		else {
			// Converts to 12-hour form and replaces "AMPM" with a leading space. Hour 0 gives "12
			// AM", 9 gives "9 AM", 12 gives "12 PM" and 15 gives "3 PM".
			if (m_hourInt < 12)
				m_hour.text = m_hour.text.Replace ("HH", (m_hourInt == 0 ? 12 : m_hourInt).ToString ()).Replace ("AMPM", " AM");
			else
				m_hour.text = m_hour.text.Replace ("HH", (m_hourInt == 12 ? 12 : m_hourInt - 12).ToString ()).Replace ("AMPM", " PM");
		}

		m_turnTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIOM010");
		// Shows "current/end". This exact text is what SaveButtonClick passes to the save.
		m_turnNumber.text = WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().GetCurrentTurnDisplayed () + "/" + WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().GetScenarioEndTurnDisplayed ();
		// The logo is loaded from a folder named after the battle, with a file name built from the
		// player's faction.
		m_logoImg.AddImage (WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().BattleName + "/UniSWF/Pictos/", "Save_Icon_" + WBGameSceneManager.GetSceneManager ().m_scenarioManager.GetScenarioLogic ().ScenarioDatas.PlayerFaction.ToString (), true, false, false);
	}
}
