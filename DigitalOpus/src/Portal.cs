/*
 * Drives the portal scene's loading as a per-frame state machine: Update advances UpdateInit one
 * step per frame until m_state reaches Done. The steps load parameters and the profile, optionally
 * show the splash screen, unload earlier scene pages and unused assets, load the portal pages,
 * then show the page named by PersistantSceneObjectHandler.pageToLoadOnPortal. For the splash page
 * the machine waits in WaitForPortalDone until StartLastMemoryClear is called from outside. A
 * second asset unload and an optional background preload then finish it. A static toggle shows
 * buttons that load local saves.
 */
using System.IO;
using System;
using UniSWF;
using UnityEngine;
using GameRules;
using LibUniSWF;
using System.Diagnostics;
public class Portal : MonoBehaviour 
{
    /// <summary>
    /// WaitForPortalDone has no case in UpdateInit, so the machine idles there until
    /// StartLastMemoryClear moves it on.
    /// </summary>
    public enum PortalLoadingState {
        None = 0,
        ParamLoadingInit,
        LoadAnimatedSplashScreen,
        ClearResources,
        WaitClearResources,
        ResourcesInit,
        ResourcesLoading,
        End,
        WaitForPortalDone,
        ClearResourcesAgain,
        PreloadBackgrounds,
        Done
    }

    #region Public Attributes
    #endregion
    
    #region Private Attributes
    private PortalLoadingState m_state = PortalLoadingState.None;
    private bool m_started = false;
    private string[] saveList = null;
    /// <summary>
    /// Identifier passed to the parameter loader, to sound initialisation and to portal page
    /// loading.
    /// </summary>
    private string m_portalExcelId="WB000";
    /// <summary>
    /// Shared by both unload phases. The waiting states treat null as finished.
    /// </summary>
    private AsyncOperation m_initClearResourcesAsyncOp = null;
    /// <summary>
    /// Static, so DisplaySaves toggles it for every Portal. While it is set, Update refreshes
    /// saveList and OnGUI draws it.
    /// </summary>
    private static bool m_displaySaveList = false;

    #endregion
    
    #region Accessors
    #endregion
    
    #region Unity Functions
    private void Start () 
    {
        UnityEngine.Debug.Log("Portal Start: " + PersistantSceneObjectHandler.Instance.pageToLoadOnPortal);
        PersistantSceneObjectHandler.Instance.DebugStartOn3D = true;
        // Update does nothing until this flag is set, so the state machine starts on the first
        // Update after Start.
        m_started = true;
        TransitionManager.Instance.LoadingScreenInstance.AddProgress(5, 0.1f);
    }
    
    #endregion
    
    #region Public Functions

    #endregion
    
    #region Private Functions
    private void InitParamLoader()
    {
        LocalstringManager.Instance.initPortal();
        ParametersDataLoader paramLoader=gameObject.AddComponent("ParametersDataLoader") as ParametersDataLoader;
        paramLoader.Initialize(m_portalExcelId);

    }
    private void InitProfile()
    {
        WBProfileManager.Instance.InitLoadProfile();
    }

	/// <summary>
	/// Reads the ParametersDataLoader that InitParamLoader added, so it must run after the
	/// ParamLoadingInit step.
	/// </summary>
	private void InitLoadAnimatedSplashScreen()
	{
		Portal portal = (FindObjectOfType(typeof(Portal)) as Portal);
		ParametersDataLoader paramLoader = portal.GetComponent<ParametersDataLoader>();
        GUIManager.Instance.InitializeSound(m_portalExcelId,paramLoader,true);
        GUIManager.Instance.LoadPage(UniSWFPageId.PortalSplashScreen, true, false); //sync
        PortalSplashScreen page = (PortalSplashScreen)GUIManager.Instance.GetPage(UniSWFPageId.PortalSplashScreen);
        page.DisplayPortalSplashScreen();
        if(PersistantSceneObjectHandler.Instance.m_fromSplashScreen)
        {
            LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
            loadingScreen.HideBlackBg();
        }

	}
    /// <summary>
    /// Splash pages are unloaded first so that UnloadUnusedAssets can free the assets they held.
    /// </summary>
    private void InitClearResources()
    {
        if(PersistantSceneObjectHandler.Instance.m_fromSplashScreen)
        {
            GUIManager.Instance.UnloadScenePages(UIPages.SplashScreen);
        }

        //Do unusued clean here after unloading prior scene pages
        m_initClearResourcesAsyncOp = Resources.UnloadUnusedAssets();
    }

