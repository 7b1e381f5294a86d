/*
 * Shows one unit type's replenishment points and icon at a fixed height. Initialize must come
 * first: it places the clip, keeps the unit type and the panel, fills in the points and loads the
 * icon from the battle's folder. A caller can then lay units out with SetPositionX and GetWidth,
 * and refresh the text with UpdatePoints.
 */
using GameRules;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

class ReplenishmentTopUnit : WBMovieClip
{
    private const float positionTopUnitY = 49f;

    private ScenarioConstants.UnitType m_unitType;
    private ReplenishmentPanel m_replenishmentPanelRef;
    private TextField m_replenishmentPoints;

	public ReplenishmentTopUnit() : base()
	{

	}

    public void Initialize(ScenarioConstants.UnitType unitType, ReplenishmentPanel replenishmentPanelRef)
    {
        m_movieClip.y = positionTopUnitY;

        m_unitType = unitType;

        m_replenishmentPanelRef = replenishmentPanelRef;

        ScenarioLogic pScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        m_replenishmentPoints = m_movieClip.getChildByName("replenishmentPoints") as TextField;
        // The panel's points array is indexed by the enum value minus one, so the unit type with
        // value 1 reads entry 0.
        m_replenishmentPoints.text = m_replenishmentPanelRef.ReplenishmentPoints[(int)m_unitType - 1].ToString();

        ImgContainer img = new ImgContainer(m_movieClip.getChildByName("unitTypeIcon") as MovieClip, false);
        img.AddImage(pScenarioLogic.BattleName + "/UniSWF/Replenishment/", "Replenishment_Icon_" + m_unitType.ToString(), true);
    }

    public void SetPositionX(float x)
    {
        m_movieClip.x = x;
    }

    public float GetWidth()
    {
        return m_movieClip.width;
    }

    public void UpdatePoints()
    {
        m_replenishmentPoints.text = m_replenishmentPanelRef.ReplenishmentPoints[(int)m_unitType - 1].ToString();
    }
}
