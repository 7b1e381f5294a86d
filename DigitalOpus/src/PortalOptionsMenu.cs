/*
 * Builds the portal options menu from a SWF clip and runs it: a set of localized buttons, where
 * each button opens another GUI page, calls a service or opens a web page, and then fades the menu
 * out. Load calls CreateUI to create m_root and every button wrapper, and DisplayPortalOptions
 * later reveals the menu with the inherited show animation. Every click handler does nothing while
 * m_animationIsRunning is set, and each one that acts calls HideAnimation. Clicks on the close
 * button and on the dark background clip both go to HidePortalOptions. Unload and StageUp pass
 * their calls on to the button wrappers.
 */
using System;
using System.Runtime;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.utils;
using pumpkin.tweener;
using UnityEngine;

public class PortalOptionsMenu : GuiUniSWF
{
	/// <summary>
	/// SWF asset path that CreateUI passes to WBMovieClipOptimized to build m_root.
	/// </summary>
	private const string m_portalOptionsPanelClipName = @"Swf/Portal/PortalPanels.swf:PortalOptionsMenu";
	
	/// <summary>
	/// Wrappers around named child clips of m_root. CreateUI is the only place that sets them, so
	/// Unload and StageUp need Load to have run first.
	/// </summary>
	private TwoStateButton m_closeButton;
	/// <summary>
	/// Child clip named blackBG. A click anywhere on it closes the menu, and Unload removes that
	/// listener.
	/// </summary>
	private MovieClip m_BGClip;
	private TwoStateButton m_accountButton;
	private TwoStateButton m_settingsButton;
	private TwoStateButton m_preferenceButton;
	private TwoStateButton m_helpButton;
	private TwoStateButton m_linkButton;
	private TwoStateButton m_creditButton;
	private TwoStateButton m_purchaseButton;
	private TwoStateButton m_codeButton;
	
