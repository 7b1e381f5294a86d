/*
 * Builds the journal panel section that lists the player's available air units in two groups. The
 * first line counts bombing-mission units and the second counts ground-attack units, and each line
 * is followed by a grid of unit pieces. Initialize clears whatever an earlier call added, then
 * places elements from top to bottom with a running posY and finally sets the zone height from it.
 * Every element goes through the JournalZone removable and unload lists, so the base class can
 * take it down again.
 */
using System.Collections.Generic;
using GameRules;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public class AirUnitsZone : JournalZone
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:AirUnitsZone";
  private const int m_spacing = 5;

  // ----------------------------------------------------------
  // ATTRIBUTES
  // ----------------------------------------------------------

  private TextLineValue m_airUnitTextLine1;
  /// <summary>
  /// Both lines are created once in the constructor through CreateTextLine, so every Initialize
  /// call reuses them, and the base Unload releases their clips.
  /// </summary>
  private TextLineValue m_airUnitTextLine2;

  // ----------------------------------------------------------
  // CONSTRUCTORS
  // ----------------------------------------------------------

  public AirUnitsZone() : base(m_clipName)
  {
    m_airUnitTextLine1 = CreateTextLine(TextLineValue.m_textLineClipName);
    m_airUnitTextLine2 = CreateTextLine(TextLineValue.m_textLineClipName);
  }

  public void Initialize(Color color)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
    List<AirUnitLogic> unitStepOnMapAir = scenarioLogic.GetAirUnits(StackGetterFlags.Player | StackGetterFlags.Available, AirUnitMissionFlags.GroundAttack);
    List<AirUnitLogic> unitAir = scenarioLogic.GetAirUnits(StackGetterFlags.Player | StackGetterFlags.Available, AirUnitMissionFlags.Bombing);

    this.updateBounds();
    // Removes the children tracked by an earlier Initialize call, so calling it again does not
    // stack duplicate lines and pieces.
    ClearRemovableChilds();

    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN010").ToUpper();
    textLabel.colorTransform = color;

    textLabel = (getChildByName("description") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP060");

    // The zone height is first set to the bottom of the description, and the lines below are
    // placed from there.
    height = (textLabel.y + textLabel.height);

    float posY = height;

    // -----------------------------
    // Textlines
    // -----------------------------
    posY += 10;

    m_airUnitTextLine1.Initialize("WB000TRATBP061", color, string.Empty, posY);
    AddChildRemovable(m_airUnitTextLine1.m_movieClip);

    posY += (m_spacing + m_airUnitTextLine1.m_movieClip.height);

    int i, count = 0;
    float pieceHeight = 0f;

    // Only units of the player's faction are placed, and m_spacing also sets pieces per row. With
    // 7 matching units, counts 0 to 4 fill columns 0 to 4. At count 5, posY moves down by 25 plus
    // the last piece height, and counts 5 and 6 take columns 0 and 1.
    for (i = 0; i < unitAir.Count; ++i)
    {
      if (unitAir[i].AirUnitData.GetUnitFaction(scenarioLogic.ParametersData) == scenarioLogic.ScenarioDatas.PlayerFaction)
      {
        if (0 != count && count % m_spacing == 0)
        {
          posY += 25f + pieceHeight;
        }

        UnitPiece pieceUnit = new UnitPiece(posY, count % m_spacing, unitAir[i].AirUnitData);
        AddChildRemovable(pieceUnit);
        AddUnitPieceToUnload(pieceUnit);

        // This is recomputed for each piece. For example, a bg clip 40 high at scaleY 1 gives 40 *
        // 1.5 + 20 = 80.
        pieceHeight = ((pieceUnit.m_bgClip.getChildByName("bg").height * pieceUnit.scaleY) * 1.5f) + 20;

        count++;
      }
    }

    // The line was created with an empty value, so the count is filled in only after the loop.
    m_airUnitTextLine1.SetValue(count.ToString());

    // -----------------------------
    // Textline 2
    // -----------------------------

    posY += pieceHeight + 5 * ((count == 0) ? 1 : 5) + 5;

    m_airUnitTextLine2.Initialize("WB000TRATBP062", color, string.Empty, posY);
    AddChildRemovable(m_airUnitTextLine2.m_movieClip);

    posY += (m_spacing + m_airUnitTextLine2.m_movieClip.height);
    count = 0;
    pieceHeight = 0;

    for (i = 0; i < unitStepOnMapAir.Count; ++i)
    {
      if (unitStepOnMapAir[i].AirUnitData.GetUnitFaction(scenarioLogic.ParametersData) == scenarioLogic.ScenarioDatas.PlayerFaction)
      {
        if (0 != count && count % m_spacing == 0)
        {
          posY += 10f + pieceHeight;
        }

        UnitPiece pieceUnit = new UnitPiece(posY, count % m_spacing, unitStepOnMapAir[i].AirUnitData);
        AddChildRemovable(pieceUnit);
        AddUnitPieceToUnload(pieceUnit);

        pieceHeight = ((pieceUnit.m_bgClip.getChildByName("bg").height * pieceUnit.scaleY) * 1.5f) + 20;

        count++;
      }
    }

    m_airUnitTextLine2.SetValue(count.ToString());

    // Adds the last piece height, so the zone height covers the final row of ground-attack pieces.
    height = pieceHeight + posY;
  }
}
