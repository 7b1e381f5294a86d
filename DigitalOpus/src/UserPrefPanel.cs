/*
 * Shows a settings pop-up with three on/off options (camera 2D/3D, terrain widget, pop-ups) and
 * two three-choice radio lists (grid, objectives). CreateUI builds the clip and its controls.
 * OnLoadWindow then copies the saved values from PlayerPrefs and the current profile into the
 * controls and into pending fields, and plays the show animation. The toggle and radio handlers
 * change only those pending fields, so nothing is stored until OnConfirmPref writes them to
 * PlayerPrefs and the profile. Close, background click and confirm each end with HideAnimation.
 */
using UnityEngine;
using System;
using pumpkin.events;
using pumpkin.text;
using pumpkin.display;
using pumpkin.tweener;

public class UserPrefPanel : GuiUniSWF
{

	private const string m_userUserPrefPanel = "Swf/PopUp/PopUp.swf:UserPrefPanel";

	private MovieClip m_BGClip;
	
	private TwoStateButton m_confirmButton;
	private TwoStateButton m_resetTutoButton;
	private TwoStateButton m_closeButton;
	
	/// <summary>
	/// Pending check box values. OnLoadWindow sets them from the saved prefs, and they are written
	/// back only on confirm.
	/// </summary>
	private bool m_terrainToggle;
	private bool m_cameraToggle;
	private bool m_popupToggle;
	
	/// <summary>
	/// Choice ids taken from the radio lists and stored in the profile as bytes on confirm.
	/// </summary>
	private int m_gridState;
	private int m_objectivesState;
	
	private WBCheckBox m_cameraCheckBox;
	private WBCheckBox m_popupCheckBox;
	private WBCheckBox m_terrainCheckBox;
	private RadioList m_radioListGrid;
	private RadioList m_radioListObjectives;
	
	/// <summary>
	/// True when the camera pref read 3D, or was unset, at window load. It lets confirm log the 2D
	/// event only when the setting moves from 3D to 2D.
	/// </summary>
	private bool m_flurry2DEventPossible;

	public UserPrefPanel()
	{
	}
	
	public override UniSWFPageId GetUniSWFPageId ()
	{
		return UniSWFPageId.UserPrefPanel;
	}
	
	public override void Load ()
	{
		CreateUI();
		base.Load();
	}
	
	/// <summary>
	/// Detaches the background listener and unloads the three buttons after the base unload.
	/// </summary>
	public override void Unload()
	{
		base.Unload();
		m_BGClip.removeEventListener(MouseEvent.CLICK, BGMouseUp);
		m_closeButton.Unload();
		m_confirmButton.Unload();
		m_resetTutoButton.Unload();
	}
	
