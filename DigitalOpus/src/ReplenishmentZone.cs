/*
 * Builds the replenishment section of the journal panel. The title depends on the player faction's
 * replenishment mode. Only in the manual-by-unit-type mode does it list one pooled
 * ReplenishmentLine for each unit type that has points. The section height is then set to the
 * bottom of the last line.
 */
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using GameRules;

public class ReplenishmentZone : JournalZone
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ReconstitutionZone";
  private const int m_spacing = 25;

  public ReplenishmentZone() : base(m_clipName)
  {
    // Creates a pool of 5 ReplenishmentLine clips once. Initialize then takes its lines from this
    // pool.
    GUIManager.Instance.CreateMovieClipPool<ReplenishmentLine>(ReplenishmentLine.m_clipName, 5, string.Empty);
  }

  public void Initialize(Color color)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    ClearRemovableChilds();
    // Clears the old children and resets the pool before new lines are requested, so each call can
    // get pooled lines again instead of stacking them.
    GUIManager.Instance.ResetMovieClipPool(ReplenishmentLine.m_clipName, string.Empty);

    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);

    // The Automatic mode gets its own title. Every other mode shares the second title.
    if (scenarioLogic.GetReplenishmentModeForFaction(scenarioLogic.ScenarioDatas.PlayerFaction) == ScenarioConstants.ReplenishmentMode.Automatic)
    {
      textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT016").ToUpper();
    }
    else
    {
      textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT001").ToUpper();
    }

    textLabel.colorTransform = color;

    // Description
    textLabel = (getChildByName("description") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP055");

    height = (textLabel.y + textLabel.height);

    // -----------------------------
    // Textlines
    // -----------------------------

    float posY = height;
    posY += 25;
    ReplenishmentLine textLineReplenish = null;

    // In any mode other than ManualUnitTypes no lines are added, and the height ends 25 below the
    // description.
    if (scenarioLogic.GetReplenishmentModeForFaction(scenarioLogic.ScenarioDatas.PlayerFaction) == ScenarioConstants.ReplenishmentMode.ManualUnitTypes)
    {
      // Covers every unit type from Type1 to Type4.
      // ReplenishmentByTypePoints is indexed from 0, hence i - 1. Types with 0 points get no line.
      for (int i = (int)ScenarioConstants.UnitType.Type1; i <= (int)ScenarioConstants.UnitType.Type4; ++i)
      {
        // For example, if only Type2 and Type4 have points, two lines are added with icons
        // "Replenishment_Icon_Type2" and "Replenishment_Icon_Type4", each 25 plus the line height
        // below the one before.
        if (scenarioLogic.TBPinfos.ReplenishmentByTypePoints[i - 1] > 0)
        {
          textLineReplenish = GUIManager.Instance.GetMovieClipPooled<ReplenishmentLine>(ReplenishmentLine.m_clipName, string.Empty);
          textLineReplenish.Initialize(
            scenarioLogic.GetUnitTypeLocalId((ScenarioConstants.UnitType)i),
            color,
            scenarioLogic.TBPinfos.ReplenishmentByTypePoints[i - 1].ToString(),
            "Replenishment_Icon_Type" + i.ToString(),
            posY);

          AddChildRemovable(textLineReplenish.m_movieClip);

          posY += (m_spacing + textLineReplenish.m_movieClip.height);
        }
      }
    }

    // The section height is the y just past the last line, plus the 25 gap that follows it.
    height = posY;
  }
}