    private void InitResources()
    {
        //Init other GUI pages here to reduce Time
        GUIManager.Instance.LoadScenePages(UIPages.Portal, m_portalExcelId);
    }

    /// <summary>
    /// The splash page and any page without its own case start the portal animation and wait. The
    /// scenario-choice and multiplayer pages are shown at once and go straight to the final memory
    /// clear. Every branch changes m_state, so the End step runs only once.
    /// </summary>
    private void InitEnd()
    {
        PersistantSceneObjectHandler.Instance.MultiplayerGame = false;
        LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
        loadingScreen.HideLoadingScreen();

        switch(PersistantSceneObjectHandler.Instance.pageToLoadOnPortal)
        {
            case UniSWFPageId.PortalSplashScreen:
               {
                    PortalSplashScreen page = (PortalSplashScreen)GUIManager.Instance.GetPage(UniSWFPageId.PortalSplashScreen);
                    page.StartPortalAnimation(this);
                    m_state = PortalLoadingState.WaitForPortalDone;
                } //StartLastMemoryClear() will be called by the splashScreen end portal animation event
                break;

            case UniSWFPageId.ScenarioChoicePanel: 
                {
                    ScenarioChoicePanel page = (ScenarioChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel);
                    page.DisplayScenarioChoice(GameRules.Entity.Battle.Current, PersistantSceneObjectHandler.Instance.battleMode,PersistantSceneObjectHandler.Instance.PlayerFaction);
                    StartLastMemoryClear();
                } //No Animation Displayed
                break;
				case UniSWFPageId.PortalMulti_MyGamePanel:
				{
					PortalMulti_MyGamePanel page = GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel) as PortalMulti_MyGamePanel;
					page.DisplayMyGamePanel(-1);
					StartLastMemoryClear();
				} break;
            default: //UniSWFPageId.PortalSplashScreen
                {
                    PortalSplashScreen page = (PortalSplashScreen)GUIManager.Instance.GetPage(UniSWFPageId.PortalSplashScreen);
                    page.StartPortalAnimation(this);
                    m_state = PortalLoadingState.WaitForPortalDone;
                } //StartLastMemoryClear() will be called by the splashScreen end portal animation event
                break;
        }
    }

    /// <summary>
    /// Collecting managed garbage first drops dead references that would otherwise keep assets
    /// loaded during UnloadUnusedAssets. This method is public because the splash animation's end
    /// event triggers it.
    /// </summary>
    public void StartLastMemoryClear()
    {
        System.GC.Collect();
        m_initClearResourcesAsyncOp = Resources.UnloadUnusedAssets();
        m_state = PortalLoadingState.ClearResourcesAgain;
    }

    /// <summary>
    /// Each call runs one step and sets the next state, so every step lands on its own frame; even
    /// None to ParamLoadingInit takes a frame.
    /// </summary>
    private void UpdateInit()
    {
        switch (m_state)
        {
            case PortalLoadingState.None:
                m_state = PortalLoadingState.ParamLoadingInit;
                break;
            case PortalLoadingState.ParamLoadingInit:
                InitParamLoader();
                InitProfile();
                m_state = PortalLoadingState.LoadAnimatedSplashScreen;
                break;
            case PortalLoadingState.LoadAnimatedSplashScreen:
                // The enum's zero value counts as the splash page too, so only an explicitly
                // different page skips the splash load.
                if (PersistantSceneObjectHandler.Instance.pageToLoadOnPortal == UniSWFPageId.PortalSplashScreen
                || (int)(PersistantSceneObjectHandler.Instance.pageToLoadOnPortal) == 0)
                {
                    InitLoadAnimatedSplashScreen();
                }
                m_state = PortalLoadingState.ClearResources;
                break;
            case PortalLoadingState.ClearResources:
                InitClearResources();
                m_state = PortalLoadingState.WaitClearResources;
                break;
            case PortalLoadingState.WaitClearResources:
                if (m_initClearResourcesAsyncOp == null || m_initClearResourcesAsyncOp.isDone)
                {
                    m_state = PortalLoadingState.ResourcesInit;
                }
                break;
            case PortalLoadingState.ResourcesInit:
                InitResources();
                m_state = PortalLoadingState.ResourcesLoading;
                break;
            case PortalLoadingState.ResourcesLoading:
                if (GUIManager.Instance.ScenePagesLoaded)
                {
                    m_state = PortalLoadingState.End;
                }
                break;
            case PortalLoadingState.End:
                {
                    InitEnd();
                    TransitionManager.Instance.LoadingScreenInstance.UpdateProgress(100,200f);

                    // Cleared here because InitLoadAnimatedSplashScreen and InitClearResources
                    // read it during this load, and it must not carry over to the next one.
                    PersistantSceneObjectHandler.Instance.m_fromSplashScreen = false;
                }

                break;
            case PortalLoadingState.ClearResourcesAgain:
                if (m_initClearResourcesAsyncOp == null || m_initClearResourcesAsyncOp.isDone)
                {
                    m_state = PortalLoadingState.PreloadBackgrounds;
                }
                break;
            case PortalLoadingState.PreloadBackgrounds:
                // Same rule as the splash step: backgrounds are preloaded only for the splash page
                // or the zero value.
                if (PersistantSceneObjectHandler.Instance.pageToLoadOnPortal == UniSWFPageId.PortalSplashScreen || (int)(PersistantSceneObjectHandler.Instance.pageToLoadOnPortal) == 0 )
                {
                    ResourceManager.Instance.LoadInitPortalResources();
                }
                m_state = PortalLoadingState.Done;
                break;
            default:
                break;
        }
    }

    void OnGUI()
    {
        if (m_displaySaveList)
        {
            // Buttons start at 15% of the screen height and step down by 5% each. Example: i = 2
            // gives y = 0.25 and a label starting "Save n3". Null entries are skipped but still
            // take up their slot.
            for (int i = 0; i < saveList.Length; i++)
            {
                if (saveList[i] != null)
                {
                    if (GUI.Button(GetRectFromRatio(new Rect(0.15f, 0.15f + i * 0.05f, 0.45f, 0.05f)), "Save n" + (i + 1) + " " + Path.GetFileNameWithoutExtension(saveList[i])))
                    {
                        SaveManager.Instance.LoadLocalGame(saveList[i]);

                    }
                }
            }
        }
    }

    public static void DisplaySaves()
    {
        m_displaySaveList = !m_displaySaveList;
    }

    void Update()
    {
        if (m_started && m_state != PortalLoadingState.Done)
        {
            UpdateInit();
        }
        // While the list is shown, a GUI sound plays and the save list is fetched again every
        // frame.
        if (m_displaySaveList)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0f);
            if (!m_displaySaveList)
                saveList = null;
            else
                saveList = SaveManager.Instance.GetLocalSaves();
        }
    }


    /// <summary>
    /// Turns screen ratios into pixels. Example on a 1000x800 screen: (0.15, 0.2, 0.45, 0.05)
    /// becomes (150, 160, 450, 40).
    /// </summary>
    public static Rect GetRectFromRatio(Rect ratioRect)
    {
        Rect o = new Rect(ratioRect);

        o.Set(GetAbsoluteWidth(ratioRect.xMin), GetAbsoluteHeight(ratioRect.yMin), GetAbsoluteWidth(ratioRect.width), GetAbsoluteHeight(ratioRect.height));
        return o;
    }
    public static float GetAbsoluteWidth(float widthRatio)
    {
        return widthRatio * Screen.width;
    }
    public static float GetAbsoluteHeight(float heightRatio)
    {
        return heightRatio * Screen.height;
    }
		
    #endregion
}
