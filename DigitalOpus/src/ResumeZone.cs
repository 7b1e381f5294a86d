/*
 * Builds the turn summary section of the journal panel. It shows the player's and the enemy's
 * victory points from the last turn, the units each side lost with counts and unit pieces, and the
 * change in controlled zones. Text lines and the score row come from the GUI manager's clip pools.
 * Unit pieces are created new and queued for unloading. Every element is added as a removable
 * child, so the next Initialize call clears it first.
 */
using System.Collections.Generic;
using GameRules;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public class ResumeZone : JournalZone
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ResumeZone";
  private const int m_spacing = 5;

  public ResumeZone() : base(m_clipName)
  {
  }

  public void Initialize(Color color)
  {
    // Runs before anything is added, so a new turn's summary replaces the previous one instead of
    // stacking on it.
    ClearRemovableChilds();

    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
    int controledZoneCount = scenarioLogic.TBPinfos.ControledZoneCountDifference;
    List<UnitData> lostedUnits = scenarioLogic.TBPinfos.LostedUnits;

    TextField textLabel;
    TextLineValue textLineValue;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP010").ToUpper();
    textLabel.colorTransform = color;

    // -----------------------------
    // Textlines
    // -----------------------------

    textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
    // A label line with an empty value, placed 10 below the zone's current height.
    textLineValue.Initialize("WB000TRAGEN015", color, string.Empty, height + 10);
    AddChildRemovable(textLineValue.m_movieClip);

    DoubleTextLine doubleText = GUIManager.Instance.GetMovieClipPooled<DoubleTextLine>(DoubleTextLine.m_clipName, string.Empty);

    // A Blue player puts the Blue title and picto in the left column in the zone color, with Red
    // on the right in black. A player of any other faction puts Red on the left. The player's
    // points always go left and the enemy's always go right.
    if (scenarioLogic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
    {
      doubleText.Initialize(scenarioLogic.BattleName + "TRAGEN002", scenarioLogic.TBPinfos.PlayerVictoryPointsLastTurn.ToString(), "picCampBlue", color, scenarioLogic.BattleName + "TRAGEN003", scenarioLogic.TBPinfos.EnemyVictoryPointsLastTurn.ToString(), "picCampRed", Color.black, height + 10);
    }
    else
    {
      doubleText.Initialize(scenarioLogic.BattleName + "TRAGEN003", scenarioLogic.TBPinfos.PlayerVictoryPointsLastTurn.ToString(), "picCampRed", color, scenarioLogic.BattleName + "TRAGEN002", scenarioLogic.TBPinfos.EnemyVictoryPointsLastTurn.ToString(), "picCampBlue", Color.black, height + 10);
    }

    AddChildRemovable(doubleText.m_movieClip);

    textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
    textLineValue.Initialize("WB000TRAGEN020", color, "0", height + 10);
    AddChildRemovable(textLineValue.m_movieClip);

    // Player pieces start at height + 5. From the sixth piece on, the row y is set to height + 10
    // rather than moved further down. j % 5 gives the column.
    float posZ = height + 5;
    int j = 0;

    // Player lost units

    for (int i = 0, iMax = lostedUnits.Count; i < iMax; ++i)
    {
      if (lostedUnits[i].GetUnitFaction(scenarioLogic.ParametersData) == scenarioLogic.ScenarioDatas.PlayerFaction)
      {
        if (0 != j && j % m_spacing == 0)
        {
          posZ = height + 10f;
        }

        UnitPiece pieceUnit = new UnitPiece(posZ, j % m_spacing, lostedUnits[i]);
        AddChildRemovable(pieceUnit);
        AddUnitPieceToUnload(pieceUnit);
        j++;
      }
    }

    // The player-loss line was created with "0" and is set to the number of pieces placed.
    textLineValue.SetValue(j.ToString());

    // Enemy lost units
    textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);
    // The enemy-loss line sits at height + 5 when the player lost nothing, and at height + 15
    // otherwise.
    textLineValue.Initialize("WB000TRAGEN021", color, "0", height + 5 * ((j == 0) ? 1 : 3));
    AddChildRemovable(textLineValue.m_movieClip);

    int k = 0;

    posZ = height + 5;

    for (int i = 0, iMax = lostedUnits.Count; i < iMax; ++i)
    {
      // This uses the same layout as the player loop. It takes every unit whose faction differs
      // from the player's.
      if (lostedUnits[i].GetUnitFaction(scenarioLogic.ParametersData) != scenarioLogic.ScenarioDatas.PlayerFaction)
      {
        if (0 != k && k % m_spacing == 0)
        {
          posZ = height + 10f;
        }

        UnitPiece pieceUnit = new UnitPiece(posZ, k % m_spacing, lostedUnits[i]);
        AddChildRemovable(pieceUnit);
        AddUnitPieceToUnload(pieceUnit);
        k++;
      }
    }

    textLineValue.SetValue(k.ToString());

    // Zone control

    posZ = height + 5;
    textLineValue = GUIManager.Instance.GetMovieClipPooled<TextLineValue>(TextLineValue.m_textLineClipName, string.Empty);

    // Zero or a gain shows the first label in the zone color. A loss shows the second label in
    // black with the magnitude; for example, -2 is shown as "2".
    if (controledZoneCount >= 0)
    {
      textLineValue.Initialize("WB000TRATBP026", color, controledZoneCount.ToString(), height + 10);
      AddChildRemovable(textLineValue.m_movieClip);
    }
    else
    {
      textLineValue.Initialize("WB000TRATBP027", Color.black, (-controledZoneCount).ToString(), height + 10);
      AddChildRemovable(textLineValue.m_movieClip);
    }
  }
}
