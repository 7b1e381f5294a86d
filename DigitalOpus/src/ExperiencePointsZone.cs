/*
 * Fills a journal block from a fixed clip: an upper-cased localized title, a value line and a
 * description prefixed with an asterisk. The title and value take the given color tint, while the
 * description keeps the clip's own color.
 */
using System;
using pumpkin.text;
using pumpkin.display;
using UnityEngine;

public class ExperiencePointsZone : WBMovieClipOptimized
{
    private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ExperiencePointsZone";

    public ExperiencePointsZone()
        : base(ExperiencePointsZone.m_clipName)
    {
    }

    /// <summary>
    /// Children are looked up by name, so the clip must hold textLineTitle/text, value and
    /// description as TextFields; otherwise the casts yield null.
    /// </summary>
    public void Initialize(Color color)
    {
		// title
		TextField title = this.getChildByName("textLineTitle").getChildByName("text") as TextField;
		title.text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP009").ToUpper();
		title.colorTransform = color;

		TextField value = (this.getChildByName("value") as TextField);
        value.text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP010").Replace("%d", "_15");
		value.colorTransform = color;

		TextField description = (this.getChildByName("description") as TextField);
        description.text = "*" + LocalstringManager.Instance.GetLocalstring("WB000TRASEP012");
    }
}
