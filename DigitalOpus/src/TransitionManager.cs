/*
 * Persistent singleton that shows the loading screen for a requested level and blocks new requests
 * while that load runs. LoadScene sets m_isLoading and hands the level name to
 * LoadingScreen.DisplayLoadingScreen. Update then polls the loading screen's AsyncOp and clears
 * the flag and the operation once it finishes. m_previousIsLoading remembers last frame's flag so
 * each change is logged once. The loading screen is always fetched from GUIManager rather than
 * cached.
 */
using UniSWF;
using UnityEngine;
using GameRules;
using LibUniSWF;
using System.Diagnostics;

public class TransitionManager : MonoBehaviour
{
    public enum TransitionType
    {
        Default = 0,
        InGame,
        OutGame,
        FirstLoad,
        Allies,
        Axe
    }

    #region Public Attributes
    #endregion

    #region Private Attributes
    private string m_levelToLoad;

    private bool m_isLoading = false;

    private bool m_previousIsLoading = false;

    #endregion

    #region Accessors
    #endregion

    #region Unity Functions
    private static TransitionManager m_instance = null;
    /// <summary>
    /// AddComponent in the Instance getter runs Awake right away, so the new manager is made
    /// persistent before it is returned.
    /// </summary>
    public void Awake()
    {
        DontDestroyOnLoad(this);

    }
    
    public static TransitionManager Instance
    {
        get
        {
            // The scene is not searched: the first access creates a new GameObject and later
            // accesses reuse it.
            if (m_instance == null)
            {
                GameObject go = new GameObject("TransitionManager");
                m_instance = go.AddComponent<TransitionManager>();
            }
            return m_instance;
        }

    }

    public LoadingScreen LoadingScreenInstance
    {
        get
        {
            return (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
        }
    }


    public void Update()
    {
        if (m_isLoading)
        {
            LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
            // If the loading screen never sets AsyncOp, m_isLoading stays true and every later
            // LoadScene request is ignored.
            if (loadingScreen.AsyncOp != null)
            {
                if (loadingScreen.AsyncOp.isDone)
                {
                    m_isLoading = false;
                    loadingScreen.AsyncOp = null;
                    UnityEngine.Debug.Log("m_isLoading set to false but : " + m_isLoading);
                }
            }
        }
        
        
        if (m_isLoading != m_previousIsLoading)
        {
            UnityEngine.Debug.Log("m_isLoading  switched to : " + m_isLoading);
        }
        
        m_previousIsLoading = m_isLoading;
        
    }
    
    #endregion

    #region Public Functions

    private void _LoadScene(TransitionType transitionType, bool tips = false)
    {
        LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
 
        // Only a FirstLoad transition tells the loading screen the load comes from the splash
        // screen.
        loadingScreen.DisplayLoadingScreen(m_levelToLoad,fromSplashScreen:(transitionType == TransitionType.FirstLoad));
    }

    public void HideLoadingScreen()
    {
        LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
        
        loadingScreen.HideLoadingScreen();
    }

    public void LoadScene(string level, TransitionType transitionType, bool tips = false)
    {
        UnityEngine.Debug.Log("LoadScene requested");
        // Requests made while a load is in progress are dropped rather than queued; only the log
        // line runs.
        if (m_isLoading == false)
        {
            UnityEngine.Debug.Log("LoadScene executing");
            m_isLoading = true;
            m_levelToLoad = level;
            
            _LoadScene(transitionType, tips);
            
        }
    }

    #endregion

    #region Private Functions

    #endregion
}