	private void CreateUI()
	{
		// InitLoadProfile is called when no profile is current, because the handlers below read
		// CurrentProfile.
		if(WBProfileManager.Instance.CurrentProfile == null)
			WBProfileManager.Instance.InitLoadProfile();
		
		m_root = new WBMovieClipOptimized(m_userUserPrefPanel);
		
		// Places the clip's origin 512 left of the stage centre; for example, a stage width of
		// 1280 gives x = 640 - 512 = 128.
		m_root.x = GetStage().stageWidth * 0.5f-512;
		GUIManager.Instance.AddDisplayObject(m_root, 62, false);
	
		// Clicking the dark background closes the panel in the same way as the close button (see
		// BGMouseUp).
		m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
		m_BGClip.addEventListener(MouseEvent.CLICK, BGMouseUp);
		
		m_root.visible = true;
		
		MovieClip toggleMap = m_root.getChildByName("toggleMap") as MovieClip;
		
		TextField txtTitle = m_root.getChildByName("txtTitle") as TextField;
		TextField txtCamera = m_root.getChildByName("txtCamera") as TextField;
		TextField txtTerrain = m_root.getChildByName("txtTerrain") as TextField;
		TextField txtPopup = m_root.getChildByName("txtPopup") as TextField;
		TextField txtGrid = m_root.getChildByName("txtGrid") as TextField;
		TextField txtObjectives = m_root.getChildByName("txtObjectives") as TextField;
		
		// These labels are set again in OnLoadWindow, so the strings are fetched afresh each time
		// the window opens.
		txtTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET004").ToUpper();
		txtCamera.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET005");
		txtTerrain.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET009");
		txtPopup.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET008");
		txtGrid.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET006");
		txtObjectives.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET007");
		
		TextField txtFalse = (toggleMap.getChildByName("textFalse") as TextField);
		TextField txtTrue = (toggleMap.getChildByName("textTrue") as TextField);
		txtFalse.text = "2D";
		txtTrue.text = "3D";
		
		// Each check box calls its handler on click, and the handler flips the pending bool
		// instead of reading the box. The two stay in step only because OnLoadWindow sets both
		// from the same pref.
		m_cameraCheckBox = new WBCheckBox(toggleMap,null,null,OnCameraToggle);
		
		MovieClip toggleTerrain = m_root.getChildByName("toggleTerrain") as MovieClip;
		
		TextField txtFalseTerrain = (toggleTerrain.getChildByName("textFalse") as TextField);
		TextField txtTrueTerrain = (toggleTerrain.getChildByName("textTrue") as TextField);
		txtTrueTerrain.text = "On";
		txtFalseTerrain.text = "Off";
		
		m_terrainCheckBox = new WBCheckBox(toggleTerrain,null,null,OnTerrainToggle);
		
		MovieClip togglePopup = m_root.getChildByName("togglePopup") as MovieClip;
		
		TextField txtFalsePopup = (togglePopup.getChildByName("textFalse") as TextField);
		TextField txtTruePopup = (togglePopup.getChildByName("textTrue") as TextField);
		txtTruePopup.text = "On";
		txtFalsePopup.text = "Off";
		
		m_popupCheckBox = new WBCheckBox(togglePopup,null,null,OnPopupToggle);
		
		MovieClip buttonGrid =  m_root.getChildByName("buttonGrid") as MovieClip;
		// Each list gets three labels. The list's CurrentChoiceId is what gets stored as the grid
		// or objectives value, so the label order fixes which id means which option.
		m_radioListGrid=new RadioList(buttonGrid,OnGridRadioList,new String[3]{LocalstringManager.Instance.GetLocalstring("WB000TRASET012"), LocalstringManager.Instance.GetLocalstring("WB000TRASET010"), LocalstringManager.Instance.GetLocalstring("WB000TRASET011")});
		
		MovieClip buttonObjectives = m_root.getChildByName("buttonObjectives") as MovieClip;
		m_radioListObjectives=new RadioList(buttonObjectives,OnObjectivesRadioList,new String[3]{LocalstringManager.Instance.GetLocalstring("WB000TRASET013"), LocalstringManager.Instance.GetLocalstring("WB000TRASET010"), LocalstringManager.Instance.GetLocalstring("WB000TRASET014")});
		
		m_radioListGrid.SetLinkedRadioList(new RadioList[1]{m_radioListObjectives});
		m_radioListObjectives.SetLinkedRadioList(new RadioList[1]{m_radioListGrid});
		
		m_confirmButton = new GenericColoredTwoStateButton(m_root.getChildByName("confirmButton") as MovieClip, 
											   "WBHBA/generic_buttons_icons/", "White_Validate_Icon", OnConfirmPref, PortalHelper.Instance.ValidateColor, 
											   LocalstringManager.Instance.GetLocalstring("WB000TRASYS043").ToUpper(), "_medium");
		
		m_closeButton = new TwoStateButton(m_root.getChildByName("closeButton") as MovieClip, 
								            null, null, OnClose);
		
		m_resetTutoButton = new GenericColoredTwoStateButton(m_root.getChildByName("resetTuto") as MovieClip, 
								            "WBHBA/generic_buttons_icons/", "White_Refresh_Icon", OnResetTuto, PortalHelper.Instance.CancelColor, 
											LocalstringManager.Instance.GetLocalstring("WB000TRASET017"), "_medium");
	}
	
