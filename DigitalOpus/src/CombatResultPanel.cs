/*
 * Displays the outcome of one combat in a UniSWF panel with two swipeable tabs: a summary of
 * losses and a scrolling per-unit breakdown. Load builds the clip tree, static labels, line pools
 * and stage listeners once. DisplayCombatResultPanel then copies a CombatResult and its side
 * colours into fields, fills every tab through Init and fades the panel in. LateUpdate decides
 * which of the vertical details list and the horizontal page swapper a drag moves, using positions
 * recorded on mouse-down. Closing only raises the Closed flag, while hiding and Unload, which
 * removes the listeners added at creation, are separate public calls.
 */
using System.Collections.Generic;
using System.Linq;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.tweener;
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Each display reuses the clips created at Load and rewrites their content instead of building a
/// new panel.
/// </summary>
public class CombatResultPanel : GuiUniSWF
{
    // Constante pour nos clips swf
    private const string m_combatResultPanelClipName = "Swf/Ingame/IngameCombatResultPanel.swf:IngameCombatResultPanel";
    private const string m_stackLineClipName = "Swf/Ingame/IngameCombatResultPanel.swf:StackLine";
    private const string m_ambushLineClipName = "Swf/Ingame/IngameCombatResultPanel.swf:AmbushLine";
    private const string m_unitLineClipName = "Swf/Ingame/IngameCombatResultPanel.swf:UnitLine";
    private const string m_swapPagesButtonClipName = "Swf/Ingame/IngameCombatResultPanel.swf:SwapPagesButton";

    //Liste des swf pour les pages de la swap pages list
    private const string m_detailsTabClipName = "Swf/Ingame/IngameCombatResultPanel.swf:DetailsTab";
    private const string m_resumeTabClipName = "Swf/Ingame/IngameCombatResultPanel.swf:ResumeTab";
    #region members

    // Permet de savoir si le joueur a appuyé sur le bouton close
    private bool m_closed = false;

    // object qui contient le bouton close
    private MovieClip m_closeButton;

    // Résultat de l'attaque
    private CombatResult m_combatResult;
    /// <summary>
    /// Attacker colours are taken from the result's left colours and defender colours from its
    /// right ones; the light variants tint text and stack headers.
    /// </summary>
    private Color m_colorAtt;
    private Color m_colorDef;
    private Color m_colorAttLight;
    private Color m_colorDefLight;

    // Movie clip des 2 tabs de la swap page list
    private WBMovieClipOptimized m_detailsClip;
    private WBMovieClipOptimized m_resumeClip;

    // Scroll list pour les détails
    private BarScrollList m_scrollListDetails;

    /// <summary>
    /// Horizontal pager holding the resume tab at x 0 and the details tab right after it.
    /// </summary>
    private SwapPagesScrollList m_swapPages;

    /// <summary>
    /// Drag locks: while one is set, LateUpdate stops updating the other list, so only one
    /// direction moves during a drag.
    /// </summary>
    private bool m_moveYDetails = false;

    private bool m_moveX = false;

    /// <summary>
    /// List positions captured on each stage mouse-down; MoveYDetails and MoveX measure drag
    /// distance from them.
    /// </summary>
    private float m_positionYDetails;

    private float m_positionX;

    /// <summary>
    /// Copied from CombatResult.Bombing; it selects which roll block and which ratio format
    /// Init_common shows.
    /// </summary>
    private bool m_bombing = false;

    /// <summary>
    /// Stored by DisplayCombatResultPanel for the caller to read back through
    /// ReopenCombatChoicePanel; nothing in this class acts on it.
    /// </summary>
    private bool m_reopenCombatChoicePanel;

    #endregion

