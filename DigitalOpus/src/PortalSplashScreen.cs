/*
 * Shows the portal splash screen: a SWF clip centred on the stage and scaled to the stage height,
 * which waits for a tap before moving on. A click first checks the restriction date, then makes
 * sure a profile exists by loading one or by opening ProfileCreationPanel, and then calls
 * GotoBattleChoice. GotoBattleChoice acts only after StartPortalAnimation has run, and only once
 * per animation start. It opens the battle choice and head bar pages and fades this screen out.
 * When the fade ends, HideComplete removes and unloads the page and starts the stored Portal's
 * last memory clear.
 */
using System;
using System.Collections;
using System.Runtime;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.utils;
using pumpkin.tweener;
using UnityEngine;

public class PortalSplashScreen : GuiUniSWF
{
	private const string m_portalSplashScreenClipName = @"Swf/Portal/PortalSplashScreen.swf:PortalSplashScreen";
	
	private HeadBarPanel m_headBarPanel;
	private ProfileCreationPanel m_profileCreationPanel;
	
	/// <summary>
	/// m_portalAnimationStarted is set by StartPortalAnimation. m_portalGoToBattleLaunched makes
	/// GotoBattleChoice act at most once per start. CreateUI resets both flags.
	/// </summary>
	private bool m_portalAnimationStarted;
	private bool m_portalGoToBattleLaunched;
	
	/// <summary>
	/// Set by StartPortalAnimation. HideComplete calls StartLastMemoryClear on it and then drops
	/// the reference.
	/// </summary>
	private Portal m_portal;
			
