/*
 * Builds the reinforcements section of the journal panel. It shows a line counting the player's
 * arriving units, taken from the turn's UnitsListToRemove list, and lays those units out as unit
 * pieces in rows of five below the line. Turn 1 uses different title and line texts from later
 * turns.
 */
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using GameRules;

public class ReinforcementJournalZone : JournalZone
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ReinforcementZone";
  private const int m_spacing = 5;

  public ReinforcementJournalZone() : base(m_clipName)
  {
  }

  /// <summary>
  /// Must be called with the turn number. Only the value 1 changes which texts are shown.
  /// </summary>
  public void Initialize(Color color, int currentTurn)
  {
    this.updateBounds();

    // Removes the previous call's line and pieces, so Initialize can run again for each turn.
    ClearRemovableChilds();

    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);

    if (currentTurn == 1)
    {
      textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP016").ToUpper();
    }
    else
    {
      textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP014").ToUpper();
    }

    textLabel.colorTransform = color;

    List<UnitData> unitsArrived = scenarioLogic.TBPinfos.UnitsListToRemove;

    // -----------------------------
    // Textlines
    // -----------------------------

    float posY = height;

    // A new text line is created on every call and added to the base class's unload list. Earlier
    // lines are only taken off the display by ClearRemovableChilds.
    TextLineValue textBackup = CreateTextLine(TextLineValue.m_textLineClipName);

    posY += 10;

    if (currentTurn == 1)
    {
      textBackup.Initialize("WB000TRATBP045", color, "0", posY);
    }
    else
    {
      textBackup.Initialize("WB000TRATBP046", color, "0", posY);
    }

    AddChildRemovable(textBackup.m_movieClip);

    posY += (m_spacing + textBackup.m_movieClip.height);

    int count = 0;
    float pieceHeight = 0f;

    // Units of other factions are skipped. As in the other zones, count % 5 is the column, and
    // every fifth piece moves posY down by 25 plus the height of the last piece.
    for (int i = 0, iMax = unitsArrived.Count; i < iMax; ++i)
    {
      if (unitsArrived[i].GetUnitFaction(scenarioLogic.ParametersData) == scenarioLogic.ScenarioDatas.PlayerFaction)
      {
        if (0 != count && count % m_spacing == 0)
        {
          posY += 25f + pieceHeight;
        }

        UnitPiece pieceUnit = new UnitPiece(posY, count % m_spacing, unitsArrived[i]);
        AddChildRemovable(pieceUnit);
        AddUnitPieceToUnload(pieceUnit);

        pieceHeight = ((pieceUnit.m_bgClip.getChildByName("bg").height * pieceUnit.scaleY) * 1.5f) + 20;

        count++;
      }
    }

    // The line starts at "0" and shows the real count only after the loop.
    textBackup.SetValue(count.ToString());
  }
}