    #region overrides

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.CombatResultPanel;
    }

    #endregion

    #region properties

    /// <summary>
    /// Set true by CloseButtonUp and reset to false only in Create_common, so it stays true across
    /// later displays unless a caller clears it through the setter.
    /// </summary>
    public bool Closed
    {
        get { return m_closed; }
        set { m_closed = value; }
    }

    public bool ReopenCombatChoicePanel
    {
        get { return m_reopenCombatChoicePanel; }
    }

    #endregion


    /// <summary>
    /// Builds all clips before handing over to the base Load.
    /// </summary>
    public override void Load()
    {
        Create();
        base.Load();
    }
    
    /// <summary>
    /// Removes the same four listeners Create_common added, so the stage stops calling into this
    /// panel, then empties the pager and list before freeing the two tab clips.
    /// </summary>
    public override void Unload()
    {
        GetStage().removeEventListener(MouseEvent.MOUSE_UP, StageMouseUp);
        GetStage().removeEventListener(MouseEvent.MOUSE_DOWN, StageMouseDown);

        m_closeButton.removeEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
        m_closeButton.removeEventListener(MouseEvent.MOUSE_UP, CloseButtonUp);

        m_swapPages.Unload();
        
        // on vide nos scroll list
        m_scrollListDetails.Clear();
        
        UnloadMovieClip(m_resumeClip);
        UnloadMovieClip(m_detailsClip);
        
        base.Unload();
    }

    #region Create

    // fonction de création du panel dans la liste d'affichage
    private void Create()
    {
        Create_common();
        Create_resume();
        Create_details();
    }

    private void Create_common()
    {
        m_root = new WBMovieClipOptimized(m_combatResultPanelClipName);

        GUIManager.Instance.AddDisplayObject(m_root, 20, false);

        // Added hidden so nothing shows until ShowAnimation; y is set per display in Init.
        m_root.visible = false;
        
        // Horizontal centring, e.g. a 1280-wide stage and an 800-wide panel give x 240.
        m_root.x = (GetStage().stageWidth - m_root.width) / 2f;

        m_closed = false;
        
        m_closeButton = m_root.getChildByName<MovieClip>("closeButton");
        m_closeButton.gotoAndStop(1);

        m_closeButton.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
        m_closeButton.addEventListener(MouseEvent.MOUSE_UP, CloseButtonUp);

        TextField lTitle = m_root.getChildByName("title") as TextField;
        // Placeholder title; Init_common replaces it with the result-specific string on every
        // display.
        lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT001");

        MovieClip lSwapPagesMovieClip = m_root.getChildByName<MovieClip>("swapPages");

        m_swapPages = new SwapPagesScrollList(lSwapPagesMovieClip, m_swapPagesButtonClipName, 9, 2f);

        m_resumeClip = new WBMovieClipOptimized(m_resumeTabClipName);
        m_swapPages.AddItem(m_resumeClip, 0);

        m_detailsClip = new WBMovieClipOptimized(m_detailsTabClipName);
        // The details tab starts at the resume tab's source width, so the two pages sit side by
        // side in the pager.
        m_swapPages.AddItem(m_detailsClip, m_resumeClip.srcWidth);

        // These stage-wide listeners record drag baselines and clear drag locks wherever the press
        // happens; Unload removes them.
        GetStage().addEventListener(MouseEvent.MOUSE_UP, StageMouseUp);
        GetStage().addEventListener(MouseEvent.MOUSE_DOWN, StageMouseDown);

        lTitle = m_root.getChildByName("legendDice") as TextField;
        lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN007").ToUpper();

        lTitle = m_root.getChildByName("groundAttackRoll").getChildByName("legendInitialRoll") as TextField;
        lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT042");

        lTitle = m_root.getChildByName("bombingRoll").getChildByName("legendRoll") as TextField;
        lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT050");
    }
    /// <summary>
    /// Sets the fixed legends of the resume tab once; the numbers are written later by Init_resume.
    /// </summary>
    private void Create_resume()
    {
        TextField legend = m_resumeClip.getChildByName("unitsLostLegend") as TextField;
        legend.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN019").ToUpper();
        legend = m_resumeClip.getChildByName("statusLostLegend") as TextField;
        legend.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT003").ToUpper();
        legend = m_resumeClip.getChildByName("statusLostLegendDetail1") as TextField;
        legend.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT044");
        legend = m_resumeClip.getChildByName("statusLostLegendDetail2") as TextField;
        legend.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT045");
    }

    /// <summary>
    /// Prepares pools of stack and unit line clips so Init_details can reuse them on each display;
    /// the ambush line is not pooled.
    /// </summary>
    private void Create_details()
    {

        GUIManager.Instance.CreateMovieClipPool<StackLinePanel>(m_stackLineClipName, 4);   // 4 Max observé
        GUIManager.Instance.CreateMovieClipPool<UnitLinePanel>(m_unitLineClipName, 8);     // 8 Max observé

        MovieClip barScrollList = m_detailsClip.getChildByName("barScrollList") as MovieClip;
        // Direction is None here; every item added in Init_details passes Vertical itself.
        m_scrollListDetails = new BarScrollList(
            barScrollList.getChildByName<MovieClip>("scrollList"),
            barScrollList.getChildByName<MovieClip>("scrollBar"),
            0,ScrollList.ScrollListDirection.None);        
    }

    #endregion

    #region Init

    /// <summary>
    /// Expects m_combatResult and the colour fields to be set already, which
    /// DisplayCombatResultPanel does before calling it.
    /// </summary>
    private void Init()
    {
        // Each display opens on the first page.
        m_swapPages.ActualPosition = 0;
        // When the player attacks, the panel is centred vertically; otherwise its centre sits at
        // 45% of stage height. With stage 1000 and panel 400, y is 300 in the first case and 250
        // in the second.
        if (m_combatResult.TheAttackerIsThePlayer)
            m_root.y = (GetStage().stageHeight - m_root.height) / 2f;
        else
            m_root.y = 0.45f * GetStage().stageHeight - 0.5f * m_root.height;

        Init_common();
        Init_resume();
        Init_details();
    }

    /// <summary>
    /// Fills the header: result title, ratio and dice values, dice images, gauge colour and up to
    /// four modifier lines.
    /// </summary>
    private void Init_common()
    {
        ScenarioLogic lScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        // Exactly one of the two roll blocks is visible, depending on m_bombing.
        m_root.getChildByName<MovieClip>("groundAttackRoll").visible = m_bombing ? false : true;
        m_root.getChildByName<MovieClip>("bombingRoll").visible = m_bombing ? true : false;
        
        var lResult = string.Empty;
        // Picks a key suffix from the result type. && binds tighter than ||, so each else-if holds
        // two whole alternatives. For losses and retreats, a Left type with the player attacking
        // shares its suffix with the matching Right type with the player defending, and vice
        // versa. The destroyed cases match only when the player attacks, so with the player
        // defending they fall to the final suffix.
        if (m_combatResult.CombatResultType == CombatResultType.LeftDestroyed && m_combatResult.TheAttackerIsThePlayer)
        {
            lResult = "011";
        }
        else if (m_combatResult.CombatResultType == CombatResultType.LeftLoss &&
                 m_combatResult.TheAttackerIsThePlayer || m_combatResult.CombatResultType == CombatResultType.RightLoss &&
                 !m_combatResult.TheAttackerIsThePlayer)
        {
            lResult = "010";
        }
        else if (m_combatResult.CombatResultType == CombatResultType.RightLoss &&
                 m_combatResult.TheAttackerIsThePlayer || m_combatResult.CombatResultType == CombatResultType.LeftLoss &&
                 !m_combatResult.TheAttackerIsThePlayer)
        {
            lResult = "006";
        }
        else if (m_combatResult.CombatResultType == CombatResultType.RightDestroyed &&
                 m_combatResult.TheAttackerIsThePlayer)
        {
            lResult = "008";
        }
        else if (m_combatResult.CombatResultType == CombatResultType.RightRetreat &&
                 m_combatResult.TheAttackerIsThePlayer || m_combatResult.CombatResultType == CombatResultType.LeftRetreat &&
                 !m_combatResult.TheAttackerIsThePlayer)
        {
            lResult = "009";
        }
        else if (m_combatResult.CombatResultType == CombatResultType.LeftRetreat &&
                 m_combatResult.TheAttackerIsThePlayer || m_combatResult.CombatResultType == CombatResultType.RightRetreat &&
                 !m_combatResult.TheAttackerIsThePlayer)
        {
            lResult = "007";
        }
        else
        {
            lResult = "005";
        }

        TextField lTitle = m_root.getChildByName("title") as TextField;
        // The suffix is appended to a fixed key prefix to choose the title string.
        lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT" + lResult).ToUpper();

        string lCampaignName = lScenarioLogic.BattleName;
        // Bombing shows a single attacker ratio and the dice total without its modifier; the gauge
        // colour uses that same value.
        if (m_bombing)
        {
            lTitle = m_root.getChildByName("legendRatio") as TextField;
            lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN011").ToUpper();

            lTitle = m_root.getChildByName("valueRatio") as TextField;
            lTitle.text = m_combatResult.RatioAttFinal.ToString();

            lTitle = m_root.getChildByName("valueDice") as TextField;
            // With DiceFinal 7 and DiceModifier 2, this shows 5.
            lTitle.text = (m_combatResult.DiceFinal - m_combatResult.DiceModifier).ToString();

            var lClip = new ImgContainer(m_root.getChildByName("bombingRoll").getChildByName<MovieClip>("diceOne"), false);
            // Dice faces are images named after each die value under the battle's folder.
            // DicesList needs at least one entry, and a second image is added only when it holds
            // two or more.
            lClip.AddImage(lCampaignName + "/UniSWF/Dice/", "CombatResult_dots_" + m_combatResult.DicesList[0], true, false, false);
            if (m_combatResult.DicesList.Count > 1)
            {
                lClip = new ImgContainer(m_root.getChildByName("bombingRoll").getChildByName<MovieClip>("diceTwo"), false);
                lClip.AddImage(lCampaignName + "/UniSWF/Dice/", "CombatResult_dots_" + m_combatResult.DicesList[1], true, false, false);
            }
            MovieClip lClipJauge = m_root.getChildByName("jauge") as MovieClip;
            lClipJauge.colorTransform = UnityHelper.FloatArrayToColor(lScenarioLogic.GetDiceColor(m_combatResult.DiceFinal - m_combatResult.DiceModifier));
        }
        else
        {
            lTitle = m_root.getChildByName("legendRatio") as TextField;
            lTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN006");

            lTitle = m_root.getChildByName("valueRatio") as TextField;
            // A ground attack shows the final ratio as the attacker value, then a trimmed
            // localized separator, then the defender value.
            lTitle.text = m_combatResult.RatioAttFinal.ToString() + LocalstringManager.Instance.GetLocalstring("WB000TRACRT047").Trim() + m_combatResult.RatioDefFinal.ToString();

            lTitle = m_root.getChildByName("valueDice") as TextField;
            lTitle.text = m_combatResult.DiceFinal.ToString();

            TextField ltitle = m_root.getChildByName("groundAttackRoll").getChildByName("valueDiceModifiers") as TextField;
            TextField ltitle2 = m_root.getChildByName("groundAttackRoll").getChildByName("legendDiceModifiers") as TextField;
            // A zero modifier uses a different legend and blanks the value. A positive one gets an
            // explicit plus, so 2 shows +2, while -1 already carries its sign.
            if (m_combatResult.DiceModifier == 0)
            {
                ltitle2.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT046");
                ltitle.text = string.Empty;
            }
            else
            {
                ltitle2.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN008");
                if (m_combatResult.DiceModifier > 0)
                {
                    ltitle.text = "+" + m_combatResult.DiceModifier;
                }
                else
                {
                    ltitle.text = m_combatResult.DiceModifier.ToString();
                }
            }
            ImgContainer lClip = new ImgContainer(m_root.getChildByName("groundAttackRoll").getChildByName<MovieClip>("diceOne"), false);
            lClip.AddImage(lCampaignName + "/UniSWF/Dice/", "CombatResult_dots_" + m_combatResult.DicesList[0], true, false, false);
            if (m_combatResult.DicesList.Count > 1)
            {
                lClip = new ImgContainer(m_root.getChildByName("groundAttackRoll").getChildByName<MovieClip>("diceTwo"), false);
                lClip.AddImage(lCampaignName + "/UniSWF/Dice/", "CombatResult_dots_" + m_combatResult.DicesList[1], true, false, false);
            }

            MovieClip lClipJauge = m_root.getChildByName("jauge") as MovieClip;
            // Here the gauge colour comes from the final dice including the modifier, unlike the
            // bombing branch.
            lClipJauge.colorTransform = UnityHelper.FloatArrayToColor(lScenarioLogic.GetDiceColor(m_combatResult.DiceFinal));
        }

        // Seven fixed slots; the number of entries decides which of them form the layout.
        MovieClip lRatioLine1 = m_root.getChildByName("ratioValueLine1") as MovieClip;
        MovieClip lRatioLine2 = m_root.getChildByName("ratioValueLine2") as MovieClip;
        MovieClip lRatioLine3 = m_root.getChildByName("ratioValueLine3") as MovieClip;
        MovieClip lRatioLine4 = m_root.getChildByName("ratioValueLine4") as MovieClip;
        MovieClip lRatioLine5 = m_root.getChildByName("ratioValueLine5") as MovieClip;
        MovieClip lRatioLine6 = m_root.getChildByName("ratioValueLine6") as MovieClip;
        MovieClip lRatioLine7 = m_root.getChildByName("ratioValueLine7") as MovieClip;

        //Mise à jour des lignes de ratio par rapport aux bonus/malus
        List<string> lLegends = new List<string>();
        List<string> lValues = new List<string>();
        // The ratio before modifiers is listed only when DCA or ambush changes it. The list
        // therefore holds at most four entries, in this order: base ratio, DCA, ambush, retreat.
        if (m_combatResult.DCA || m_combatResult.Ambush)
        {
            if (m_bombing)
            {
                lLegends.Add(LocalstringManager.Instance.GetLocalstring("WB000TRACRT049"));
                lValues.Add(m_combatResult.RatioAttBeforeDCA.ToString());
            }
            else
            {
                lLegends.Add(LocalstringManager.Instance.GetLocalstring("WB000TRACRT040"));
                lValues.Add(m_combatResult.RatioAttBeforeDCA + ":" + m_combatResult.RatioDefBeforeDCA);
            }
        }
        if (m_combatResult.DCA)
        {
            lLegends.Add(LocalstringManager.Instance.GetLocalstring("WB000TRACRT028"));
            // A zero loss shows a dash instead of 0.
            lValues.Add(m_combatResult.DCARatioLoss == 0 ? "-" : m_combatResult.DCARatioLoss.ToString());
        }
        if (m_combatResult.Ambush)
        {
            lLegends.Add(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN024"));
            lValues.Add(m_combatResult.AmbushRatioLoss == 0 ? "-" : m_combatResult.AmbushRatioLoss.ToString());
        }
        // Retreat gets a legend chosen by who attacked and an empty value, which keeps lValues
        // index-aligned with lLegends.
        if (m_combatResult.Retreat)
        {
            if (m_combatResult.TheAttackerIsThePlayer)
            {
                lLegends.Add(LocalstringManager.Instance.GetLocalstring("WB000TRACRT030"));
            }
            else
            {
                lLegends.Add(LocalstringManager.Instance.GetLocalstring("WB000TRACRT031"));
            }
            lValues.Add(string.Empty);
        }

        //Gestion du visible/invisible des Ratios
        lRatioLine1.visible = lLegends.Count == 4;
        lRatioLine2.visible = lLegends.Count == 2 || lLegends.Count == 4;
        lRatioLine3.visible = lLegends.Count == 2 || lLegends.Count == 4;
        lRatioLine4.visible = lLegends.Count == 4;
        lRatioLine5.visible = lLegends.Count == 3;
        lRatioLine6.visible = lLegends.Count == 1 || lLegends.Count == 3;
        lRatioLine7.visible = lLegends.Count == 3;
        // Counts map to slots: 1 uses slot 6, 2 uses slots 2 and 3, 3 uses slots 5 to 7, 4 uses
        // slots 1 to 4, and 0 hides them all. For example, DCA and ambush without retreat give
        // three entries, shown in slots 5, 6 and 7.
        switch (lLegends.Count)
        {
            case 1:
                lRatioLine6.getChildByName<TextField>("legend").text = lLegends[0];
                lRatioLine6.getChildByName<TextField>("value").text = lValues[0];
                break;
            case 2:
                lRatioLine2.getChildByName<TextField>("legend").text = lLegends[0];
                lRatioLine3.getChildByName<TextField>("legend").text = lLegends[1];

                lRatioLine2.getChildByName<TextField>("value").text = lValues[0];
                lRatioLine3.getChildByName<TextField>("value").text = lValues[1];
                break;
            case 3:
                lRatioLine5.getChildByName<TextField>("legend").text = lLegends[0];
                lRatioLine6.getChildByName<TextField>("legend").text = lLegends[1];
                lRatioLine7.getChildByName<TextField>("legend").text = lLegends[2];

                lRatioLine5.getChildByName<TextField>("value").text = lValues[0];
                lRatioLine6.getChildByName<TextField>("value").text = lValues[1];
                lRatioLine7.getChildByName<TextField>("value").text = lValues[2];
                break;
            case 4:
                lRatioLine1.getChildByName<TextField>("legend").text = lLegends[0];
                lRatioLine2.getChildByName<TextField>("legend").text = lLegends[1];
                lRatioLine3.getChildByName<TextField>("legend").text = lLegends[2];
                lRatioLine4.getChildByName<TextField>("legend").text = lLegends[3];

                lRatioLine1.getChildByName<TextField>("value").text = lValues[0];
                lRatioLine2.getChildByName<TextField>("value").text = lValues[1];
                lRatioLine3.getChildByName<TextField>("value").text = lValues[2];
                lRatioLine4.getChildByName<TextField>("value").text = lValues[3];
                break;
        }
    }

    /// <summary>
    /// Fills the resume tab's two columns. Camp1 shows the attacker's figures when
    /// TheAttackerIsThePlayer is true and the defender's otherwise, and Camp2 shows the other side.
    /// The local Def and Att names follow Camp1 and Camp2, not the real roles.
    /// </summary>
    private void Init_resume()
    {
        MovieClip lUnitsLostContainerCamp1 = m_resumeClip.getChildByName("unitsLostContainerCamp1") as MovieClip;
        MovieClip lBgUnitDef = lUnitsLostContainerCamp1.getChildByName("bg") as MovieClip;
        MovieClip lUnitsLostContainerCamp2 = m_resumeClip.getChildByName("unitsLostContainerCamp2") as MovieClip;
        MovieClip lBgUnitAtt = lUnitsLostContainerCamp2.getChildByName("bg") as MovieClip;
        TextField lTextUnitDef = lUnitsLostContainerCamp1.getChildByName("text") as TextField;
        TextField lTextUnitAtt = lUnitsLostContainerCamp2.getChildByName("text") as TextField;
        MovieClip lStatusLostContainerCamp1 = m_resumeClip.getChildByName("statusLostContainerCamp1") as MovieClip;
        MovieClip lBgStatusLostDef = lStatusLostContainerCamp1.getChildByName("bg") as MovieClip;
        MovieClip lStatusLostContainerCamp2 = m_resumeClip.getChildByName("statusLostContainerCamp2") as MovieClip;
        MovieClip lBgStatusLostAtt = lStatusLostContainerCamp2.getChildByName("bg") as MovieClip;
        TextField lTextStatusLostDef = lStatusLostContainerCamp1.getChildByName("text") as TextField;
        TextField lTextStatusLostAtt = lStatusLostContainerCamp2.getChildByName("text") as TextField;

        MovieClip lValueStatusLostCombatDetailCamp1 = m_resumeClip.getChildByName("valueStatusDetail1Camp1") as MovieClip;
        MovieClip lBgValueStatusLostCombatDetailDef = lValueStatusLostCombatDetailCamp1.getChildByName("bg") as MovieClip;
        MovieClip lValueStatusLostCombatDetailCamp2 = m_resumeClip.getChildByName("valueStatusDetail1Camp2") as MovieClip;
        MovieClip lBgValueStatusLostCombatDetailAtt = lValueStatusLostCombatDetailCamp2.getChildByName("bg") as MovieClip;
        TextField lTextValueStatusLostCombatDetailDef = lValueStatusLostCombatDetailCamp1.getChildByName("text") as TextField;
        TextField lTextValueStatusLostCombatDetailAtt = lValueStatusLostCombatDetailCamp2.getChildByName("text") as TextField;

        MovieClip lValueStatusLostTirednessDetailCamp1 = m_resumeClip.getChildByName("valueStatusDetail2Camp1") as MovieClip;
        MovieClip lBgValueStatusLostTirednessDetailDef = lValueStatusLostTirednessDetailCamp1.getChildByName("bg") as MovieClip;
        MovieClip lValueStatusLostTirednessDetailCamp2 = m_resumeClip.getChildByName("valueStatusDetail2Camp2") as MovieClip;
        MovieClip lBgValueStatusLostTirednessDetailAtt = lValueStatusLostTirednessDetailCamp2.getChildByName("bg") as MovieClip;
        TextField lTextValueStatusLostTirednessDetailDef = lValueStatusLostTirednessDetailCamp1.getChildByName("text") as TextField;
        TextField lTextValueStatusLostTirednessDetailAtt = lValueStatusLostTirednessDetailCamp2.getChildByName("text") as TextField;
        Color lColorDef;
        Color lColorAtt;
        Color lColorDefLight;
        Color lColorAttLight;
        if (m_combatResult.TheAttackerIsThePlayer)
        {
            lColorDef = m_colorAtt;
            lColorAtt = m_colorDef;
            lColorDefLight = m_colorAttLight;
            lColorAttLight = m_colorDefLight;

            lTextUnitDef.text = m_combatResult.CombatLosses.attUnitLosses.ToString();
            lTextUnitAtt.text = m_combatResult.CombatLosses.defUnitLosses.ToString();
            lTextStatusLostDef.text = m_combatResult.CombatLosses.attStatusLosses.ToString();
            lTextStatusLostAtt.text = m_combatResult.CombatLosses.defStatusLosses.ToString();
            // The combat part of the status losses is the total minus the tiredness part, e.g. 5
            // lost with 2 from tiredness shows 3 and 2.
            lTextValueStatusLostCombatDetailDef.text = (m_combatResult.CombatLosses.attStatusLosses - m_combatResult.CombatLosses.attStatusLossesByTiredness).ToString();
            lTextValueStatusLostCombatDetailAtt.text = (m_combatResult.CombatLosses.defStatusLosses - m_combatResult.CombatLosses.defStatusLossesByTiredness).ToString();
            lTextValueStatusLostTirednessDetailDef.text = m_combatResult.CombatLosses.attStatusLossesByTiredness.ToString();
            lTextValueStatusLostTirednessDetailAtt.text = m_combatResult.CombatLosses.defStatusLossesByTiredness.ToString();
        }
        else
        {
            lColorDef = m_colorDef;
            lColorAtt = m_colorAtt;
            lColorDefLight = m_colorDefLight;
            lColorAttLight = m_colorAttLight;

            lTextUnitDef.text = m_combatResult.CombatLosses.defUnitLosses.ToString();
            lTextUnitAtt.text = m_combatResult.CombatLosses.attUnitLosses.ToString();
            lTextStatusLostDef.text = m_combatResult.CombatLosses.defStatusLosses.ToString();
            lTextStatusLostAtt.text = m_combatResult.CombatLosses.attStatusLosses.ToString();
            lTextValueStatusLostCombatDetailDef.text = (m_combatResult.CombatLosses.defStatusLosses - m_combatResult.CombatLosses.defStatusLossesByTiredness).ToString();
            lTextValueStatusLostCombatDetailAtt.text = (m_combatResult.CombatLosses.attStatusLosses - m_combatResult.CombatLosses.attStatusLossesByTiredness).ToString();
            lTextValueStatusLostTirednessDetailDef.text = m_combatResult.CombatLosses.defStatusLossesByTiredness.ToString();
            lTextValueStatusLostTirednessDetailAtt.text = m_combatResult.CombatLosses.attStatusLossesByTiredness.ToString();
        }

        // Each text takes the light colour of its column's side.
        lTextUnitDef.colorTransform = lColorDefLight;
        lTextUnitAtt.colorTransform = lColorAttLight;
        lTextStatusLostDef.colorTransform = lColorDefLight;
        lTextStatusLostAtt.colorTransform = lColorAttLight;
        lTextValueStatusLostCombatDetailDef.colorTransform = lColorDefLight;
        lTextValueStatusLostCombatDetailAtt.colorTransform = lColorAttLight;
        lTextValueStatusLostTirednessDetailDef.colorTransform = lColorDefLight;
        lTextValueStatusLostTirednessDetailAtt.colorTransform = lColorAttLight;

        // Color is a struct, so these copies take alpha 0.7 without changing lColorDef and
        // lColorAtt. The main backgrounds keep full colour and the detail rows get the translucent
        // copies.
        Color lColorDef2 = lColorDef;
        lColorDef2.a = 0.7f;
        Color lColorAtt2 = lColorAtt;
        lColorAtt2.a = 0.7f;

        lBgUnitDef.colorTransform = lColorDef;
        lBgUnitAtt.colorTransform = lColorAtt;
        lBgStatusLostDef.colorTransform = lColorDef;
        lBgStatusLostAtt.colorTransform = lColorAtt;
        lBgValueStatusLostCombatDetailDef.colorTransform = lColorDef2;
        lBgValueStatusLostCombatDetailAtt.colorTransform = lColorAtt2;
        lBgValueStatusLostTirednessDetailDef.colorTransform = lColorDef2;
        lBgValueStatusLostTirednessDetailAtt.colorTransform = lColorAtt2;
    }

    /// <summary>
    /// Rebuilds the details list: header labels, then one header line per stack followed by its
    /// unit lines, and an ambush line last when there was an ambush.
    /// </summary>
    private void Init_details()
    {
        MovieClip titleLine = m_detailsClip.getChildByName("titleLine") as MovieClip;
        TextField title = titleLine.getChildByName("textUnit") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT012").ToUpper();
        title = titleLine.getChildByName("text1") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT013").ToUpper();
        title = titleLine.getChildByName("text2") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT014").ToUpper();
        title = titleLine.getChildByName("text3") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT015").ToUpper();
        title = titleLine.getChildByName("text4") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT016").ToUpper();
        title = titleLine.getChildByName("text5") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT017").ToUpper();
        title = titleLine.getChildByName("textResult") as TextField;
        title.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT018").ToUpper();

        // Clears the list and returns pooled clips before refilling, so no lines from a previous
        // display remain.
        m_scrollListDetails.Clear();
        GUIManager.Instance.ResetMovieClipPool(m_stackLineClipName);
        GUIManager.Instance.ResetMovieClipPool(m_unitLineClipName);

        StackLinePanel lStackLinePanel = null;
        UnitLinePanel lUnitLinePanel;
        AmbushLinePanel lAmbushLinePanel = null;
        // Stacks are keyed by TitleStackExcelID concatenated with FlagStack.
        List<string> lStackListAlreadyCreated = new List<string>();
        bool lFirst = true;

        int lStackPowerSum = 0;

        var lCampaignName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;

        for (int i = 0; i < m_combatResult.UnitLineResultList.Count; i++)
        {
            UnitLineResult lUnitLineResult = m_combatResult.UnitLineResultList.ElementAt(i).Value;
            Color lColor = lUnitLineResult.ThisIsAnAttackerUnit ? m_colorAtt : m_colorDef;
            Color lColorLight = lUnitLineResult.ThisIsAnAttackerUnit ? m_colorAttLight : m_colorDefLight;
            // A new key adds a header. A key seen before never gets a second one, so its later
            // units are counted into whichever header is current.
            if (!lStackListAlreadyCreated.Contains(lUnitLineResult.TitleStackExcelID + lUnitLineResult.FlagStack))
            {
                // The previous header gets its sum only now, once its last unit is known; lFirst
                // skips this on the first stack, where there is no earlier header.
                if (!lFirst)
                {
                    lStackLinePanel.setValue(lStackPowerSum);
                }
                lStackPowerSum = 0;

                lStackListAlreadyCreated.Add(lUnitLineResult.TitleStackExcelID + lUnitLineResult.FlagStack);

                lStackLinePanel = GUIManager.Instance.GetMovieClipPooled<StackLinePanel>(m_stackLineClipName);
                lStackLinePanel.Initialize(lColorLight, lUnitLineResult.ThisIsAnAttackerUnit, lUnitLineResult.TitleStackExcelID,
                    lUnitLineResult.FlagStack);
                m_scrollListDetails.AddItem(lStackLinePanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
                if (lFirst)
                {
                    lFirst = false;
                }
            }
            lUnitLinePanel = GUIManager.Instance.GetMovieClipPooled<UnitLinePanel>(m_unitLineClipName);
            lUnitLinePanel.Initialize(lColor, lColorLight, lUnitLineResult, lCampaignName);
            m_scrollListDetails.AddItem(lUnitLinePanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);

            // Stack power adds Att for attacker units and Def for defender units, e.g. attacker
            // units with Att 3 and 4 give a header value of 7.
            lStackPowerSum += lUnitLineResult.ThisIsAnAttackerUnit ? lUnitLineResult.Att : lUnitLineResult.Def;
        }
        // Closes the last stack. lStackLinePanel is set only inside the loop, so this relies on at
        // least one unit line.
        lStackLinePanel.setValue(lStackPowerSum);
        if (m_combatResult.Ambush)
        {
            // The ambush line is created fresh rather than pooled, and its value comes from the
            // scenario's combat losses, not from m_combatResult.
            lAmbushLinePanel = new AmbushLinePanel(m_ambushLineClipName);
            lAmbushLinePanel.Initialize(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_combatLosses.ambushPVLosses);
            m_scrollListDetails.AddItem(lAmbushLinePanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
        }
    }

    #endregion

    #region Mouse events

    /// <summary>
    /// Runs only while loaded and visible. Whichever list has moved more than 1 unit further than
    /// the other since mouse-down takes the lock, and the other list is not updated until release.
    /// </summary>
    private void LateUpdate()
    {
        if (!m_loaded || !m_root.visible)
            return;

        if (m_scrollListDetails != null)
        {
            if (m_scrollListDetails.ScrollListClicked)
            {
                // E.g. the details list moved 6 and the pager 2: 6 - 2 = 4 > 1, so the vertical
                // drag wins and the pager pauses.
                if (MoveYDetails() - MoveX() > 1)
                {
                    m_moveYDetails = true;
                    m_moveX = false;
                }
            }
            else
                m_moveYDetails = false;

            // Skipped while a horizontal drag holds the lock.
            if (!m_moveX)
                m_scrollListDetails.Update();
        }

        if (m_swapPages != null)
        {
            if (m_swapPages.ScrollListClicked)
            {
                if (MoveX() - MoveYDetails() > 1)
                {
                    m_moveX = true;
                    m_moveYDetails = false;
                }
            }
            else
                m_moveX = false;

            if (!m_moveYDetails)
                m_swapPages.Update();
        }
    }

    /// <summary>
    /// Any release, wherever it happens, resets the close button frame and frees both drag locks.
    /// </summary>
    private void StageMouseUp(CEvent mouseEvent)
    {
        m_closeButton.gotoAndStop(1);

        m_moveX = false;
        m_moveYDetails = false;
    }

    /// <summary>
    /// Records baselines for MoveYDetails and MoveX at the start of every press.
    /// </summary>
    private void StageMouseDown(CEvent mouseEvent)
    {
        m_positionYDetails = m_scrollListDetails.GetPositionY();

        m_positionX = m_swapPages.GetPositionX();
    }

    private void CloseButtonMouseDown(CEvent mouseEvent)
    {
        m_closeButton.gotoAndStop(2);
    }

    /// <summary>
    /// Only plays the cancel sound and raises Closed; within this class the panel stays shown until
    /// HideCombatResultPanel is called.
    /// </summary>
    private void CloseButtonUp(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Cancel);
        m_closed = true;
    }

    /// <summary>
    /// Absolute vertical distance the details list has moved since the last mouse-down.
    /// </summary>
    private float MoveYDetails()
    {
        return Math.Abs(m_positionYDetails - m_scrollListDetails.GetPositionY());
    }

    private float MoveX()
    {
        return Math.Abs(m_positionX - m_swapPages.GetPositionX());
    }

    #endregion

    #region Animations

    /// <summary>
    /// Entry point for each combat. The result, bombing flag and colours must be stored before
    /// Init, because every Init step reads them.
    /// </summary>
    public void DisplayCombatResultPanel(CombatResult combatResult, bool reOpenCombatChoicePanel = false)
    {
        m_combatResult = combatResult;
        m_bombing = combatResult.Bombing;
        m_colorAtt = UnityHelper.WBColorToColor(combatResult.ColorLeft);
        m_colorDef = UnityHelper.WBColorToColor(combatResult.ColorRight);
        m_colorAttLight = UnityHelper.WBColorToColor(combatResult.ColorLeftLight);
        m_colorDefLight = UnityHelper.WBColorToColor(combatResult.ColorRightLight);
        m_reopenCombatChoicePanel = reOpenCombatChoicePanel;

        Init();
        ShowAnimation();
    }

    /// <summary>
    /// Makes the root visible at alpha 0 and tweens it to 1 over m_transitionTime.
    /// </summary>
    public override void ShowAnimation()
    {
        m_root.visible = true;
        m_root.alpha = 0;
        
        Hashtable lTweenHash = new Hashtable();
        lTweenHash.Add("time", m_transitionTime);
        lTweenHash.Add("alpha", 1);
        lTweenHash.Add("transition", "easeInOutQuint");
        GUIManager.AddTween(m_root, lTweenHash);
    }

    public void HideCombatResultPanel()
    {
        HideAnimation();
    }

    /// <summary>
    /// Starts from full opacity and fades to 0; HideComplete runs once the tween finishes.
    /// </summary>
    public override void HideAnimation()
    {
        m_root.alpha = 1;
        
        Hashtable lTweenHash = new Hashtable();
        lTweenHash.Add("time", m_transitionTime);
        lTweenHash.Add("alpha", 0);
        lTweenHash.Add("transition", "easeInOutQuint");
        GUIManager.AddTween(m_root, lTweenHash).OnComplete(HideComplete);
    }

    #endregion
}
