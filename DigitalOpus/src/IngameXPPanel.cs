/*
 * Shows an in-game panel that animates an XP bar filling after a player earns experience, then
 * writes the new XP and grade back to the player profile. DisplayXPPanel seeds the starting XP and
 * target, calls Init for the current grade and puts the panel into Delay. FixedUpdate then drives
 * a small state machine: Delay waits a timeout, Running fills the bar step by step, and each grade
 * crossed plays the grade animations before Init is called again for the next grade. When no XP is
 * left to add, one more delay runs and HideXPPanel saves the profile.
 */
using System;
using UnityEngine;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.display;
using pumpkin.tools.assetBundles;
using GameRules;

public class IngameXPPanel : GuiUniSWF
{
    private enum XPPanelState { Hidden, Delay, Running }

    private const string m_ingameXPPanelClipName = "Swf/Ingame/IngamePanels.swf:IngameXpPanel";
    /// <summary>
    /// Each step adds this fraction of the grade's XP span, so filling one full grade always takes
    /// 100 FixedUpdate steps.
    /// </summary>
    private const float m_speedFactor = 0.01f;

    /// <summary>
    /// Seconds the panel pauses in the Delay state before returning to Running.
    /// </summary>
    public float m_maxDelayTimeOut = 1.0f;

    int m_grade;

    SliderBar m_xpSlider;

    TextField m_xpValue;
    MovieClip m_gradeAnimation;
    MovieClip m_sliderAnimation;

    float m_currentXP;
    int m_xpToSave;
    float m_xpBeginGrade;
    float m_xpEndGrade;
    float m_sliderXPValue;
    /// <summary>
    /// XP still to be animated within the current grade; Init recomputes it for each grade and
    /// FixedUpdate counts it down.
    /// </summary>
    float m_xpToAddToCurrentGrade;
    float m_gradeSpeed;
    bool m_playAnimGrade;
    bool m_playedAnimGrade;

    bool m_gradeAnimIsRunning;

    /// <summary>
    /// Set after the closing delay starts, so the next time Running finds nothing to add it hides
    /// the panel instead of delaying again.
    /// </summary>
    bool m_displayedLastDelay;

    float m_currentDelayTimeOut;

    bool m_startDelayTimeOut;

    XPPanelState m_xpPanelState;

    #region GuiUniSWF
    public IngameXPPanel() { }

    public override UniSWFPageId GetUniSWFPageId() { return UniSWFPageId.IngameXPPanel; }

    public override void Load()
    {
        CreateUI();
        base.Load();
    }

    public override void Unload()
    {

    }
    #endregion