	public PortalSplashScreen() : base() {}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.PortalSplashScreen;
	}
	
	public override void Load()
	{
		CreateUI();
		base.Load();
	}
	
	// Unload the page
	public override void Unload()
	{
		
		// Removes the click listener that CreateUI added to m_root.
		m_root.removeEventListener(MouseEvent.CLICK, MouseClickEvent);		
	}
	
	/**
     * Build the splash screen interface
     * */
	private void CreateUI()
	{
        // Any exception while the clip is built ends CreateUI early and skips the IAP start-up.
        // StartInitIAP has its own catch, so its failures cannot affect the UI built above.
        try
        {
		// Create main mock up clip
		m_root = new WBMovieClipOptimized(m_portalSplashScreenClipName);
		GUIManager.Instance.AddDisplayObject(m_root, 51, false);
		m_root.visible = false;

		m_root.addEventListener(MouseEvent.CLICK, MouseClickEvent);		

		// Puts the clip's origin at the centre of the stage.
		m_root.x = GetStage().stageWidth / 2;
		m_root.y = GetStage().stageHeight / 2;

       
        // NOTE
        // Quick change of the display
        // The animation will play first
        // and then a click will show the portal SetActive

        float size = m_root.getChildByName<MovieClip>("background").height;
        // Both axes use stage height divided by background height, so the background fills the
        // stage height and keeps its aspect ratio. For example, a stage height of 768 and a
        // background height of 1536 give a scale of 0.5 on both axes.
        m_root.scaleY = GetStage().stageHeight/size;
        m_root.scaleX = GetStage().stageHeight / size;
        // End NOTE



		m_portalAnimationStarted = false;
		m_portalGoToBattleLaunched = false;
		
		// The localized prompt lives in the text child of the touchScreenText clip.
		TextField text = ((m_root.getChildByName("touchScreenText") as MovieClip).getChildByName("text") as TextField);
		text.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN065");
        }
        catch (Exception)
        {
            return;
        }
        try
        {
        StartInitIAP();
        }
        catch (Exception)
        { }
    }
			
	/// <summary>
	/// Runs the four AndroidPurchaseSystem set-up calls in order. An exception skips the remaining
	/// calls and is discarded. The method is virtual, so a subclass can replace this start-up.
	/// </summary>
	public virtual void StartInitIAP()
	{
        try
        {
        AndroidPurchaseSystem.Instance.InitializeIAPSystem();
        AndroidPurchaseSystem.Instance.GetAllInfosFromGoogle();
        AndroidPurchaseSystem.Instance.InitializeAllScenarios();
        AndroidPurchaseSystem.Instance.GetAllLocalPurchasableContent();
        }
        catch (Exception)
        {
        }
	}	

	
	public void GotoBattleChoice()
	{	
		// The launched flag is set first, so a second click, or the call that ProfileCreationPanel
		// makes after it creates a profile, does nothing until the next StartPortalAnimation.
		if(m_portalAnimationStarted && !m_portalGoToBattleLaunched)
		{
			m_portalGoToBattleLaunched = true;
			WBFlurryManager.Instance.LogEvent("Portal Duration", true, null);
			BattleChoicePanel battleChoicePanel = ((BattleChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.BattleChoicePanel));
			battleChoicePanel.DisplayBattleChoice(false);
			
			m_headBarPanel = ((HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel));		
			m_headBarPanel.DisplayHeadBar();
			
			HidePortalSplashScreen();
			// Photon auto-connect starts only after the next pages are requested and the fade-out
			// has begun.
			WBPhotonClient.Instance.StartAutoConnect();
		}		
	}	
	
	public void MouseClickEvent(CEvent mouseEvent)
	{		
		// Once the restriction flag is set and the current time is past the restricted date, every
		// click only shows an error popup and returns.
		if(RestrictionManager.Instance.m_restrictDate && DateTime.Now > RestrictionManager.Instance.m_restrictedDateTime)
		{
			string message = "Wars and Battles demo version has expired.\nPlease contact us for more informations.";
			GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(message,false);
			return;
		}
		
		if(WBProfileManager.Instance.CurrentProfile==null)
		{
			// With no profile in memory, InitLoadProfile decides the path. A loaded profile goes
			// straight on, and otherwise the creation panel opens, whose confirm handler later
			// calls GotoBattleChoice itself.
			bool profileIsAvailable = WBProfileManager.Instance.InitLoadProfile();
			if(profileIsAvailable)
			{
				GotoBattleChoice();
			}			
			else
			{	
				m_profileCreationPanel = ((ProfileCreationPanel)GUIManager.Instance.GetPage(UniSWFPageId.ProfileCreation));
				m_profileCreationPanel.DisplayPanel();
			}
		}
		else
		{
			Debug.Log( "Country loaded: "+WBProfileManager.Instance.CurrentProfile.Country );
			GotoBattleChoice();
		}
	}
	
	
	/*
	 * Display 
	 */
	 
	public void DisplayPortalSplashScreen()
	{	
		GUIManager.Instance.m_ambientSound.PlayMusic("WB000/Sound/ambient/", "Portal_MainTheme", true);		
		GUIManager.Instance.m_ambientSound.SetState(AmbientSound.AmbientSoundState.Default);
		
		// After being shown, the clip is held on frame 1. It plays only when StartPortalAnimation
		// calls gotoAndPlay.
		ShowAnimation();
		            
        // NOTE
        // Quick change of the display
        // The animation will play first
        // and then a click will show the portal SetActive
        m_root.gotoAndStop(1);
        // End NOTE
        
	}
    public void StartPortalAnimation(Portal portal)
    {
		m_portalAnimationStarted = true;
		m_portalGoToBattleLaunched = false;
		m_portal = portal;
		// m_root is null after HideComplete, so a late call only updates the flags and the stored
		// portal.
		if(m_root != null) 
			m_root.gotoAndPlay(1);
	}
	 
	public override void ShowAnimation()
	{
		m_root.visible = true;
		// Alpha is already 1 before the tween to 1, so the screen appears at once. The tween only
		// fills m_transitionTime.
		m_root.alpha = 1.0f;
		GUIManager.AddTween(m_root, new Hashtable(){
				{"time",m_transitionTime},{"alpha",1},{"transition","easeOutCubic"}
		});	
	}
	 
	public void HidePortalSplashScreen()
	{
		HideAnimation();
	}	
	 
	public override void HideAnimation()
	{
		// Starts from full alpha and fades to 0 over m_transitionTime, then calls HideComplete.
		m_root.alpha = 1.0f;
		GUIManager.AddTween(m_root, new Hashtable(){
				{"time",m_transitionTime},{"alpha",0},{"transition","easeOutCubic"}
		}).OnComplete(HideComplete);	
	}	

	public override void HideComplete()
	{
		// Removes the clip from the stage, unloads this page through GUIManager and clears m_root,
		// which StartPortalAnimation checks for null.
		base.HideComplete();
		
		Stage stage = GetStage();		
		stage.removeChild (m_root);
		GUIManager.Instance.UnloadPage(UniSWFPageId.PortalSplashScreen);	
		m_root = null;
		
		if(m_portal != null)
		{
			m_portal.StartLastMemoryClear();
			m_portal = null;
		}
	}
}