	/// <summary>
	/// Clears the profile's completed tutorials right away, without waiting for confirm, then
	/// closes the panel and shows a message pop-up.
	/// </summary>
	public void OnResetTuto(CEvent mouseEvent)
	{
		//MAIN BUTTON CLICK SOUND
		if(m_animationIsRunning) return;
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		WBProfileManager.Instance.CurrentProfile.TutorialsDone.Clear();
		
				HideAnimation();
		GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASET019"), LocalstringManager.Instance.GetLocalstring("WB000TRASET018"),
													   false,true,false,null,
													   null);
	}

	/// <summary>
	/// Needs the controls built in CreateUI, so it must run after Load. A missing pref key reads as
	/// 1, so camera 3D, terrain and pop-ups default to on.
	/// </summary>
	public void OnLoadWindow()
	{
		if(WBProfileManager.Instance.CurrentProfile != null)
		{
			m_cameraCheckBox.SetActivation(1 == PlayerPrefs.GetInt("com.warsandbattles.Camera3D", 1));
			m_cameraToggle = 1 == PlayerPrefs.GetInt("com.warsandbattles.Camera3D", 1);
			// Records whether the camera was 3D when the window opened, for the 2D event check in
			// OnConfirmPref.
			m_flurry2DEventPossible = 1 == PlayerPrefs.GetInt("com.warsandbattles.Camera3D", 1);
		}
		
		if(WBProfileManager.Instance.CurrentProfile != null)
		{
			bool activTerrain = 1 == PlayerPrefs.GetInt("com.warsandbattles.WidgetTerrain", 1);
			m_terrainCheckBox.SetActivation(activTerrain);
			m_terrainToggle = activTerrain;
		}
		
		if(WBProfileManager.Instance.CurrentProfile != null)
		{
			bool activPopup = 1 == PlayerPrefs.GetInt("com.warsandbattles.Popup", 1);
			m_popupCheckBox.SetActivation(activPopup);
			m_popupToggle = activPopup;
		}
		
		// The stored grid and objectives values go to the radio lists and into the pending states,
		// so confirming without changes writes them back unchanged.
		m_radioListGrid.SetFirstText(WBProfileManager.Instance.CurrentProfile.Grid);
		m_gridState = WBProfileManager.Instance.CurrentProfile.Grid;
		m_radioListObjectives.SetFirstText(WBProfileManager.Instance.CurrentProfile.Objectives);
		m_objectivesState = WBProfileManager.Instance.CurrentProfile.Objectives;
		
		TextField txtTitle = m_root.getChildByName("txtTitle") as TextField;
		TextField txtCamera = m_root.getChildByName("txtCamera") as TextField;
		TextField txtTerrain = m_root.getChildByName("txtTerrain") as TextField;
		TextField txtPopup = m_root.getChildByName("txtPopup") as TextField;
		TextField txtGrid = m_root.getChildByName("txtGrid") as TextField;
		TextField txtObjectives = m_root.getChildByName("txtObjectives") as TextField;
		
		txtTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET004").ToUpper();
		txtCamera.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET005");
		txtTerrain.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET009");
		txtPopup.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET008");
		txtGrid.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET006");
		txtObjectives.text = LocalstringManager.Instance.GetLocalstring("WB000TRASET007");
		
		ShowAnimation();
	}
	
	public void OnClose(CEvent mouseEvent)
	{
		// Clicks are ignored while a show or hide animation runs. The same guard appears in
		// OnResetTuto, BGMouseUp and OnConfirmPref.
		if(m_animationIsRunning) return;
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
		HideAnimation();
	}
	
	private void BGMouseUp(CEvent mouseEvent)
	{
		if(m_animationIsRunning) return;
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
		HideAnimation();
	}
	
	public void OnConfirmPref(CEvent mouseEvent)
	{
		if(m_animationIsRunning) return;
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		// Each bool is written to PlayerPrefs as 1 or 0 and mirrored in the profile. The profile
		// is saved only after all five values are set.
		PlayerPrefs.SetInt("com.warsandbattles.Camera3D", m_cameraToggle?1:0);
		WBProfileManager.Instance.CurrentProfile.Camera3D = m_cameraToggle;
		PlayerPrefs.SetInt("com.warsandbattles.WidgetTerrain", m_terrainToggle?1:0);
		WBProfileManager.Instance.CurrentProfile.WidgetTerrain = m_terrainToggle;
		PlayerPrefs.SetInt("com.warsandbattles.Popup", m_popupToggle?1:0);
		WBProfileManager.Instance.CurrentProfile.Popup = m_popupToggle;
		WBProfileManager.Instance.CurrentProfile.Objectives = (byte)m_objectivesState;
		WBProfileManager.Instance.CurrentProfile.Grid = (byte)m_gridState;
		
		WBProfileManager.Instance.SaveCurrentProfile();
		
		// This reads the pref that was just written, so the event fires only if the camera was 3D
		// at open and is now 2D. For example, opening with 1, toggling once and confirming writes
		// 0 and logs the event.
		if(m_flurry2DEventPossible && PlayerPrefs.GetInt("com.warsandbattles.Camera3D", 1) == 0)
		{
			WBFlurryManager.Instance.LogEvent("Settings 2D chosen",false);
		}
		
		HideAnimation();
	}
	
	/// <summary>
	/// Copies the list's current choice id into the pending grid state, which is stored only on
	/// confirm.
	/// </summary>
	public void OnGridRadioList(CEvent mouseEvent)
	{
		Debug.Log("Grid: "+m_radioListGrid.CurrentChoiceId);
		m_gridState = m_radioListGrid.CurrentChoiceId;
	}
	
	public void OnObjectivesRadioList(CEvent mouseEvent)
	{
		m_objectivesState = m_radioListObjectives.CurrentChoiceId;
	}
	
	/// <summary>
	/// Each click flips the pending value, so an even number of clicks leaves it as it was loaded.
	/// </summary>
	public void OnPopupToggle(CEvent mouseEvent)
	{
		m_popupToggle = !m_popupToggle;
	}
	
	public void OnCameraToggle(CEvent mouseEvent)
	{
		m_cameraToggle = !m_cameraToggle;
	}
	
	public void OnTerrainToggle(CEvent mouseEvent)
	{
		m_terrainToggle = !m_terrainToggle;
	}
	
	/// <summary>
	/// Forwards the stage-up event to the three buttons.
	/// </summary>
	public override void StageUp ()
	{
		m_confirmButton.StageUp();
		m_resetTutoButton.StageUp();
		m_closeButton.StageUp();
	}
}