	public PortalOptionsMenu() : base() {}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.PortalOptionsMenu;
	}
	
	public override void Load()
	{
		// m_root and every button already exist by the time base.Load runs.
		CreateUI();
		base.Load();
	}
	
	/**
     * Unload 
     * */
	public override void Unload()
	{
		// The base class unloads first, then each wrapper is unloaded and the background click
		// listener is detached.
		base.Unload();
		m_closeButton.Unload();
		m_accountButton.Unload();
		m_settingsButton.Unload();
		m_preferenceButton.Unload();
		m_helpButton.Unload();
		m_linkButton.Unload();
		m_creditButton.Unload();
		m_purchaseButton.Unload();
		m_BGClip.removeEventListener(MouseEvent.CLICK, HidePortalOptions);
	}
	
	/**
     * Build the options menu interface
     * */
	private void CreateUI()
	{
		Debug.Log("create option Menu");
		// Create main mock up clip
		m_root = new WBMovieClipOptimized(m_portalOptionsPanelClipName);		
		// The menu is registered with GUIManager but stays invisible until DisplayPortalOptions
		// runs ShowAnimation.
		GUIManager.Instance.AddDisplayObject(m_root, 60, false);
		m_root.visible = false;
		// Places the clip's point at x = 512 in the middle of the stage. For example, a stage
		// width of 1280 gives x = 640 - 512 = 128.
		m_root.x = (GetStage().stageWidth * 0.5f) - (512);
		
		var title = m_root.getChildByName<TextField>("title");
		title.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN046").ToUpper();
		
		// Account manager button
		var color = new Color(0.32f,0.32f,0.32f, 1.0f);
		var currButton = m_root.getChildByName<MovieClip>("accountButton");
		// Arguments are the host clip, an icon folder and icon name, the click handler, a
		// localized label and a suffix string. The same pattern repeats for each menu entry below.
		m_accountButton = new GenericTwoStateButton(currButton, "WBHBA/generic_buttons_icons/", "Black_Account_Icon", AccountButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN047"), "_large");
		// Tints the button's text child with the dark grey defined above (0.32 per channel, fully
		// opaque). The purchase and code buttons get no such tint.
		currButton.getChildByName("text").colorTransform = color;
		
		// Setting button
		currButton = m_root.getChildByName<MovieClip>("settingsButton");
		m_settingsButton = new GenericTwoStateButton(currButton, "WBHBA/generic_buttons_icons/", "Black_Settings_Icon", SettingsButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN048"), "_large");		
		currButton.getChildByName("text").colorTransform = color;
		
		// Pref button
		currButton = m_root.getChildByName<MovieClip>("preferenceButton");
		m_preferenceButton = new GenericTwoStateButton(currButton, "WBHBA/generic_buttons_icons/", "Black_Preferences_Icon", PreferenceButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN049"), "_large");		
		currButton.getChildByName("text").colorTransform = color;
		
		// Help button
		currButton = m_root.getChildByName<MovieClip>("helpButton");
		m_helpButton = new GenericTwoStateButton(currButton, "WBHBA/generic_buttons_icons/", "Black_Help_Icon", HelpButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN050"), "_large");		
		currButton.getChildByName("text").colorTransform = color;

        // Link button
        currButton = m_root.getChildByName<MovieClip>("linkButton");
        m_linkButton = new GenericTwoStateButton(currButton, "WBHBA/generic_buttons_icons/", "Black_Links_Icon", LinkButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN060"), "_large");
		currButton.getChildByName("text").colorTransform = color;
		
		// Credit button
		currButton = m_root.getChildByName<MovieClip>("creditButton");
		m_creditButton = new GenericTwoStateButton(currButton, "WBHBA/generic_buttons_icons/", "Black_Credits_Icon", CreditButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN052"), "_large");		
		currButton.getChildByName("text").colorTransform = color;
		
		// Purchase button
		currButton = m_root.getChildByName<MovieClip>("purchaseButton");
		// The purchase and code buttons pass null icon arguments and an empty suffix, unlike the
		// icon buttons above.
		m_purchaseButton = new GenericTwoStateButton(currButton, null, null, PurchaseButtonClick, LocalstringManager.Instance.GetLocalstring("WB000PORGEN072"), string.Empty);		

		//Code button
		currButton = m_root.getChildByName<MovieClip>("codeButton");
		m_codeButton = new GenericTwoStateButton(currButton, null, null, OnClickCode, LocalstringManager.Instance.GetLocalstring("WB000PORGEN061"), string.Empty);
		
		// close button
		m_closeButton = new TwoStateButton(m_root.getChildByName<MovieClip>("closeButton"), null, null, HidePortalOptions);
		m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
		m_BGClip.addEventListener(MouseEvent.CLICK, HidePortalOptions);
	}
	
	private void init()
	{
		
	}
		
	/// <summary>
	/// Public entry that opens the menu: it runs init, then the inherited show animation.
	/// </summary>
	public void DisplayPortalOptions()
	{
		init();
		ShowAnimation();
	}
	
	private void LateUpdate()
	{
	}
	
	/*
	 * Event handlers
	 */
	
	private void AccountButtonClick(CEvent mouseEvent)
	{		
		// Clicks are dropped while a show or hide transition runs, so a tap during the fade cannot
		// open a second page or restart the hide.
		if(!m_animationIsRunning)
		{	
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			// A logged-in user gets the account management page. Otherwise a localized popup
			// message is shown, and the menu hides in both cases.
			if(WBPhotonClient.Instance.IsLogged)
			{
				((PortalAccountManagementPanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalAccountManagementPanel)).DisplayAccountManagement();
			}
			else
			{
				GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(
					LocalstringManager.Instance.GetLocalstring("WB000PORGEN056"),
					LocalstringManager.Instance.GetLocalstring("WB000TRASYS005"),false, false, false, null, null);
			}			
			HideAnimation();
		}
	}
	
	public void OnClickCode(CEvent mouseEvent)
	{
		// Unlike the other handlers, this one starts the hide before it opens its target panel.
		if (!m_animationIsRunning) {	
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			HideAnimation();
			GUIManager.Instance.GetPage<CodeActivationPanel>(UniSWFPageId.CodeActivationPanel).DisplayCodePanel();
		}
	}	
	
	private void SettingsButtonClick(CEvent mouseEvent)
	{
		if(!m_animationIsRunning)
		{	
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");			
			GUIManager.Instance.GetPage<SettingsPanel>(UniSWFPageId.SettingsPanel).DisplaySettingsPanel();
			HideAnimation();
		}
	}
	
	
	private void PreferenceButtonClick(CEvent mouseEvent)
	{	
		if(!m_animationIsRunning)
		{	
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			// The page is fetched with the non-generic GetPage and cast, and OnLoadWindow is
			// called on it.
			var temp = (UserPrefPanel)GUIManager.Instance.GetPage(UniSWFPageId.UserPrefPanel);
			temp.OnLoadWindow();			
			HideAnimation();
		}
	}
	
	private void HelpButtonClick(CEvent mouseEvent)
	{	
		if(!m_animationIsRunning)
		{	
			// Logs an analytics event through WBFlurryManager, then opens the help web page in the
			// external browser with Application.OpenURL.
			WBFlurryManager.Instance.LogEvent("Link Manual", false, null);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			UnityEngine.Application.OpenURL("http://forum.example/forum/viewtopic.php?f=9&t=6547");
			HideAnimation();
		}
	}

    private void LinkButtonClick(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
            GUIManager.Instance.GetPage<ExternalLinksPanel>(UniSWFPageId.PortalExternalLinks).DisplayExternalLinksPanel();
            HideAnimation();
        }
    }

	
	private void CreditButtonClick(CEvent mouseEvent)
	{
		if(!m_animationIsRunning)
		{	
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			GUIManager.Instance.GetPage<PortalCreditsPanel>(UniSWFPageId.PortalCreditsPanel).DisplayCreditsPanel();
			HideAnimation();
		}
	}
	
	
	private void PurchaseButtonClick(CEvent mouseEvent)
	{	
		if(!m_animationIsRunning)
		{	
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			// Asks PurchasableContentManager to restore in-app purchases. The menu hides at once
			// without waiting for any result.
			PurchasableContentManager.Instance.RestoreIAP();
			HideAnimation();
		}
	}
	 
	
	
	private void HidePortalOptions(CEvent mouseEvent)
	{
		if(!m_animationIsRunning)
		{	
			// Plays the cancel/back sound here rather than the generic menu click that the other
			// buttons use.
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
			HideAnimation();
		}
	}
	
	/*
	 * OnStageResize
	 */
	 
	public override void StageUp()
	{
		// Passes the stage-resize hook on to each button wrapper in the same order that Unload
		// uses.
		m_closeButton.StageUp();
		m_accountButton.StageUp();
		m_settingsButton.StageUp();
		m_preferenceButton.StageUp();
		m_helpButton.StageUp();
		m_linkButton.StageUp();
		m_creditButton.StageUp();
		m_purchaseButton.StageUp();
	}
}
