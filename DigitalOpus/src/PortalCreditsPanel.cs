/*
 * Shows a scrollable credits panel. Load calls CreateUI, which builds the panel clip, a separate
 * clip holding the localized credits text, and a TextScrollList containing that clip; Unload
 * releases the text clip and detaches the backdrop listener. DisplayCreditsPanel resets the scroll
 * list through init before the show animation, and Update moves the list only while the panel is
 * visible. The close button and a click on the backdrop both play the back sound and hide the
 * panel unless an animation is running.
 */
using System;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

public class PortalCreditsPanel : GuiUniSWF
{
    private const string m_creditsPanelClipName = "Swf/Portal/PortalPanels.swf:PortalCreditsPanel";
    private const string m_creditsTextClipName = "Swf/Portal/PortalPanels.swf:CreditsTextPanel";

    /// <summary>
    /// Added to the credits font size to form the fourth TextScrollList constructor argument.
    /// </summary>
    private const float m_creditTextOffset = 150f;

    private TwoStateButton m_closeButton;
    private MovieClip m_BGClip;
    private WBMovieClipOptimized m_creditsMovieClip;
    private TextField m_title;
    private TextScrollList m_scrollList;

    public PortalCreditsPanel()
    {
    }

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PortalCreditsPanel;
    }

    public override void Load()
    {
        CreateUI();
        base.Load();
    }


    public override void Unload()
    {
        base.Unload();
        UnloadMovieClip(m_creditsMovieClip);
        m_BGClip.removeEventListener(MouseEvent.CLICK, BGMouseUp);
    }


    public void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_creditsPanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, 64, false);
        m_root.visible = false;
        m_root.x = (GetStage().stageWidth * 0.5f) - 512f;


        m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
        m_BGClip.addEventListener(MouseEvent.CLICK, BGMouseUp);
        ((TextField)m_root.getChildByName("title")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN052").ToUpper();
        m_closeButton = new TwoStateButton(m_root.getChildByName<MovieClip>("closeButton"), null, null, CloseButtonClick);


        // The credits text lives in its own clip, outside m_root, so it can be added to the scroll
        // list as a single item.
        m_creditsMovieClip = new WBMovieClipOptimized(m_creditsTextClipName);

        // The localized string writes line breaks as the two characters /n; these are turned into
        // real newlines, and one newline is put in front.
        string textValue = "\n" + LocalstringManager.Instance.GetLocalstring("WB000PORGEN057");
        textValue = textValue.Replace("/n", "\n");
        m_creditsMovieClip.getChildByName<TextField>("text").text = textValue;

        var scrollListCont = (MovieClip)m_root.getChildByName("scrollListContainer");
        // With a 20-point font, the fourth argument is 20 + 150 = 170. The list is built with
        // direction None, while its one item is added as Vertical.
        m_scrollList = new TextScrollList(scrollListCont.getChildByName<MovieClip>("scrollList"),
                                          scrollListCont.getChildByName<MovieClip>("scrollBar"),
                                          0,
                                          m_creditsMovieClip.getChildByName<TextField>("text").textFormat.size + m_creditTextOffset,
                                          3,
                                          ScrollList.ScrollListDirection.None);
        m_scrollList.AddItem(m_creditsMovieClip, 0f, ScrollList.ScrollListDirection.Vertical);
    }


    void init()
    {        
        // Runs each time the panel is displayed, before ShowAnimation.
        m_scrollList.Reset();
    }

    public void Update()
    {
        if (m_root != null && m_root.visible)
        {
            if (m_scrollList != null)
                m_scrollList.Update();
        }
        
    }


    public void DisplayCreditsPanel()
    {
        init();
        ShowAnimation();
    }

    private void CloseButtonClick(CEvent mouseEvent)
    {
        // Clicks made during a show or hide animation are ignored, as in BGMouseUp.
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");

            HideAnimation();
        }
    }

    public override void StageUp()
    {
        m_closeButton.StageUp();
    }

    private void BGMouseUp(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");

            HideAnimation();
        }
    }
}
