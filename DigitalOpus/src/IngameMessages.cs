/*
 * Queues short localized notifications and shows them one at a time in a panel that slides up from
 * below the bottom-right of the stage and back down. Callers push title and body string ids with
 * AddMessage. Update must be ticked every frame: it takes the queue head, shows it, counts its
 * time and starts the hide tween once it is due. The next message starts only after the hide
 * tween's completion callback clears m_currentDisplayedMessage, so two messages never overlap.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.tweener;
using System.Collections;
using System.Collections.Generic;

public class IngameMessages : GuiUniSWF
{
    /// <summary>
    /// One queued message: string ids for title and body, seconds on screen, and a flag set once
    /// its hide has started so Update triggers it only once.
    /// </summary>
    private class IngameMessageFormat
    {
        public string m_messageTitleId;
        public string m_messageMainId;
        public float m_displayTime;
        public bool m_hiddenRequested;

        public IngameMessageFormat(string messageTitleId, string messageMainId, float displayTime)
        {
            m_messageTitleId = messageTitleId;
            m_messageMainId = messageMainId;
            m_displayTime = displayTime;
            m_hiddenRequested = false;
        }
    }

    private const string m_IngameMessagePanelClipName = "Swf/Ingame/IngamePanels.swf:IngameMessagePanel";

    private List<IngameMessageFormat> m_toDisplayMessages;
    /// <summary>
    /// Set from the frame a message is shown until its hide tween completes; meanwhile the message
    /// stays at index 0 of the queue until its hide starts.
    /// </summary>
    private IngameMessageFormat m_currentDisplayedMessage;

    /// <summary>
    /// Seconds since the current show began, reset in ShowIngameMessage, so the slide-in time
    /// counts toward m_displayTime.
    /// </summary>
    private float m_currentDisplayedTime;

    public float m_screenOffset = 20.0f;

    public override UniSWFPageId GetUniSWFPageId() { return UniSWFPageId.IngameMessagePanel; }

    public override void Load()
    {
        CreateUI();
        base.Load();
        m_root.visible = true;
    }

    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_IngameMessagePanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, 25, false);

        m_toDisplayMessages = new List<IngameMessageFormat>();

        // Parks the panel just below the stage bottom (y = stageHeight + offset), right-aligned
        // with an m_screenOffset margin, out of view until a message slides it in.
        m_root.x = GetStage().stageWidth - m_root.width - m_screenOffset;
        m_root.y = GetStage().stageHeight + m_screenOffset;
    }

    public void AddMessage(string messageTitleId, string messageMainId, float displayTime)
    {
        IngameMessageFormat messageFormat = new IngameMessageFormat(messageTitleId, messageMainId, displayTime);

        // Duplicates are dropped by title id only: a title matching any queued message, including
        // the one being shown, is ignored even if its body or time differ.
        if (m_toDisplayMessages.Find(x => x.m_messageTitleId == messageTitleId) == null)
        {
            m_toDisplayMessages.Add(messageFormat);
        }
    }

    public void Update()
    {
       if (!m_loaded)
        {
            return;
        }

        if (m_currentDisplayedMessage == null)
        {
            if (m_toDisplayMessages.Count > 0)
            {
                m_currentDisplayedMessage = m_toDisplayMessages[0];
                ShowIngameMessage(m_currentDisplayedMessage);
            }
        }

        if (m_currentDisplayedMessage != null)
        {
            // With m_displayTime 3, the hide starts on the first frame whose accumulated time
            // exceeds 3; the message leaves the queue at once, but the current reference stays set
            // until HideMessageComplete, which blocks the next show during the slide-out.
            if (m_currentDisplayedTime > m_currentDisplayedMessage.m_displayTime && !m_currentDisplayedMessage.m_hiddenRequested)
            {
                HideIngameMessage();
                m_currentDisplayedMessage.m_hiddenRequested = true;
                m_toDisplayMessages.RemoveAt(0);
            }
            // Added after the check, so the frame that shows a message compares against 0.
            m_currentDisplayedTime += Time.deltaTime;
        }
    }

    private void ShowIngameMessage(IngameMessageFormat message)
    {
        TextField textfield = m_root.getChildByName("title") as TextField;
        // A null id gives an empty field instead of a lookup; the title is uppercased, the body is
        // not.
        if (message.m_messageTitleId != null)
        {
            textfield.text = LocalstringManager.Instance.GetLocalstring(message.m_messageTitleId).ToUpper();
        }
        else
        {
            textfield.text = string.Empty;
        }

        textfield = m_root.getChildByName("description") as TextField;
        if (message.m_messageMainId != null)
        {
            textfield.text = LocalstringManager.Instance.GetLocalstring(message.m_messageMainId);
        }
        else
        {
            textfield.text = string.Empty;
        }

        m_root.visible = true;
        m_root.alpha = 1.0f;
        m_root.x = GetStage().stageWidth - m_root.width - m_screenOffset;
        m_root.y = GetStage().stageHeight + m_screenOffset;
        // Slide target puts the panel's bottom m_screenOffset above the stage bottom, e.g.
        // stageHeight 768, height 100, offset 20 gives y = 648, starting from 788.
        float animShowEndedValues = GetStage().stageHeight - m_root.height - m_screenOffset;

        GUIManager.AddTween(m_root, new Hashtable()
            { { "time", m_transitionTime }, { "y", animShowEndedValues }, { "transition", "easeInOutQuint" } });

        m_currentDisplayedTime = 0.0f;
    }

    private void HideIngameMessage()
    {
        m_root.visible = true;
        m_root.alpha = 1.0f;

        m_root.x = GetStage().stageWidth - m_root.width - m_screenOffset;
        // Jumps to the fully shown position even if the show tween is still running, then tweens
        // back to the off-screen y used in CreateUI.
        m_root.y = GetStage().stageHeight - m_root.height - m_screenOffset;
        float animHideEndedValues = GetStage().stageHeight + m_screenOffset;

        GUIManager.AddTween(m_root, new Hashtable()
            { { "time", m_transitionTime }, { "y", animHideEndedValues }, { "transition", "easeInOutQuint" }}).OnComplete(HideMessageComplete);
    }

    /// <summary>
    /// Tween completion callback; clearing the current message lets the next Update show the new
    /// queue head.
    /// </summary>
    public void HideMessageComplete()
    {
        m_currentDisplayedMessage = null;
    }
}
