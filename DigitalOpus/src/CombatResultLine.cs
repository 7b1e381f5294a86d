/*
 * One line in a list of combat results. It shows a short summary of a CombatResult and opens the
 * full result view when clicked. Initialize stores the result, makes the click zone invisible and
 * attaches the handler, then fills the left and right texts. A click shows the stored result in
 * the CombatResultPanel page and then hides the choice page.
 */
using UnityEngine;
using pumpkin.events;
using GameRules;

public class CombatResultLine : WBMovieClip
{
    private CombatResult m_linkCombatResult;

    public void Initialize(GameRules.CombatResult combatResult)
    {
        m_linkCombatResult = combatResult;

        pumpkin.display.MovieClip interactionZone = m_movieClip.getChildByName<pumpkin.display.MovieClip>("interactionZone");
        // Alpha 0 hides the zone visually while it keeps the click listener attached below.
        interactionZone.alpha = 0f;
        interactionZone.addEventListener(MouseEvent.CLICK, DisplayCombatResult);

        pumpkin.text.TextField leftText = m_movieClip.getChildByName<pumpkin.text.TextField>("leftText");
        pumpkin.text.TextField rightText = m_movieClip.getChildByName<pumpkin.text.TextField>("rightText");

        // A bombing shows only the attacker ratio. Otherwise the localized separator, with its
        // surrounding whitespace trimmed, joins the two ratios. For example, ratios of 3 and 1
        // give "3", then the separator, then "1".
        if (m_linkCombatResult.Bombing)
        {
            leftText.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT023");
            rightText.text = m_linkCombatResult.RatioAttFinal.ToString();
        }
        else
        {
            leftText.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN003");
            rightText.text = m_linkCombatResult.RatioAttFinal.ToString() + LocalstringManager.Instance.GetLocalstring("WB000TRACRT047").Trim() + m_linkCombatResult.RatioDefFinal.ToString();
        }
    }

    public void DisplayCombatResult(CEvent mouseEvent)
    {
        // GetPage must return pages of these exact types for the casts to succeed.
        CombatResultPanel combatResultPanel = (CombatResultPanel)GUIManager.Instance.GetPage(UniSWFPageId.CombatResultPanel);

        combatResultPanel.DisplayCombatResultPanel(m_linkCombatResult, true);

        CombatResultChoicePanel combatResultChoicePanel = (CombatResultChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.CombatResultChoicePanel);

        combatResultChoicePanel.HideCombatResultPanel();
    }
}
