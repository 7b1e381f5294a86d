/*
 * Base row for a unit in the combat panel. Initialize stores the unit, its ground stack or air
 * unit, and the colors, then fills in the name, state frame, profile and insignia from whichever
 * source is given; the stack is used when both are set. Subclasses extend SetColorTransform and
 * override SetSelected, which does nothing here. IsSupportUnit and IsUnitAir treat any row without
 * a stack as an air unit.
 */
using System;
using pumpkin.display;
using GameRules;
using pumpkin.events;
using WBShared;
using pumpkin.text;
using UnityEngine;

public class UnitSmallCombatPanel : WBMovieClip
{
    private const string m_suffixeImg = "_128";
    /// <summary>
    /// The owning page; subclasses cast it to the concrete panel type.
    /// </summary>
    protected GuiUniSWF m_panelRef;
    protected String m_excelId;
    protected Color m_color;
    protected Color m_colorLight;
    protected UnitData m_unitData;
    protected StackLogic m_stackToDisplayRef;
    protected AirUnitLogic m_airUnitRef;
    protected ImgContainer m_imgContainerUnitInsign;
    /// <summary>
    /// Saved so subclasses can restore the insignia's visibility after redrawing.
    /// </summary>
    protected bool m_lastUnitInsignVisible;
    /// <summary>
    /// Reset to false by Initialize; the details handlers open nothing while it is true.
    /// </summary>
    protected bool m_parentIsClosing;

    public UnitSmallCombatPanel()
        : base()
    {

    }

    public bool ParentIsClosing
    {
        get { return m_parentIsClosing; }
        set { m_parentIsClosing = value; }
    }


    /// <summary>
    /// unitData must be non-null because its ExcelId is read right away. Either stackToDisplay or
    /// airUnitRef should be set, since only they supply the name, state and images.
    /// </summary>
    public virtual void Initialize(GuiUniSWF panelRef, Color color, Color colorLight, UnitData unitData, StackLogic stackToDisplay, AirUnitLogic airUnitRef)
    {
        m_panelRef = panelRef;
        m_excelId = unitData.ExcelId;
        m_unitData = unitData;
        m_parentIsClosing = false;

        // set a one frame sticked panel
        m_movieClip.x = 0.0f;
        m_movieClip.y = 0.0f;
        m_movieClip.visible = true;

        // color
        m_color = color;
        m_colorLight = colorLight;
        m_stackToDisplayRef = stackToDisplay;
        m_airUnitRef = airUnitRef;

        // These defaults stand for an air unit or when no source is given: state frame 0, an empty
        // name id, and "0" meaning no image.
        int state = 0;
        String nameId = String.Empty;
        String profileName = "0";
        String insigniaName = "0";

        if (stackToDisplay != null)
        {
            state = stackToDisplay.GetIntUnitStatus(unitData);
            nameId = stackToDisplay.GetNameLocalId(unitData);
            profileName = stackToDisplay.Get2DProfileName(unitData, 1, false);
            insigniaName = stackToDisplay.GetUnitInsignia(unitData);
        }
        else if (airUnitRef != null)
        {
            nameId = airUnitRef.GetNameLocalId();
            profileName = airUnitRef.Get2DProfileName(false);
            insigniaName = airUnitRef.GetUnitInsigna(unitData);
        }
        
        TextField nameField = m_movieClip.getChildByName("unitName") as TextField;
        nameField.text = LocalstringManager.Instance.GetLocalstring(nameId);

        TextField stateTitle = m_movieClip.getChildByName("stateTitle") as TextField;
        stateTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN002").ToUpper();

        MovieClip stateVisual = m_movieClip.getChildByName("state") as MovieClip;
        // An air unit keeps state 0, since only a stack supplies a status.
        stateVisual.gotoAndStop(state);
        
        ImgContainer profileContainer = new ImgContainer(m_movieClip.getChildByName("ImgContainerUnitH") as MovieClip, false);
        m_imgContainerUnitInsign = new ImgContainer(m_movieClip.getChildByName("img2") as MovieClip, false);

        // The image folder is taken from the battle name of whichever source is set. The
        // visibility flag is recorded either way so subclasses can restore it.
        if (insigniaName != "0")
        {
            if (stackToDisplay != null)
            {
                m_imgContainerUnitInsign.AddImage(stackToDisplay.ScenarioLogic.BattleName + "/UniSWF/UnitFlag/", insigniaName, true, false, false, new Color(0, 0, 0, 0));
            }
            else if (airUnitRef != null)
            {
                m_imgContainerUnitInsign.AddImage(airUnitRef.ScenarioLogic.BattleName + "/UniSWF/UnitFlag/", insigniaName, true, false, false, new Color(0, 0, 0, 0));
            }
            m_lastUnitInsignVisible = true;
        }
        else
        {
            m_lastUnitInsignVisible = false;
        }
        m_imgContainerUnitInsign.Root.visible = m_lastUnitInsignVisible;

        // The profile image name gets the _128 suffix and is loaded from the battle's UnitProfile
        // folder.
        if (profileName != "0")
        {
            if (stackToDisplay != null)
            {
                profileContainer.AddImage(stackToDisplay.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", profileName + m_suffixeImg, false, true, false, new Color(0, 0, 0, 0));
            }
            else if (airUnitRef != null)
            {
                profileContainer.AddImage(airUnitRef.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", profileName + m_suffixeImg, false, true, false, new Color(0, 0, 0, 0));
            }
        }

        SetColorTransform();
    }

    

    /// <summary>
    /// Applies the light color to the name, state title, detail button and state visual.
    /// </summary>
    protected virtual void SetColorTransform()
    {
        TextField textField = m_movieClip.getChildByName("unitName") as TextField;
        textField.colorTransform = m_colorLight;

        textField = m_movieClip.getChildByName("stateTitle") as TextField;
        textField.colorTransform = m_colorLight;

        MovieClip detailIcon = m_movieClip.getChildByName("detailButton") as MovieClip;
        detailIcon.colorTransform = m_colorLight;

        detailIcon = m_movieClip.getChildByName("state") as MovieClip;
        detailIcon.colorTransform = m_colorLight;
    }


    public UnitData GetUnitData()
    {
        return m_unitData;
    }

    /// <summary>
    /// An air unit, meaning any row without a stack, always counts as support.
    /// </summary>
    public bool IsSupportUnit()
    {
        if (m_stackToDisplayRef != null)
        {
            return m_stackToDisplayRef.IsUnitSupport(m_unitData);
        }
        else
        {
            // air unit
            return true;
        }
    }

    public bool IsUnitAir()
    {
        return m_stackToDisplayRef == null;
    }

    /// <summary>
    /// Does nothing here; UnitPlayerSmallCombatPanel overrides it.
    /// </summary>
    public virtual void SetSelected(bool selected, bool updateParent)
    {
    }
}
