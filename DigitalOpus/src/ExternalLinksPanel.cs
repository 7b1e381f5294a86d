/*
 * Builds and runs a portal panel of external links: a title, four square buttons (website, policy,
 * forum, support), two colored social buttons (Facebook, Twitter), a close button and a clickable
 * backdrop. Load calls CreateUI, which loads the panel clip, wires every button to a handler and
 * fills the labels from LocalstringManager. Each link handler plays a click sound, and most also
 * log an event through WBFlurryManager, before handing a URL to Application.OpenURL. Closing, by
 * the button or the backdrop, runs HideAnimation. StageUp and Unload forward to every button
 * wrapper, so Load must run before either.
 */
using System;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

public class ExternalLinksPanel : GuiUniSWF
{
    /// <summary>
    /// Asset path passed to WBMovieClipOptimized in CreateUI to build m_root.
    /// </summary>
    private const string m_externalLinksPanel = "Swf/Portal/PortalPanels.swf:ExternalLinks";
    /// <summary>
    /// Backdrop clip; CreateUI adds BGMouseUp to its CLICK event and Unload removes that same
    /// listener, so the two calls must stay paired.
    /// </summary>
    private MovieClip m_BGClip;

    /// <summary>
    /// Wrappers built in CreateUI around named child clips of m_root; each also gets StageUp and
    /// Unload calls, so a new button needs adding in all three places.
    /// </summary>
    private TwoStateButton m_closeButton;
    private GenericColoredTwoStateButton m_facebookButton;
    private GenericColoredTwoStateButton m_twitterButton;
    private GenericTwoStateButton m_supportButton;
    private GenericTwoStateButton m_forumButton;
    private GenericTwoStateButton m_wnbButton;
    private GenericTwoStateButton m_policyButton;
    
    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PortalExternalLinks;
    }

    /// <summary>
    /// m_root and every button field are assigned here, before base.Load runs.
    /// </summary>
    public override void Load()
    {
        CreateUI();

        base.Load();
    }

    /// <summary>
    /// Every field released here is assigned only in CreateUI, so calling Unload before Load would
    /// dereference null fields.
    /// </summary>
    public override void Unload()
    {
        base.Unload();

        m_BGClip.removeEventListener(MouseEvent.CLICK, this.BGMouseUp);
        m_forumButton.Unload();
        m_policyButton.Unload();
        m_supportButton.Unload();
        m_wnbButton.Unload();
        m_closeButton.Unload();
        m_facebookButton.Unload();
        m_twitterButton.Unload();
    }

    public void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_externalLinksPanel);
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.PortalExternalLinks, false);
        
        // Nothing in this class sets visible back to true, so showing the panel is left to
        // ShowAnimation, called from DisplayExternalLinksPanel.
        m_root.visible = false;
        // Puts the left edge 512 units left of stage center: a 1280-wide stage gives x = 640 - 512
        // = 128.
        m_root.x = GetStage().stageWidth * 0.5f - 512f;
        
        MovieClip closeButtonClip = m_root.getChildByName("btnClose") as MovieClip;
        m_closeButton = new TwoStateButton(closeButtonClip, String.Empty, String.Empty, this.OnClickClose, null);

        // The four square buttons share one icon folder and the "_square" suffix; they differ only
        // in child clip name, icon and click handler.
        m_wnbButton = new GenericTwoStateButton(m_root.getChildByName<MovieClip>("btnWNB"), "WBHBA/generic_buttons_icons/", "Black_WnB_Icon", this.OnClickWNB, null, "_square");
        m_policyButton = new GenericTwoStateButton(m_root.getChildByName<MovieClip>("btnPolicy"), "WBHBA/generic_buttons_icons/", "Black_Policy_Icon", this.OnClickPolicy, null, "_square");
        m_forumButton = new GenericTwoStateButton(m_root.getChildByName<MovieClip>("btnForum"), "WBHBA/generic_buttons_icons/", "Black_Forum_Icon", this.OnClickForum, null, "_square");
        m_supportButton = new GenericTwoStateButton(m_root.getChildByName<MovieClip>("btnSupport"), "WBHBA/generic_buttons_icons/", "Black_Support_Icon", this.OnClickSupport, null, "_square");

        MovieClip facebookButton = m_root.getChildByName("btnFacebook") as MovieClip;
        // The colored buttons take a tint and a fixed uppercase label in place of the null the
        // square buttons get, plus the "_large" suffix.
        m_facebookButton = new GenericColoredTwoStateButton(facebookButton, "WBHBA/generic_buttons_icons/", "White_Facebook_Icon", this.OnClickFacebook, new Color(0.1216f, 0.2549f, 0.5412f), "FACEBOOK", "_large");
        
        MovieClip twitterButton = m_root.getChildByName("btnTwitter") as MovieClip;
        m_twitterButton = new GenericColoredTwoStateButton(twitterButton, "WBHBA/generic_buttons_icons/", "White_Twitter_Icon", this.OnClickTwitter, new Color(0.2313f, 0.6627f, 0.8667f), "TWITTER", "_large");

        m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
        m_BGClip.addEventListener(MouseEvent.CLICK, this.BGMouseUp);
        
        TextField titleText = m_root.getChildByName<TextField>("titleText");
        // Only the title is uppercased; the four button captions keep the case the localized
        // string has.
        titleText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN060").ToUpper();
        
        titleText = m_root.getChildByName<TextField>("textWNB");
        titleText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN063");
        
        titleText = m_root.getChildByName<TextField>("textSupport");
        titleText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN085");
        
        titleText = m_root.getChildByName<TextField>("textForum");
        titleText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN062");
        
        titleText = m_root.getChildByName<TextField>("textPolicy");
        titleText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN087");
    }

    /// <summary>
    /// Chooses the policy page by current language.
    /// </summary>
    private void OnClickPolicy(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        // Only FR gets its own page; US and every other language fall to the default branch.
        switch (LocalstringManager.Instance.CurrentLanguage)
        {
            case LocalstringManager.SupportedLanguage.FR:
                Application.OpenURL("http://game-portal.example/fr/politique-de-confidentialite/");
                break;

            case LocalstringManager.SupportedLanguage.US:
            default:
                Application.OpenURL("http://game-portal.example/en/privacy-policy/");
                break;
        }
    }

    /// <summary>
    /// While a show or hide tween runs, backdrop clicks are ignored, so a click cannot restart
    /// HideAnimation mid-transition.
    /// </summary>
    private void BGMouseUp(CEvent mouseEvent)
    {
        if (m_animationIsRunning == true)
            return;

        GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
        this.HideAnimation();
    }

    /// <summary>
    /// Wired to m_closeButton in CreateUI; plays the cancel sound and starts the hide tween.
    /// </summary>
    public void OnClickClose(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
        this.HideAnimation();
    }

    public void OnClickCode(CEvent mouseEvent)
    {
        if (m_animationIsRunning == true)
            return;

        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        this.HideAnimation();
        ((CodeActivationPanel)GUIManager.Instance.GetPage(UniSWFPageId.CodeActivationPanel)).DisplayCodePanel();
    }
				
	/// <summary>
	/// The event is logged before the sound and the browser call; the forum, website and support
	/// handlers follow the same order.
	/// </summary>
	public void OnClickFacebook(CEvent mouseEvent)
	{
        WBFlurryManager.Instance.LogEvent("Link Facebook");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		Application.OpenURL("https://www.facebook.com/ExampleGamePage?fref=ts");
	}
				
	public void OnClickTwitter(CEvent mouseEvent)
	{
        WBFlurryManager.Instance.LogEvent("Link Twitter");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		Application.OpenURL("https://twitter.com/examplegamepage");
	}
				
	public void OnClickForum(CEvent mouseEvent)
	{
        WBFlurryManager.Instance.LogEvent("Link Forum");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		Application.OpenURL("http://game-portal.example/forum/");
	}

	public void OnClickWNB(CEvent mouseEvent)
	{
        // The logged name is "Link Website", not the handler's WNB label, so analytics reports
        // list it under that name.
        WBFlurryManager.Instance.LogEvent("Link Website");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		Application.OpenURL("http://game-portal.example/en/");
	}

	public void OnClickBF(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		Application.OpenURL("http://www.partner-studio.example/");
	}

	public void OnClickSupport(CEvent mouseEvent)
	{
        WBFlurryManager.Instance.LogEvent("Link Support");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
		Application.OpenURL("http://game-portal.example/forum/viewtopic.php?f=9&t=6548");
	}
    
    public void Update()
    {
    }

	/// <summary>
	/// Public entry point for opening the panel; it only starts the base class show animation.
	/// </summary>
	public void DisplayExternalLinksPanel()
	{
		this.ShowAnimation();
	}

    /// <summary>
    /// Runs the base StageUp first, then passes it to each of the seven button wrappers.
    /// </summary>
    public override void StageUp()
    {
        base.StageUp();
        m_closeButton.StageUp();
        m_facebookButton.StageUp();
        m_twitterButton.StageUp();
        m_supportButton.StageUp();
        m_forumButton.StageUp();
        m_policyButton.StageUp();
        m_wnbButton.StageUp();
    }
}
