/*
 * Builds the panel where a username is typed and a country is picked from a scrolling list of flag
 * rows. Confirming creates, loads and saves a local profile, then hands control back to the splash
 * screen. CreateUI builds the panel, a separate background clip, the text input, the confirm
 * button and one row per entry of PortalHelper's country list, and preselects the country of the
 * current language. Update drives the scroll list while the panel is visible and drives the text
 * input on every call. DisplayPanel and HidePanel show or hide the panel and its background
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.utils;
using pumpkin.tweener;
using GameRules;
using UnityEngine;

public class ProfileCreationPanel : GuiUniSWF
{
	private const string m_modeChoicePanelClipName = @"Swf/HeadBar/HeadBarPanel.swf:ProfileCreationPanel";
	private const string m_countryLineClipName = @"Swf/HeadBar/HeadBarPanel.swf:CountryLine";
    private const string m_bgClipPanel = @"Swf/HeadBar/HeadBarPanel.swf:BackgroundModal";

    private WBMovieClipOptimized m_bg;
	
    private TwoStateButton m_confirmButton;
	private HeadBarPanel m_headBarPanel;
	private PortalSplashScreen m_portalSplashScreen;
	
	//tools
	private TextField m_usernameTextField;
	
	// Connection panel
	private ScenarioScrollList m_scrollList;
	private LoginPageTextInput m_usernameField;
	
	/// <summary>
	/// Pairs of country id and display name. Rows are added in list order, so the scroll list's
	/// ActualPosition indexes this list directly.
	/// </summary>
	private List<KeyValuePair<int, string>> m_countries;
	/// <summary>
	/// Rows created for the scroll list, kept so that UnloadCountryLines can release them.
	/// </summary>
	private List<WBMovieClipOptimized> m_countryLines = new List<WBMovieClipOptimized>();
	
	public ProfileCreationPanel() : base() {}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.ProfileCreation;
	}
	
	public override void Load()
	{
		CreateUI();
		base.Load();
	}
	
	public override void Unload()
	{
		// The background clip is added on its own in CreateUI, so it is released here separately
		// from m_root.
		GUIManager.Instance.UnloadDisplayObject(m_bg, false);
		
		UnloadCountryLines();
		
		base.Unload();
	}
	
	private void UnloadCountryLines()
	{
		foreach (WBMovieClipOptimized countryLine in m_countryLines)
        {
            UnloadMovieClip(countryLine);
        }
        // Clearing after unloading lets a repeated call, such as the one at the start of CreateUI,
        // run without unloading the same clips twice.
        m_countryLines.Clear();
	}
	
	/**
     * Build the profile creation panel interface
     * */
	private void CreateUI()
	{
		// Create main mock up clip
		m_root = new WBMovieClipOptimized(m_modeChoicePanelClipName);
		// Same centring as the options menu: x = stage width / 2 - 512.
		m_root.x = (GetStage().stageWidth * 0.5f) - (512);
		GUIManager.Instance.AddDisplayObject(m_root, 53, false);
		
		//background
        m_bg = new WBMovieClipOptimized(m_bgClipPanel);
        GUIManager.Instance.AddDisplayObject(m_bg, 52, false);
        
        // The background starts hidden while the panel itself is left visible. DisplayPanel shows
        // the background.
        m_bg.visible = false;
        m_root.visible = true;
		
		// Looked up here as a TextField, but OnCreationProfile replaces it with the inputText
		// child, and that child is what gets read.
		m_usernameTextField = m_root.getChildByName("usernameInput") as TextField;		
		m_usernameField = new LoginPageTextInput(m_root, m_root.getChildByName("usernameInput") as MovieClip, TouchScreenKeyboardType.Default, @"Type your username", false);
							
		// Confirm button
		m_confirmButton = new GenericColoredTwoStateButton(m_root.getChildByName("validateCreateProfile") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Validate_Icon", OnCreationProfile, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORGEN027").ToUpper(), "_medium");
		
		// The splash screen page is fetched once here, so that OnCreationProfile can call
		// GotoBattleChoice on it.
		m_portalSplashScreen  = (PortalSplashScreen)GUIManager.Instance.GetPage(UniSWFPageId.PortalSplashScreen);
		
		MovieClip clip = m_root.getChildByName("scrollListContainer") as MovieClip;
		m_scrollList = new ScenarioScrollList(clip.getChildByName<MovieClip>("scrollList"), 0,0, clip.getChildByName<MovieClip>("scrollBar"), ScrollList.ScrollListDirection.Vertical);
		
		UnloadCountryLines();
        m_countries = PortalHelper.Instance.GetCountriesList();
        foreach (KeyValuePair<int, string> countryInfo in m_countries)
        {
            var countryLine = new WBMovieClipOptimized(m_countryLineClipName);

            // The country id is zero-padded to three digits for the flag name. For example, id 7
            // gives "007" and the image "PORCOU007".
            CreateCountryLine(countryLine, countryInfo.Key.ToString("D3"), countryInfo.Value);
            m_scrollList.AddItem(countryLine, 0, ScrollList.ScrollListDirection.Vertical);

            m_countryLines.Add(countryLine);
        }
		
		// Preselects the country of the current language; if none matches FindIndex gives -1, and
		// index 0 is then selected.
		m_scrollList.ActualPosition = Math.Max(0, m_countries.FindIndex(delegate(KeyValuePair<int, string> x) {
            return x.Key == LocalstringManager.GetCountryUID(LocalstringManager.Instance.CurrentLanguage);
        }));
		
		m_scrollList.PositionHasChanged = true;
		
		var usernameLabel = m_root.getChildByName("usernameLabel") as TextField;
		var titleLabel = m_root.getChildByName("createAccountLabel") as TextField;
		var countryLabel = m_root.getChildByName("countryLabel") as TextField;
		usernameLabel.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN041");
		titleLabel.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN026").ToUpper();
		countryLabel.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN044");
	}
	
	/// <summary>
	/// Fills one row: it loads the flag image from the WB000/flags/ folder and sets the country
	/// name text.
	/// </summary>
	private void CreateCountryLine(MovieClip newCountryline, string flagName, string text)
    {
        // Country image
        var countryImage = new ImgContainer(newCountryline.getChildByName("countryImage") as MovieClip, false);
        countryImage.AddImage("WB000/flags/", "PORCOU"+flagName, false, true);

        // Country text
        var countryText = newCountryline.getChildByName("text") as TextField;
        countryText.text = text;
    }
	
	/**
     * Event Handlers
     * */
    public void OnCreationProfile(CEvent mouseEvent)
    {
        // Any exception in this handler is caught and discarded. Steps that already ran, such as
        // saving the profile, are not undone.
        try
        {        
            if (!m_animationIsRunning)
            {
                GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

                m_usernameTextField = m_root.getChildByName("usernameInput").getChildByName("inputText") as TextField;
                var username = m_usernameTextField.text;

                // The selected row indexes m_countries, so the value kept is the country id, not
                // the row index. For example, selecting a row holding (33, name) passes 33.
                var countryPosition = m_countries.ElementAt(m_scrollList.ActualPosition).Key;

                // An empty username does nothing: no profile is created and the panel stays open.
                if (!string.IsNullOrEmpty(username))
                {
                    GameRules.WBProfile newUserProfile = WBProfileManager.Instance.CreateLocalProfile(username, countryPosition);
                    WBProfileManager.Instance.LoadProfile(newUserProfile);
                    WBProfileManager.Instance.SaveCurrentProfile();
					                   
                    // GotoBattleChoice opens the next pages only if the splash animation has
                    // started and has not already launched them.
                    m_portalSplashScreen.GotoBattleChoice();
					HidePanel();
                }
                else
                {
                }
            }
        }
        catch (Exception)
        {
        }
    }
	
	
	public void Update()
	{
		// The scroll list only updates while the panel is visible, but the username input updates
		// whenever it exists.
		if(m_root != null && m_root.visible)
		{
			if(m_scrollList != null)
				m_scrollList.Update();
		}
		
		if(m_usernameField != null)
			m_usernameField.Update();
	}
	

	
	
	public void HidePanel()
	{
		// Hides the panel and its separate background together, the reverse of DisplayPanel.
		HideAnimation();
		HideMovieClip(m_bg);
	}
	
	public void DisplayPanel()
	{
		ShowAnimation();
		ShowMovieClip(m_bg);
	}	
	
	public override void ShowAnimation()
	{ 
		base.ShowAnimation();
	}
	
	/*
	 * OnStageResize
	 */
	public override void StageUp()
	{
        // Only the confirm button receives the resize hook.
        m_confirmButton.StageUp();
	}
}
