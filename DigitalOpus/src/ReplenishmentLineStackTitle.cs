/*
 * Builds the title row for one unit type in a replenishment list. Initialize, called after
 * construction, reads the current scenario logic, shows the unit type's localized name in upper
 * case, and loads that type's icon from the battle's replenishment image folder.
 */
using GameRules;
using pumpkin.display;
using pumpkin.text;
using System;
using UnityEngine;

public class ReplenishmentLineStackTitle : WBMovieClip
{

	public ReplenishmentLineStackTitle() : base()
	{

	}

    public void Initialize(ScenarioConstants.UnitType unitType)
    {
        ScenarioLogic pScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        (m_movieClip.getChildByName("replenishmentLineStackTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring(pScenarioLogic.GetUnitTypeLocalId(unitType)).ToUpper();

        ImgContainer img = new ImgContainer(m_movieClip.getChildByName("replenishmentLineStackImg") as MovieClip, false);
        img.AddImage(pScenarioLogic.BattleName + "/UniSWF/Replenishment/", "Replenishment_Icon_" + unitType.ToString(), true);
    }
}
