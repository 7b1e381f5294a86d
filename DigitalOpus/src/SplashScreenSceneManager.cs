/*
 * Runs the splash sequence as a timed state machine driven by Update. Start loads the splash page,
 * begins the first logo's fade-in and flags the persistent scene object as coming from the splash
 * screen. Each frame, Update compares m_currentTime or the page's skip flags against the current
 * state, then calls the page to show or hide the next logo, switches state and resets the timer.
 * Once the last logo is hiding and the fade wait has passed, LaunchPortal hides the black border
 * and shows the "Portal" loading screen.
 */
using UnityEngine;

public class SplashScreenSceneManager : MonoBehaviour
{
  /// <summary>
  /// Current step of the sequence. Start sets it, and after that only Update and the two launch
  /// methods change it.
  /// </summary>
  private SplashScreenSceneManager.SplashScreenState m_currentState;
  public float m_logoDelay = 0.5f;
  public float m_torletixAppearFadeTime = 1.4f;
  public float m_torletixDissappearFadeTime = 0.35f;
  public float m_valriLiaAppearFadeTime = 1.6f;
  public float m_valriLiaDissappearFadeTime = 0.7f;
  public float m_fadeTime = 0.33f;
  /// <summary>
  /// Seconds spent in the current state, reset to zero on every transition.
  /// </summary>
  private float m_currentTime;

  private void Start()
  {
    GUIManager.Instance.LoadScenePages(UIPages.SplashScreen, (string[]) null);
    this.m_currentState = SplashScreenSceneManager.SplashScreenState.TorletixLogoDisplayed;
    this.m_currentTime = 0.0f;
    SplashScreen page = GUIManager.Instance.GetPage(UniSWFPageId.SplashScreen) as SplashScreen;
    page.DisplayTorletixLogo(this.m_torletixAppearFadeTime);
    PersistantSceneObjectHandler.Instance.m_fromSplashScreen = true;
  }

  private void Update()
  {
    SplashScreen splashScreen1 = GUIManager.Instance.GetPage(UniSWFPageId.SplashScreen) as SplashScreen;
    // Until the page exists the sequence waits, and the timer does not advance either.
    if (splashScreen1 == null)
      return;
    if (this.m_currentState == SplashScreenSceneManager.SplashScreenState.TorletixLogoDisplayed)
    {
      // With the defaults, the first logo is left after 1.4 + 0.5 = 1.9 seconds, or sooner when
      // the page sets its skip flag.
      if (splashScreen1.m_skipTorletixLogoRequested || this.m_currentTime > this.m_torletixAppearFadeTime + this.m_logoDelay)
      {
        splashScreen1.DisplayDorlaDorLogo(this.m_valriLiaAppearFadeTime, this.m_torletixDissappearFadeTime);
        this.m_currentState = SplashScreenSceneManager.SplashScreenState.ValriLiaLogoDisplayed;
        this.m_currentTime = 0.0f;
      }
    }
    else if (this.m_currentState == SplashScreenSceneManager.SplashScreenState.ValriLiaLogoDisplayed)
    {
      // With the defaults, the second logo stays 1.6 + 0.5 = 2.1 seconds unless skipped.
      if (splashScreen1.m_skipBfLogoRequested || this.m_currentTime > this.m_valriLiaAppearFadeTime + this.m_logoDelay)
      {
        splashScreen1.HideDorlaDorLogo(this.m_valriLiaDissappearFadeTime);
        this.m_currentState = SplashScreenSceneManager.SplashScreenState.ValriLiaLogoIsHiding;
        this.m_currentTime = 0.0f;
      }
    }
    else if (this.m_currentState == SplashScreenSceneManager.SplashScreenState.ValriLiaLogoIsHiding)
    {
      // This wait uses m_fadeTime (0.33 s by default), not the hide fade time passed to
      // HideDorlaDorLogo.
      if (this.m_currentTime > this.m_fadeTime)
      {
        this.LaunchPortal();
        this.m_currentState = SplashScreenSceneManager.SplashScreenState.Ended;
      }
    }
    // Added after any reset in the same frame, so a new state starts one frame's deltaTime in.
    this.m_currentTime += Time.deltaTime;
  }

  /// <summary>
  /// Hides the splash page, plays the full-screen movie that input can cancel, then hides the black
  /// border and shows the "Portal" loading screen. It ends in WarsAndBattlesLogoDisplayed, a state
  /// that no branch of Update handles.
  /// </summary>
  private void DisplayWarsAndBattlesLogo()
  {
    SplashScreen page1 = GUIManager.Instance.GetPage(UniSWFPageId.SplashScreen) as SplashScreen;
    page1.Root.visible = false;
    Handheld.PlayFullScreenMovie("AnimationLogo_Android.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    BlackBorder page2 = GUIManager.Instance.GetPage(UniSWFPageId.BlackBorder) as BlackBorder;
    page2.Root.visible = false;
    LoadingScreen page3 = GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel) as LoadingScreen;
    page3.DisplayLoadingScreen("Portal", true);
    this.m_currentTime = 0.0f;
    this.m_currentState = SplashScreenSceneManager.SplashScreenState.WarsAndBattlesLogoDisplayed;
  }

  private void LaunchPortal()
  {
    this.m_currentState = SplashScreenSceneManager.SplashScreenState.Ended;
    BlackBorder page1 = GUIManager.Instance.GetPage(UniSWFPageId.BlackBorder) as BlackBorder;
    page1.Root.visible = false;
    LoadingScreen page2 = GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel) as LoadingScreen;
    page2.DisplayLoadingScreen("Portal", true);
  }

  private enum SplashScreenState
  {
    Invalid = 0,
    TorletixLogoDisplayed = 1,
    ValriLiaLogoDisplayed = 2,
    ValriLiaLogoIsHiding = 3,
    WarsAndBattlesLogoDisplayed = 4,
    Ended = 5,
  }
}
