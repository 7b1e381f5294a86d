/*
 * Drives three tutorial visuals on separate depths: a message panel that slides up from below the
 * stage, an animated pointer, and a large tutorial panel with a delayed validate button. CreateUI
 * builds all three during Load. The panel is parked below the stage bottom, and the pointer and
 * large panel start hidden. Update moves the pointer through frame labels: after "in" it loops
 * between "loop" and "out" until HideTutorialPointer plays the out part, then it is hidden once
 * playback stops. Validating the large panel notifies the tutorial manager and advances the state
 * machine passed to ShowBigTutoPanel.
 */
using UnityEngine;
using System;
using System.Collections;
using GameRules;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.tweener;
using pumpkin.display;
using pumpkin.text;
using pumpkin.ui.controls;
using pumpkin.managers;
using pumpkin.ui.styles;

public class IngameTutorials : GuiUniSWF
{
	private const string m_IngameMessagePanelClipName = "Swf/Ingame/IngamePanels.swf:IngameTutorialPanel";
	private const string m_TutorialPointerClipName = "Swf/Ingame/TutorialPointer.swf:PointerTuto";
    private const string m_BigTutoClipName = "Swf/Ingame/BigTuto.swf:BigTuto";


    /// <summary>
    /// Set by ShowTutorialPanel and read by HideTutorialPanel, so the hide starts from the same
    /// place the show ended.
    /// </summary>
    public bool m_mustBeUpTitle;
	public bool m_mustBeRight;

    /// <summary>
    /// Stage-unit offsets used to compute the panel's shown and hidden positions.
    /// </summary>
    public float m_screenOffset = 20;
    public float m_screenOffsetBoxTuto = 12;
    public float m_titleOffset = 70;
    public float m_rightOffset = 240;

    private WBMovieClipOptimized m_pointerRoot;

    private WBMovieClipOptimized m_bigTutoRoot;

    /// <summary>
    /// True after HideTutorialPointer. Update then stops looping the pointer and hides it when
    /// playback ends.
    /// </summary>
    private bool m_hidePointer;

    private GenericColoredTwoStateButton m_skipButton;

