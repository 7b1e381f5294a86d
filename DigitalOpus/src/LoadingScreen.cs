/*
 * Runs the full-screen loading overlay used between scenes: it shows a background or black screen,
 * a localised loading label, an optional weighted-random tip and a progress bar, then starts the
 * next scene load. DisplayLoadingScreen starts an async level load, either at once or after a
 * splash fade-in. DisplayTransitionScene fades in a battle-specific background and then hands the
 * scene change to PersistantSceneObjectHandler. The progress bar is driven by Update from
 * m_progressLimit, m_lastProgressLimit and m_speedFactor, which AddProgress, UpdateProgress, Reset
 * and HideLoadingScreen set. Load must run first, because every display method uses the clips that
 * CreateUI looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using pumpkin.tweener;
using GameRules;
using GameRules.Entity;

public class LoadingScreen : GuiUniSWF
{
    private const string m_loadingScreenPanelClipName = "Swf/LoadingScreen/LoadingScreenPanel.swf:LoadingScreenPanel";
    
    private CheckBox m_passwordCheckBox;
    private AsyncOperation m_asyncOp;

    private const float TIME_BEFORE_DOT = 0.3f;
    
    //Loading screen
    private MovieClip m_backgroundDefault;
    /// <summary>
    /// Wraps m_backgroundDefault so DisplayTransitionScene can resize it to the stage and load a
    /// battle-specific image into it.
    /// </summary>
    private ImgContainer m_backgroundDefaultImgContainer;
    private MovieClip m_logoWnb;
    private MovieClip m_blackBg;
    
    private TextField m_loadingText;
    
    //progress bar
    private int m_progressLimit = 0;
    /// <summary>
    /// The limit that was in force before the latest AddProgress or UpdateProgress call. Update
    /// pulls the bar quickly up to this value before creeping towards m_progressLimit.
    /// </summary>
    private int m_lastProgressLimit = 0;
    private float m_speedFactor = 3;
    /// <summary>
    /// The bar value currently shown, on the same scale as the integer limits, for example 15 after
    /// OnLoadScene's first step completes.
    /// </summary>
    private float m_progressRatio = 0;
    
    //load transition
    private string m_nextScene;
    /// <summary>
    /// When set, LoadTransitionScene ends the running game before it loads m_nextScene.
    /// </summary>
    private bool m_endGame;
    
    /// <summary>
    /// Tip ids whose grade range contains the current profile's grade, kept in the order the
    /// category lists them. DisplayRandomTips walks this list when it makes a weighted pick.
    /// </summary>
    private List<string> m_availableTipsExcelId = new List<string>();
    /// <summary>
    /// Sum of the probabilities of the tips in m_availableTipsExcelId, used as the exclusive upper
    /// bound of the random draw.
    /// </summary>
    private int m_tipsProbabilityMax;
    /// <summary>
    /// Design-time y of the tips text, used as the baseline when shorter tips are shifted down.
    /// </summary>
    private float m_tipsStartY;
    
    /// <summary>
    /// The loader reads a text asset from battle + "/ParametersData/", splits it into lines and
    /// then force-unloads the asset. The line sequence is what the parameter data works from.
    /// </summary>
    private WBParametersData m_tipsParametersData = new WBParametersData(delegate(string battle, string sheet)
    {
        var textAsset = ResourceManager.Instance.LoadResource(battle + "/ParametersData/", sheet) as TextAsset;
		var values = (IEnumerable<string>)textAsset.text.SplitString('\n');
        ResourceManager.Instance.ForceUnloadResource(battle + "/ParametersData/", sheet); 
        return values;
    });
    
    private SliderBar m_loadingSliderBar;
    
    public LoadingScreen()
    {
     
    }
    
    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.LoadingScreenPanel;
    }
    
    //accessors
    public AsyncOperation AsyncOp {get{return m_asyncOp;} set{m_asyncOp = value;}}
        
    public override void Load()
    {
        // Construct GUI
        CreateUI();
        
        // Call base class
        base.Load();
    }
    
    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_loadingScreenPanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, 49, true);
        
        // fake pictures
        m_root.getChildByName("photoAllies").visible = false;
        m_root.getChildByName("photoAxe").visible = false;
        
        m_backgroundDefault = m_root.getChildByName("backgroundDefault") as MovieClip;
        m_backgroundDefaultImgContainer = new ImgContainer(m_backgroundDefault, false);
        m_logoWnb = m_root.getChildByName("logoWNB") as MovieClip;
        m_logoWnb.visible = false;
        m_blackBg = m_root.getChildByName("blackBG") as MovieClip;

        m_loadingText = m_root.getChildByName("loadingText") as TextField;
        // Puts the label's right edge on the stage's horizontal centre. For example, with a 1024
        // stage and a 200-wide label, x is 312.
        m_loadingText.x =  GetStage().stageWidth/2 - m_loadingText.width;
         

        TextField tipsText = m_root.getChildByName("tipsText") as TextField;
        tipsText.x = GetStage().stageWidth * 0.05f;
        tipsText.width = GetStage().stageWidth * 0.9f; 
        tipsText.visible = false;
        m_tipsStartY = tipsText.y;
        
        // Center (horizontaly) progress bar and all its content
        m_root.getChildByName("lightColorBG").x = GetStage().stageWidth/2 - m_root.getChildByName("lightColorBG").width / 2; 
        
        // Centres each bar as stageWidth/2 - width/2. With a 1024 stage and a 400-wide bar, x is
        // 312.
        m_root.getChildByName("progressBar").x = GetStage().stageWidth/2 - m_root.getChildByName("progressBar").width / 2; 
        m_root.getChildByName("filledProgressBar").x = GetStage().stageWidth/2 - m_root.getChildByName("filledProgressBar").width / 2; 
        
        
        m_loadingSliderBar = new SliderBar(m_root.getChildByName("progressBar") as MovieClip, m_root.getChildByName("filledProgressBar") as MovieClip);
        m_loadingSliderBar.SetSliderValue(0);

        // The root stays hidden until DisplayLoadingScreen or DisplayTransitionScene makes it
        // visible.
        m_root.visible = false;
    
    }

    
    
    /// <summary>
    /// Update does nothing to the bar while m_progressLimit is 0, which Reset and HideLoadingScreen
    /// use to freeze it. Each call adds m_speedFactor to the ratio. If the ratio is still below the
    /// previous limit, it also moves 10% of the remaining gap towards that limit and is capped
    /// there. Finally the ratio is capped at the current limit. For example, after AddProgress(20)
    /// from a limit of 15 with the ratio at 5, the ratio goes 5.1, then 5.1 + 0.99 = 6.09.
    /// </summary>
    public void Update()
    {
        if(m_progressLimit > 0)
        {
            m_progressRatio = m_progressRatio + m_speedFactor;
            
            if(m_progressRatio < m_lastProgressLimit )
            {
                m_progressRatio = m_progressRatio +  ((m_lastProgressLimit - m_progressRatio) * 0.1f);
                m_progressRatio = Mathf.Min((float)m_lastProgressLimit, m_progressRatio);
            }
            
            if(m_progressRatio > m_progressLimit)
            {
                m_progressRatio = (float) m_progressLimit;
            }
            
            m_loadingSliderBar.SetSliderValue(m_progressRatio);
        }
        
        if(m_loadingSliderBar != null)
        {
            m_loadingSliderBar.Update();
        }
    }
    
    //swf and function used by every GAme state to load unload new page.
    public void DisplayLoadingScreen(string sceneName, bool fromSplashScreen = false)
    {
        m_root.visible = true;
        
        // The root starts offset from its resting place by the base class's transition offset.
        // Only the splash branch tweens it back to m_initialPosition.
        Vector2 transitionPosition = m_initialPosition - m_initialPositionTransitionOffset;

        m_root.x = transitionPosition.x; 
        m_root.y = transitionPosition.y;

        TextField tipsText = m_root.getChildByName("tipsText") as TextField;
        tipsText.visible = false;

        MovieClip tipsBG1 = m_root.getChildByName("tipsBG1") as MovieClip;
        tipsBG1.visible = false;
        MovieClip tipsBG2 = m_root.getChildByName("tipsBG2") as MovieClip;
        tipsBG2.visible = false;

        // Both tip backgrounds cover the right half of the stage, from the centre to the right
        // edge.
        tipsBG1.width = GetStage().stageWidth / 2;
        tipsBG1.x = GetStage().stageWidth / 2;

        tipsBG2.width = GetStage().stageWidth / 2;
        tipsBG2.x = GetStage().stageWidth / 2; 

        if (fromSplashScreen)
        {
            m_backgroundDefault.visible = false;
            m_logoWnb.visible = false;

            m_loadingText.text = LocalstringManager.Instance.GetLocalstring("WB000TRASYS001") + "...";
            m_loadingText.visible = true;
            m_blackBg.visible = true;
            m_root.alpha = 0; 

            Hashtable tweenValues = new Hashtable();
            tweenValues.Add("time",0);
            tweenValues.Add("x",m_initialPosition.x);
            tweenValues.Add("y",m_initialPosition.y);
            tweenValues.Add("alpha", 1);
            tweenValues.Add("transition", "easeInOutQuint");
            // A zero-time tween jumps the root to its resting position at full alpha. The scene
            // load then starts from the tween's completion callback rather than straight away.
            GUIManager.AddTween(m_root, tweenValues).OnComplete(this.OnLoadScene, sceneName);           
        }
        else
        {          
            m_loadingText.text = LocalstringManager.Instance.GetLocalstring("WB000TRASYS001") + "...";
            m_loadingText.visible = true;        
            
            m_root.alpha = 1; 
            
            tipsText.visible = true;
            DisplayRandomTips();

            // tips backgrounds
            tipsBG1.visible = true; 
            tipsBG2.visible = true; 
            
            // The non-splash path starts the level load at once, with the tip already shown.
            OnLoadScene(sceneName);
        }
    }

    
    public void DisplayTransitionScene(string nextScene, bool endGame = false, TransitionManager.TransitionType transitionType = TransitionManager.TransitionType.Default)
    {
        TextField tipsText = m_root.getChildByName("tipsText") as TextField;
        tipsText.visible = false;

        m_loadingText.text = LocalstringManager.Instance.GetLocalstring("WB000TRASYS001") + "...";
        m_backgroundDefaultImgContainer.changeWidth(GetStage().stageWidth);
        m_backgroundDefaultImgContainer.changeHeight(GetStage().stageHeight);
  
        m_backgroundDefaultImgContainer.AddImage(
            Battle.Current.ExcelId + "/UI/Loading/",
            ScreenRatioChecker.Instance.GetDynamicAssetName("LoadingScreen_ILL_Loading"), true, true, true, default(Color));
       
        m_backgroundDefault.visible = true;
        m_logoWnb.visible = false;
        m_blackBg.visible = false;
        
        // Reset runs before the fade-in so that a bar left over from the previous load doesn't
        // show during the transition.
        Reset();
        
        m_nextScene = nextScene;
        m_endGame = endGame;
        
        m_root.visible = true;
        m_root.alpha = 0;
        
        Hashtable tweenValues = new Hashtable();
        tweenValues.Add("time",m_transitionTime);
        tweenValues.Add("alpha", 1);
        tweenValues.Add("transition", "easeInOutQuint");
        // The transition type travels as the OnComplete argument and comes back to
        // LoadTransitionScene as an object.
        GUIManager.AddTween(m_root, tweenValues).OnComplete(LoadTransitionScene,transitionType);
    }
    public void LoadTransitionScene(object arg)
    {         
        if(m_endGame && WBGameSceneManager.GetSceneManager() != null)
        {
            WBGameSceneManager.GetSceneManager().EndGame();
        }
        
        // The argument is unboxed as int and cast back to TransitionManager.TransitionType before
        // it is passed on.
        PersistantSceneObjectHandler.Instance.LoadLevel(m_nextScene, (TransitionManager.TransitionType)((int)arg), false);
    }

    public void InitializeTips(string excelId)
    {
        m_availableTipsExcelId.Clear();
        m_tipsProbabilityMax = 0;


        // Puts a new parameter-data instance, with the same loading delegate as the field
        // initializer, in place of the old one before the tips are rebuilt.
        m_tipsParametersData = new WBParametersData(delegate(string battle, string sheet)
        {
            var textAsset = ResourceManager.Instance.LoadResource(battle + "/ParametersData/", sheet) as TextAsset;
            var values = textAsset.text.SplitString('\n');
            ResourceManager.Instance.ForceUnloadResource(battle + "/ParametersData/", sheet); 
            return values;
        });

        // With no current profile, the list stays empty and the maximum stays 0, so
        // DisplayRandomTips shows no new tip.
        if(WBProfileManager.Instance.CurrentProfile != null)
        {
            var ashigarus = GameRules.Parameter.Instance.GetCategory(excelId + "OTDTIP001");

            foreach (string i in ashigarus.Keys)
            {
                string tip = excelId + "OTDTIP" + i;
                // Column 5 holds the tip's text id. Rows with an empty value are skipped before
                // any range is read.
                string text = GameRules.Parameter.Instance.Get(tip, 5);

                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }

                int low, high;
                try
                {
                    low = GameRules.Parameter.Instance.GetInt(tip, 2);
                    high = GameRules.Parameter.Instance.GetInt(tip, 3);

                    // If grade between low and high range
                    if (low <= WBProfileManager.Instance.CurrentProfile.Grade && WBProfileManager.Instance.CurrentProfile.Grade <= high)
                    {
                        int probability = GameRules.Parameter.Instance.GetInt(tip, 4);
                        
                        // Add to probability max the probability of the tip
                        m_tipsProbabilityMax += probability;

                        // Add tip to available tip list
                        m_availableTipsExcelId.Add(tip);
                    }
                }
                catch (System.ArgumentException e)
                {
                    // A row whose numeric columns make GetInt throw ArgumentException is logged
                    // and left out, and the remaining rows are still processed.
                    Debug.LogWarning(e);
                    continue;
                }
            }
        }
    }
    
    public void DisplayRandomTips()
    {
        // Makes a weighted pick from the running totals. With probabilities 2, 3 and 5, the
        // maximum is 10. A draw of 4 fails 4 < 2, passes 4 < 5, and so picks the second tip. With
        // an empty list, the loop never runs and the previous text stays.
        int randomTips = Random.Range(0, m_tipsProbabilityMax);    
        
        int incrementTips = 0;
        
        foreach(string tipsExcelId in m_availableTipsExcelId)
        {
            int probability = m_tipsParametersData.GetParameterInt(tipsExcelId, 4);

            if (randomTips < incrementTips + probability)
            {
                string text = m_tipsParametersData.GetParameterString(tipsExcelId, 5);

                TextField tipsText = m_root.getChildByName("tipsText") as TextField;

                tipsText.text = LocalstringManager.Instance.GetLocalstring(text);

                // Shifts tips that wrap to fewer than three lines down by 13 units per missing
                // line. A one-line tip sits 26 below m_tipsStartY, and a four-line tip sits 13
                // above it.
                int missingLines = 3 - (int)tipsText.numLines;
                float lineHeight = 13f;
                tipsText.y = m_tipsStartY + missingLines * lineHeight;

                break;
            }
            
            incrementTips += probability;
        }
    }
    
        
        
    /// <summary>
    /// Zeroing m_progressLimit also makes the next AddProgress or UpdateProgress record 0 as the
    /// previous limit.
    /// </summary>
    public void Reset()
    {
        m_loadingSliderBar.SetSliderValue(0);
        m_progressLimit = 0;
        m_progressRatio = 0;
    }
    
    /// <summary>
    /// Adds to the current target. The old target becomes the catch-up point that Update uses.
    /// </summary>
    public void AddProgress(int addedPercent, float speedFactor = 0.1f)
    {
        m_lastProgressLimit = m_progressLimit;
        m_progressLimit = m_progressLimit + addedPercent;    
        m_speedFactor = speedFactor;
    }
    
    /// <summary>
    /// Sets an absolute target instead of adding to it. The old target still becomes the catch-up
    /// point.
    /// </summary>
    public void UpdateProgress(int percent, float speedFactor = 0.1f)
    {
        m_lastProgressLimit = m_progressLimit;
        m_progressLimit = percent;
        
        m_speedFactor = speedFactor;
    }
    
    public void OnLoadScene(object arg)
    {
        // update progression bar
        UpdateProgress(15,0.1f);
        
        string sceneName = (string)arg;

        // The operation is kept in m_asyncOp, where AsyncOp exposes it to code that polls the
        // load.
        m_asyncOp = Application.LoadLevelAsync(sceneName);
    }
    
    public override void ShowAnimation()
    {
        base.ShowAnimation();
    }
    
    public void HideLoadingScreen()
    {
        // Stops Update from driving the bar before the base hide animation runs.
        m_progressLimit = 0;
        m_progressRatio = 0;
        HideAnimation();
    }
    
    public void HideBlackBg()
    {
        if(m_blackBg != null)
        {
            // The black background is forced fully opaque and then faded to alpha 0 over
            // m_transitionTime. It stays visible but transparent afterwards.
            m_blackBg.visible = true;
            m_blackBg.alpha = 1;
            
            Hashtable tweenValues = new Hashtable();
            tweenValues.Add("time",m_transitionTime);
            tweenValues.Add("alpha", 0);
            tweenValues.Add("transition", "easeInOutQuint");
            GUIManager.AddTween(m_blackBg, tweenValues);
        }
    }
    
    private void LateUpdate()
    {
    }
}