    #region CreateUI
    void CreateUI()
    {
        m_xpPanelState = XPPanelState.Hidden;
        
        m_root = new WBMovieClipOptimized(m_ingameXPPanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, 37, false);
        m_root.visible = false;
        // Centres the background on the stage and corrects for the background's own x offset, e.g.
        // stage 1280, width 800, offset 20 gives (1280 - 800) / 2 - 20 = 220.
        m_root.x = ((GetStage().stageWidth - ((MovieClip)m_root).getChildByName("background").width) / 2) - ((MovieClip)m_root).getChildByName("background").x;
        
        MovieClip xpBarSlider = ((MovieClip)m_root).getChildByName("xpBar") as MovieClip;
        m_xpSlider = new SliderBar(((MovieClip)xpBarSlider).getChildByName("emptyBar") as MovieClip, ((MovieClip)xpBarSlider).getChildByName("filledBar") as MovieClip);
        
        m_sliderAnimation = ((MovieClip)m_root).getChildByName("sliderAnim") as MovieClip;
        m_sliderAnimation.gotoAndStop(1);
        m_sliderAnimation.visible = false;
        m_sliderAnimation.looping = false;

        m_gradeAnimation = ((MovieClip)m_root).getChildByName("gradeAnim") as MovieClip;
        m_gradeAnimation.gotoAndStop(1);
        m_gradeAnimation.looping = false;

        (((MovieClip)m_root).getChildByName("title") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP009").ToUpper();
    }
    #endregion

    public void FixedUpdate()
    {
        if (m_xpPanelState != XPPanelState.Hidden)
        {
            if (m_xpSlider != null)
                m_xpSlider.Update();

            // Looping is off on both clips, so isPlaying turns false once a clip reaches its end.
            if (m_sliderAnimation.isPlaying || m_gradeAnimation.isPlaying)
                m_gradeAnimIsRunning = true;
            else
                m_gradeAnimIsRunning = false;

            if (m_xpPanelState == XPPanelState.Running)
            {
                // The last step can overshoot by up to one gradeSpeed, so the slider may go
                // slightly past its target.
                if (m_xpToAddToCurrentGrade > 0)
                {
                    m_xpToAddToCurrentGrade -= m_gradeSpeed;
                    m_sliderXPValue += m_gradeSpeed;
                    m_xpSlider.SetSliderValue(XPToPercent(m_sliderXPValue));
                }
                else if (m_playAnimGrade)
                {
                    if (!m_playedAnimGrade)
                    {
                        m_sliderAnimation.visible = true;
                        // The bar is emptied for the next grade while the grade-up animations
                        // play.
                        m_xpSlider.SetSliderValue(0);
                        m_sliderAnimation.play();
                        m_gradeAnimation.play();
                        m_playedAnimGrade = true;
                    }

                    // Waits until both clips have finished before moving to the next grade; Init
                    // then recomputes thresholds, speed and the XP left to add.
                    if (!m_sliderAnimation.isPlaying && !m_gradeAnimation.isPlaying)
                    {
                        m_grade++;
                        Init(m_grade);
                    }
                }
                else
                {
                    if (!m_displayedLastDelay)
                    {
                        // The closing delay is held back until the grade animations have finished.
                        if (!m_gradeAnimIsRunning)
                        {
                            m_xpPanelState = XPPanelState.Delay;
                            m_displayedLastDelay = true;
                        }
                    }
                    else
                        HideXPPanel();
                }
            }

            if (m_xpPanelState == XPPanelState.Delay)
            {
                // The first Delay tick only resets the timer; time is counted from the next tick
                // on.
                if (!m_startDelayTimeOut)
                {
                    m_startDelayTimeOut = true;
                    m_currentDelayTimeOut = 0;
                }
                else
                {
                    // Inside FixedUpdate, Unity returns the fixed timestep for Time.deltaTime.
                    m_currentDelayTimeOut += Time.deltaTime;
                    if (m_currentDelayTimeOut > m_maxDelayTimeOut)
                    {
                        m_startDelayTimeOut = false;
                        m_xpPanelState = XPPanelState.Running;
                    }
                }
            }
        }
    }

    public void Init(int grade)
    {
        // Runs on every call, including each grade-up during the animation.
        WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT047", false, 0, 0, true, false);

        m_grade = grade;

        m_sliderAnimation.visible = false;
        m_sliderAnimation.gotoAndStop(1);
        m_gradeAnimation.gotoAndStop(1);

        ((((MovieClip)m_gradeAnimation).getChildByName("grade") as MovieClip).getChildByName("gradeText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + m_grade.ToString("D3"));
        ((((MovieClip)m_gradeAnimation).getChildByName("nextGrade") as MovieClip).getChildByName("nextGradeText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + (m_grade + 1).ToString("D3"));
        
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        // Grade thresholds come from scenario parameters keyed by battle name and a three-digit
        // grade, e.g. grade 5 gives "005"; the grade's start and the next grade's start bound the
        // bar.
        m_xpBeginGrade = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.BattleName + "OTDGRA" + m_grade.ToString("D3"), 2);
        m_xpEndGrade = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.BattleName + "OTDGRA" + (m_grade + 1).ToString("D3"), 2);

        m_gradeSpeed = (m_xpEndGrade - m_xpBeginGrade) * m_speedFactor;

        // If the saved total reaches the next threshold, only fill to the end of this grade and
        // mark a grade-up; otherwise fill up to the saved total.
        if (m_xpToSave >= m_xpEndGrade)
        {
            m_xpToAddToCurrentGrade = m_xpEndGrade - m_currentXP;
            m_playAnimGrade = true;
            m_playedAnimGrade = false;
        }
        else
        {
            m_xpToAddToCurrentGrade = m_xpToSave - m_currentXP;
            m_playAnimGrade = false;
        }

        m_sliderXPValue = m_currentXP;
        // m_currentXP becomes the XP the bar will show once this grade's fill completes, and it is
        // the starting point if Init runs again for the next grade.
        m_currentXP += m_xpToAddToCurrentGrade;
    }

    public void DisplayXPPanel(int xpWin)
    {
        // At grade 20 or higher nothing is shown and the won XP is not saved.
        if (WBProfileManager.Instance.CurrentProfile.Grade >= 20)
            return;

        m_currentXP = WBProfileManager.Instance.CurrentProfile.Xp;
        m_xpToSave = (int)m_currentXP + xpWin;
        Init(WBProfileManager.Instance.CurrentProfile.Grade);

        (((MovieClip)((MovieClip)m_root)).getChildByName("xp") as TextField).text = "+" + xpWin.ToString() + "XP";

        // The initial bar position is set only when the starting XP falls inside the current
        // grade's range.
        if (m_sliderXPValue >= m_xpBeginGrade && m_sliderXPValue < m_xpEndGrade)
        {
            m_xpSlider.SetSliderValue(XPToPercent(m_sliderXPValue));
            m_xpSlider.Update();
        }

        m_xpPanelState = XPPanelState.Delay;
        ShowAnimation();
    }

    public void HideXPPanel()
    {
        HideAnimation();

        // Saves the full target XP and the grade reached by the animation.
        WBProfileManager.Instance.CurrentProfile.Xp = m_xpToSave;
        WBProfileManager.Instance.CurrentProfile.Grade = m_grade;
        WBProfileManager.Instance.SaveCurrentProfile();

        m_xpPanelState = XPPanelState.Hidden;
    }

    public float XPToPercent(float xp)
    {
        // Maps XP to 0-100 across the grade's span, e.g. begin 100, end 300, xp 150 gives 100 * 50
        // / 200 = 25.
        return (100 * (xp - m_xpBeginGrade)) / (m_xpEndGrade - m_xpBeginGrade);
    }
}