    StateMachine m_stateMachine;

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.IngameTutorialPanel;
    }

    public override void Load()
    {
        CreateUI();
        base.Load();
        // Made visible after base.Load, but the panel still sits below the stage bottom until
        // ShowTutorialPanel tweens it up.
        m_root.visible = true;
    }

    /// <summary>
    /// Only the pointer clip is released here. Setting it to null turns Update and the pointer
    /// methods into no-ops afterwards.
    /// </summary>
    public override void Unload()
    {
        GUIManager.Instance.UnloadDisplayObject(m_pointerRoot);
        m_pointerRoot = null; 
    }

    private void CreateUI()
    {
        //message
        m_root = new WBMovieClipOptimized(m_IngameMessagePanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.IngameTutorialPanel, false);
        // The initial spot is right-aligned with a 20-unit margin and 20 units below the stage
        // bottom, so the panel is off screen.
        m_root.x = GetStage().stageWidth - m_root.width - m_screenOffset;
        m_root.y = GetStage().stageHeight + m_screenOffset;

        //pointer
        m_pointerRoot = new WBMovieClipOptimized(m_TutorialPointerClipName);
        GUIManager.Instance.AddDisplayObject(m_pointerRoot, (int)UniSWFDepth.TutorialPointer, false);
        m_pointerRoot.x = GetStage().stageWidth / 2;
        m_pointerRoot.y = GetStage().stageHeight / 2;
        m_pointerRoot.visible = false;
        // With looping off, the out animation can end and Update sees isPlaying turn false.
        m_pointerRoot.looping = false;
        // The pointer ignores the mouse so it never blocks clicks on what it points at.
        m_pointerRoot.mouseChildrenEnabled = false;
        m_pointerRoot.mouseEnabled = false;


        //bigTuto
        m_bigTutoRoot = new WBMovieClipOptimized(m_BigTutoClipName);
        GUIManager.Instance.AddDisplayObject(m_bigTutoRoot, (int)UniSWFDepth.BigTutorialPanel, false);
        m_bigTutoRoot.visible = false;
        m_bigTutoRoot.looping = false;

    }

    public void Update()
    {
        //pointer
        if (m_pointerRoot != null && m_pointerRoot.visible)
        {
            if (m_hidePointer)
            {
                if (!m_pointerRoot.isPlaying)
                {
                    m_pointerRoot.visible = false;
                }
            }
            else
            {
                // While shown, reaching the "out" label jumps back to "loop". With "loop" at 20
                // and "out" at 40, frames 20 to 39 repeat.
                int currentFrame = m_pointerRoot.currentFrame;
                int frameOut = m_pointerRoot.getFrameLabel("out");
                if (currentFrame >= frameOut)
                {
                    int frameLoop = m_pointerRoot.getFrameLabel("loop");
                    m_pointerRoot.gotoAndPlay(frameLoop);
                }
            }
        }		
	}
    
	public void InitializeTutorialPanel(string messageTitleId, string messageMainId)
	{
		// A missing child is skipped. The title is uppercased with invariant culture.
		TextField title = m_root.getChildByName("title") as TextField;
		if (title != null)
			title.text = LocalstringManager.Instance.GetLocalstring(messageTitleId).ToUpperInvariant();
		TextField description = m_root.getChildByName("description") as TextField;
		if (description != null)
			description.text = LocalstringManager.Instance.GetLocalstring(messageMainId);
	}

	public void ShowTutorialPanel(bool mustBeUpTitle = false, bool mustBeRight = false)
    {
		m_mustBeUpTitle = mustBeUpTitle;
		m_mustBeRight = mustBeRight;
		
		m_root.visible = true;
		m_root.alpha = 1;
		
		// The slide starts at the horizontal centre, 20 units below the stage bottom.
		m_root.x = GetStage().stageWidth / 2;
		m_root.y = GetStage().stageHeight + m_screenOffset;
		
		// With a stage height of 1080 and a panel height of 200, the target is 1080 - 200 - 12 =
		// 868. With mustBeUpTitle it is 868 - 90 = 778, and with mustBeRight x moves 240 right.
		float Yvalue = GetStage().stageHeight - m_root.height - m_screenOffsetBoxTuto;
		float Xvalue = m_root.x;
		
		if(m_mustBeUpTitle)	{
            Yvalue -= m_titleOffset + m_screenOffset;
		}
		
		if(m_mustBeRight){
            Xvalue += m_rightOffset;
		}
		
		GUIManager.AddTween(this.m_root , new Hashtable{
			{"time", m_transitionTime},
			{"y", Yvalue},
			{"x", Xvalue},
			{"transition","easeInOutQuint"}
		});
	}
	
	public void HideTutorialPanel(){

		// Snaps to the shown position, computed from the stored flags exactly as in
		// ShowTutorialPanel, before sliding out.
		m_root.visible = true;
		m_root.alpha = 1;
		
		m_root.x = GetStage().stageWidth / 2;
		m_root.y = GetStage().stageHeight - m_root.height - m_screenOffsetBoxTuto;

		if(m_mustBeUpTitle)	
            m_root.y -= (m_titleOffset + m_screenOffset);

        if (m_mustBeRight)
            m_root.x += m_rightOffset;
		
		// The target is back below the stage bottom at the centre. Tween completion calls
		// HideMessageComplete.
		float Yvalue = GetStage().stageHeight + m_screenOffset;
		float Xvalue = GetStage().stageWidth / 2;
		
		GUIManager.AddTween(this.m_root , new Hashtable{
			{"time", m_transitionTime},
			{"y", Yvalue},
			{"x", Xvalue},
			{"transition","easeInOutQuint"}
		}).OnComplete(HideMessageComplete);
	}
    #region BigTuto
    public void ShowBigTutoPanel(string excelId, StateMachine stateMachine)
    {
        m_stateMachine = stateMachine;

        TextField textBigTuto = m_bigTutoRoot.getChildByName("bigTuto") as TextField;
        // excelId needs at least eight characters. For "ABCDEFGH" the key is "ABCDE" + "TRABTT0" +
        // "GH" = "ABCDETRABTT0GH".
        Debug.Log("BIG TUTO (IngameTutorials.ShowBigTutoPanel): XLID is " + excelId.Substring(0, 5) + "TRABTT0" + excelId.Substring(6, 2) + ", state machine! " + stateMachine);
        textBigTuto.text = LocalstringManager.Instance.GetLocalstring(excelId.Substring(0, 5) + "TRABTT0" + excelId.Substring(6, 2));

        TextField textblabla = m_bigTutoRoot.getChildByName("textTuto") as TextField;
        // Literal "/n" sequences in the text become a space followed by a real newline.
        textblabla.text = LocalstringManager.Instance.GetLocalstring(excelId.Substring(0, 5) + "TRABTD0" + excelId.Substring(6, 2)).Replace("/n", " \n");

        var scenarioName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;

        var img = new ImgContainer(m_bigTutoRoot.getChildByName("imgBigTuto") as MovieClip, false);
        // The image name ends with characters 5 to 7 of excelId, so "ABCDEFGH" gives
        // "<battle>_BigTutoFGH".
        img.AddImage(scenarioName + "/UniSWF/BigTuto/",
            scenarioName + "_BigTuto" + excelId.Substring(5, 3),
            true, false, false);

        if (ScreenRatioChecker.Instance.IsWideScreen())
        {
            // For example, a stage width of 2000 and a background width of 1600 give an offset of
            // -(1000 - 800) = -200.
            float offset = -(this.GetStage().width * 0.5f - m_bigTutoRoot.getChildByName("background").width * 0.5f);
            Debug.Log("Offest: " + offset); 
            // The offset is set as the x, so showing the lesson more than once on a wide screen
            // keeps it in the same place.
            m_bigTutoRoot.x = offset;
            m_bigTutoRoot.getChildByName("background").visible = false;
        }


        m_bigTutoRoot.visible = true;
        // A new skip button is built on each call and hidden. WaitForTimer reveals it after three
        // seconds, so the player cannot validate at once.
        m_skipButton = new GenericColoredTwoStateButton(m_bigTutoRoot.getChildByName("skipButton") as MovieClip,
            "WBHBA/generic_buttons_icons/", "White_Validate_Icon",
            ValidateBigTuto,
            Color.grey,
            LocalstringManager.Instance.GetLocalstring("WB000TRAGEN022"), "_small");
        
        m_skipButton.Root.visible = false;

        StartCoroutine(WaitForTimer(3.0f));
    }

    /// <summary>
    /// Coroutine started by ShowBigTutoPanel. It only makes the current skip button visible after
    /// the delay.
    /// </summary>
    public IEnumerator WaitForTimer(float time)
    {
        yield return new WaitForSeconds(time);
        m_skipButton.Root.visible = true;
    }

    /// <summary>
    /// Tells the tutorial manager first, then advances the state machine stored by
    /// ShowBigTutoPanel.
    /// </summary>
    public void ValidateBigTuto(CEvent mouseEvent)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateBigTutorial();
        m_stateMachine.SetNextStatePlanned();
    }

    

    /// <summary>
    /// Only hides the clip. It does not advance the state machine.
    /// </summary>
    public void HideBigTutoPanel()
    {
        m_bigTutoRoot.visible = false;
    }
    #endregion
    #region TutorialPointer
    public void ShowTutorialPointer(float pointerX, float pointerY)
    {
        if (m_pointerRoot != null)
        {
            m_pointerRoot.visible = true;
            // Each show restarts from the "in" label and clears m_hidePointer, so Update resumes
            // looping.
            int frameOut = m_pointerRoot.getFrameLabel("in");
            m_pointerRoot.gotoAndPlay(frameOut);
            m_hidePointer = false;

            m_pointerRoot.x = pointerX;
            m_pointerRoot.y = pointerY;
            // A pointer in the lower half of the stage is rotated 180 degrees. On a 1080-high
            // stage, y = 700 is above 540 and flips.
            if (m_pointerRoot.y > GetStage().stageHeight / 2)
            {
                m_pointerRoot.rotation = 180;
            }
            else
            {
                m_pointerRoot.rotation = 0;
            }
        }
    }



    public void HideTutorialPointer()
    {
        // The m_hidePointer check keeps repeated calls from restarting the out animation.
        if (m_pointerRoot != null && m_pointerRoot.visible && !m_hidePointer)
        {
            Debug.Log("hide pointer");
            int frameOut = m_pointerRoot.getFrameLabel("out");
            m_pointerRoot.gotoAndPlay(frameOut);
            m_hidePointer = true;
        }
    }
    #endregion
    /// <summary>
    /// Tween-complete callback for HideTutorialPanel. It does nothing, so the panel stays visible
    /// below the stage.
    /// </summary>
    public void HideMessageComplete()
    {
    }
}
