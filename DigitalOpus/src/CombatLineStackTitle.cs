/*
 * The shared base for combat stack titles. Initialize moves the clip to 0,0, makes it visible,
 * stores the color, panel, stack and title id, and fills the "combatLineStackTitle" field with the
 * uppercased localized title. Subclasses rewrite that text afterward.
 */
using UnityEngine;
using GameRules;

public class CombatLineStackTitle : WBMovieClip
{
    protected Color m_color;

    protected string m_titleId;

    /// <summary>
    /// Null unless a stack is passed, since the parameter defaults to null. Subclass code checks it
    /// before use.
    /// </summary>
    protected StackLogic m_stack;

    protected GuiUniSWF m_panelRef;

    protected pumpkin.text.TextField m_stackName;

    public void Initialize(GuiUniSWF panelRef, Color color, string titleId, StackLogic stack = null )
    {
        m_movieClip.x = 0;
        m_movieClip.y = 0;
        m_movieClip.visible = true;

        m_color = color;
        m_panelRef = panelRef;
        m_stack = stack;
        m_titleId = titleId;

        m_stackName = m_movieClip.getChildByName("combatLineStackTitle") as pumpkin.text.TextField;
        m_stackName.colorTransform = m_color;
        m_stackName.text = LocalstringManager.Instance.GetLocalstring(m_titleId).ToUpper();
    }

}
