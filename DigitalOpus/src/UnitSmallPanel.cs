/*
 * Renders one unit row of a stack list as a Flash movie clip: name, attack, defense, movement, a
 * status frame, a profile image and an insignia. It lets the player toggle the unit in a selection
 * list it shares by reference with the owning UnitStackPanel. Initialize must run first, because
 * it fills the fields that every other method reads. It also decides the tint, and whether clicks
 * can select, from whether the stack is an enemy's and whether the unit is available. Each
 * selection change moves the clip between frame 1 (unselected) and frame 2 (selected), reapplies
 * images, colours and positions on the new frame, and reports the change to the owning panel
 * through UnitSelectionChange.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.globalization;
using pumpkin.utils;
using pumpkin.swf;
using GameRules;

class UnitSmallPanel : WBMovieClip
{
    /// <summary>
    /// Appended to the name returned by Get2DProfileName to form the profile image requested in
    /// DisplayFlagAndUnitProfile.
    /// </summary>
    const string m_suffixeImg = "_128";
    /// <summary>
    /// Key used for membership in m_selectedUnitsRef and to look the unit up again in the stack
    /// when the detail button is clicked.
    /// </summary>
    string m_excelId;
    GameRules.UnitData m_unitData;
    bool m_selected;
    /// <summary>
    /// List owned by the caller; setSelected adds or removes m_excelId in it directly, so the
    /// UnitStackPanel sees each change, and this class never adds the same id twice.
    /// </summary>
    List<string> m_selectedUnitsRef;
    UnitStackPanel m_unitStackPanelRef;
    GameRules.StackLogic m_lastDisplayedStack;
    /// <summary>
    /// Tint for the stat values, toggle, select button and bolt; set once in Initialize, and the
    /// titles reuse its RGB with a lower alpha.
    /// </summary>
    Color m_color;

    public UnitSmallPanel()
    {
    }

    /// <summary>
    /// Must be called before any other member: it puts the clip back on frame 1 at the origin,
    /// stores the references later handlers rely on, and syncs the selection state from the shared
    /// list before the branch below picks the tint.
    /// </summary>
    public void Initialize(string unitPanelClipName, Color color, GameRules.StackLogic stackToDisplay, GameRules.UnitData unitData, List<string> selectedUnits, UnitStackPanel unitStackPanelRef)
    {
        m_movieClip.x = 0;
        m_movieClip.y = 0;
        m_movieClip.gotoAndStop(1);
        
        m_selectedUnitsRef = selectedUnits;
        m_excelId = unitData.ExcelId;
        m_unitData = unitData;
        m_lastDisplayedStack = stackToDisplay;
        m_unitStackPanelRef = unitStackPanelRef;

        // Reapplies any selection already recorded in the shared list; setSelected also redraws
        // the row and notifies the owning panel.
        setSelected(m_selectedUnitsRef.Contains(m_excelId));

        // Unit profile button
        MovieClip iconClip = m_movieClip.getChildByName("detailButton") as MovieClip;
        iconClip.gotoAndStop(1);
        new TwoStateButton(iconClip, null, null, UnitDetailsClick);

        // Activation button
        if (stackToDisplay.IsEnemyStack())
        {
            m_color = color;
            Debug.Log("m_color  " + m_color);
            setSelected(false);

        }
        else if (unitData.IsAvailable)
        {
            m_color = color;
            MovieClip selectUnitZoneMC = m_movieClip.getChildByName("selectUnitZone") as MovieClip;
            selectUnitZoneMC.addEventListener(MouseEvent.CLICK, UnitSelected);
        }
        else
        {
            m_color = new Color(1f, 1f, 1f, 0.65f);
            setSelected(false);
        }

        TextField unitName = m_movieClip.getChildByName("unitName") as TextField;
        unitName.text = LocalstringManager.Instance.GetLocalstring(stackToDisplay.GetNameLocalId(unitData));
        unitName.colorTransform = m_color;

        TextField attackTitle = m_movieClip.getChildByName("attackTitle") as TextField;
        attackTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT001").ToUpper();
        TextField defenseTitle = m_movieClip.getChildByName("defenseTitle") as TextField;
        defenseTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT002").ToUpper();
        TextField movementTitle = m_movieClip.getChildByName("movementTitle") as TextField;
        movementTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT003").ToUpper();
        TextField stateTitle = m_movieClip.getChildByName("stateTitle") as TextField;
        stateTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN002").ToUpper();

        // Runs after the titles are filled, so their tint and the name's x position match the case
        // chosen above.
        SetColorTransformAndPositions();

        // Stats
        TextField attack = m_movieClip.getChildByName("attack") as TextField;
        attack.text = stackToDisplay.GetUnitNormalAttack(unitData).ToString();
        TextField defense = m_movieClip.getChildByName("defense") as TextField;
        defense.text = stackToDisplay.GetUnitNormalDefense(unitData).ToString();
        TextField movement = m_movieClip.getChildByName("movement") as TextField;
        movement.text = stackToDisplay.GetUnitCurrentMovement(unitData).ToString();

        // State
        MovieClip state = m_movieClip.getChildByName("state") as MovieClip;
        // The integer status is used directly as the frame number of the state clip, so each
        // status needs a matching frame.
        state.gotoAndStop(stackToDisplay.GetIntUnitStatus(unitData));

        DisplayFlagAndUnitProfile();

        UpdateBolt();
    }

    /// <summary>
    /// Builds new image containers over the current frame's children each time, then requests the
    /// profile and insignia images from the battle's UniSWF folders.
    /// </summary>
    private void DisplayFlagAndUnitProfile()
    {
        //Profile
        ImgContainer unitImg = new ImgContainer(m_movieClip.getChildByName("ImgContainerUnit") as MovieClip, false);
        // Called again on each selection change because gotoAndStop swaps the frame and the
        // profile and insignia images have to be added to the new frame's containers.
        string imgName = m_lastDisplayedStack.Get2DProfileName(m_unitData, 1, false);
        unitImg.AddImage(m_lastDisplayedStack.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", imgName + m_suffixeImg, true, false, false, new Color());

        ImgContainer insignContainer = new ImgContainer(m_movieClip.getChildByName("ImgContainerUnitInsign") as MovieClip, false);
        string insignPath = m_lastDisplayedStack.GetUnitInsignia(m_unitData);
        // A unit without its own insignia falls back to its parent formation's insignia.
        if (insignPath == null)
        {
            insignPath = m_lastDisplayedStack.GetMotherFormationInsignia(m_unitData);
        }
        insignContainer.AddImage(m_lastDisplayedStack.ScenarioLogic.BattleName + "/UniSWF/UnitFlag/", insignPath, true, false, false, new Color());
    }


    /// <summary>
    /// Opens the detail page for the unit fetched again from the stack by m_excelId, then hides the
    /// stack panel; a click the scroll list rejects (IsValidClick false) does nothing, not even the
    /// sound.
    /// </summary>
    private void UnitDetailsClick(CEvent mouseEvent)
    {
        if (m_unitStackPanelRef.UnitScrollList.IsValidClick())
        {
            // Marks the tutorial step tied to opening unit details as done.
            WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT027");

            if (m_lastDisplayedStack != null)
            {
                UnitData unitRef = m_lastDisplayedStack.GetUnit(m_excelId);
                if (unitRef != null)
                {
                    UnitDetailsPanel unitDetailsPanelRef = (UnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitDetailsPanel);
                    unitDetailsPanelRef.NewDisplayUnitDetailsPanel(unitRef, m_lastDisplayedStack, UniSWFPageId.UnitStackPanel);

                    UnitStackPanel unitStackPanel = (UnitStackPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitStackPanel);
                    unitStackPanel.HideUnitStack();
                }
                else
                {
                    Debug.LogError("Could not find Unit to display : " + m_excelId);
                }
            }
            else
            {
                Debug.LogError("Could not find m_lastDisplayedStack ");
            }

            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click, 0);
        }
    }

    /// <summary>
    /// Selecting is always allowed; deselecting is allowed only when EnoughUnitSelected returns
    /// true for this unit. Example: the unit is selected and EnoughUnitSelected returns false, so
    /// the condition is false || false, a 3-second in-game message appears, and the state stays.
    /// </summary>
    private void UnitSelected(CEvent mouseEvent)
    {
        if (m_unitStackPanelRef.UnitScrollList.IsValidClick())
        {
            if (m_unitStackPanelRef.EnoughUnitSelected(m_lastDisplayedStack.GetUnit(m_excelId)) || !m_selected)
                setSelected(!m_selected);
            else
            {
                GUIManager.Instance.DisplayIngameMessage("WB000TRAUCT033", "WB000TRAUCT036", 3f);
            }
        }
    }

    /// <summary>
    /// Switches the frame, re-adds the images lost with the frame change, keeps the shared list in
    /// step (no duplicate id, no removal of an absent one), redraws colours and the bolt, and
    /// always reports the full list to the panel, even when the state did not change.
    /// </summary>
    private void setSelected(bool selected)
    {
        m_selected = selected;
        if (m_selected)
        {
            m_movieClip.gotoAndStop(2);

            MovieClip selectButton = m_movieClip.getChildByName("selectButton") as MovieClip;
            selectButton.colorTransform = m_color;

            DisplayFlagAndUnitProfile();
            // Make sure it's in selected Units
            if (!m_selectedUnitsRef.Contains(m_excelId))
            {
                m_selectedUnitsRef.Add(m_excelId);
            }
        }
        else
        {
            m_movieClip.gotoAndStop(1);
            DisplayFlagAndUnitProfile();

            // Make sure it's not in selected Units
            if (m_selectedUnitsRef.Contains(m_excelId))
            {
                m_selectedUnitsRef.Remove(m_excelId);
            }
        }

        SetColorTransformAndPositions();
        UpdateBolt();

        m_unitStackPanelRef.UnitSelectionChange(m_lastDisplayedStack, m_selectedUnitsRef);
    }

    /// <summary>
    /// Public so the owner can refresh it; the bolt shows only for activated, available units,
    /// tinted with m_color until the unit has attacked and plain opaque white afterwards.
    /// </summary>
    public void UpdateBolt()
    {
        MovieClip activateBolt = m_movieClip.getChildByName("activateBolt") as MovieClip;
        activateBolt.visible = (m_unitData.m_unitImpulsionData.Activated && m_unitData.IsAvailable);
        if (!m_unitData.m_unitImpulsionData.HasAlreadyAttack)
        {
            activateBolt.colorTransform = m_color;
        }
        else
        {
            activateBolt.colorTransform = new Color(1f, 1f, 1f, 1f);
        }
    }

    public bool isSelected()
    {
        return m_selected;
    }

    /// <summary>
    /// Resolves every child by name again, since the frame may have changed since the last call.
    /// </summary>
    private void SetColorTransformAndPositions()
    {
        TextField unitName = m_movieClip.getChildByName("unitName") as TextField;

        MovieClip selectToggle = m_movieClip.getChildByName("selectToggle") as MovieClip;
        // Enemy and unavailable units get no select toggle, and the name moves left from x 30 to x
        // 10 to fill the space.
        if (m_lastDisplayedStack.IsEnemyStack() || !m_unitData.IsAvailable)
        {
            selectToggle.visible = false;
            unitName.x = 10;
        }
        else
        {
            selectToggle.visible = true;
            unitName.x = 30;
        }

        // Titles use the side colour at 0.65 alpha and both images are reset to full opacity. An
        // unavailable unit has m_color white at 0.65, so its titles become white at 0.35 and both
        // images are set to half alpha.
        Color textColor = new Color(m_color.r, m_color.g, m_color.b, 0.65f);
        MovieClip img = m_movieClip.getChildByName("ImgContainerUnit") as MovieClip;
        MovieClip imgInsign = m_movieClip.getChildByName("ImgContainerUnitInsign") as MovieClip;
        img.colorTransform = new Color(1f, 1f, 1f, 1f);
        imgInsign.colorTransform = new Color(1f, 1f, 1f, 1f);
        if (!m_unitData.IsAvailable)
        {
            textColor = new Color(m_color.r, m_color.g, m_color.b, 0.35f);
            img.colorTransform = new Color(1f, 1f, 1f, 0.5f);
            imgInsign.colorTransform = new Color(1f, 1f, 1f, 0.5f);
        }

        TextField attackTitle = m_movieClip.getChildByName("attackTitle") as TextField;
        attackTitle.colorTransform = textColor;
        TextField defenseTitle = m_movieClip.getChildByName("defenseTitle") as TextField;
        defenseTitle.colorTransform = textColor;
        TextField movementTitle = m_movieClip.getChildByName("movementTitle") as TextField;
        movementTitle.colorTransform = textColor;
        TextField stateTitle = m_movieClip.getChildByName("stateTitle") as TextField;
        stateTitle.colorTransform = textColor;

        selectToggle.colorTransform = m_color;
        if (m_selected)
        {
            MovieClip selectButton = m_movieClip.getChildByName("selectButton") as MovieClip;
            selectButton.colorTransform = m_color;
        }

        MovieClip selectUnitZoneMC = m_movieClip.getChildByName("selectUnitZone") as MovieClip;
        selectUnitZoneMC.alpha = 0; //petite vérif qui pourrait assurer l'opacité du "background" en cas de problème

        TextField attack = m_movieClip.getChildByName("attack") as TextField;
        attack.colorTransform = m_color;
        TextField defense = m_movieClip.getChildByName("defense") as TextField;
        defense.colorTransform = m_color;
        TextField movement = m_movieClip.getChildByName("movement") as TextField;
        movement.colorTransform = m_color;
        MovieClip state = m_movieClip.getChildByName("state") as MovieClip;
        state.colorTransform = m_color;
    }
}
