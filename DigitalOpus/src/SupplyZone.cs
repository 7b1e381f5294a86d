/*
 * Builds the supply section of the journal panel, with three lines giving how many units have
 * high, medium and low supply. The constructor creates and places the lines once, with black
 * values read from the scenario at that moment. UpdateValues later refreshes the three values and
 * recolors them and the title, so the scenario logic must already exist when the zone is built.
 */
using GameRules;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public class SupplyZone : JournalZone
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:SupplyZone";
  private const int m_spacing = 5;

  // ----------------------------------------------------------
  // ATTRIBUTES
  // ----------------------------------------------------------

  private TextLineValue m_unitCountSupplyHigh;
  private TextLineValue m_unitCountSupplyMedium;
  /// <summary>
  /// These lines are created through CreateTextLine, so the base Unload releases their clips.
  /// </summary>
  private TextLineValue m_unitCountSupplyLow;

  // ----------------------------------------------------------
  // CONSTRUCTORS
  // ----------------------------------------------------------

  public SupplyZone() : base(m_clipName)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    m_unitCountSupplyHigh = CreateTextLine(TextLineValue.m_textLineClipName);
    m_unitCountSupplyMedium = CreateTextLine(TextLineValue.m_textLineClipName);
    m_unitCountSupplyLow = CreateTextLine(TextLineValue.m_textLineClipName);

    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN005").ToUpper();

    textLabel = (getChildByName("description") as TextField);
    // The description clip is hidden, and the lines start 10 below the zone's height.
    textLabel.visible = false;

    // -----------------------------
    // Textlines
    // -----------------------------

    float posY = height;
    posY += 10;

    m_unitCountSupplyHigh.Initialize("WB000TRATBP038", Color.black, scenarioLogic.TBPinfos.UnitCountSupplyHigh.ToString(), posY);
    // Uses plain addChild rather than AddChildRemovable, so ClearRemovableChilds leaves these
    // three lines in place. The base Unload still unloads their clips.
    addChild(m_unitCountSupplyHigh.m_movieClip);

    posY += (m_spacing + m_unitCountSupplyHigh.m_movieClip.height);

    m_unitCountSupplyMedium.Initialize("WB000TRATBP039", Color.black, scenarioLogic.TBPinfos.UnitCountSupplyMedium.ToString(), posY);
    addChild(m_unitCountSupplyMedium.m_movieClip);

    posY += (m_spacing + m_unitCountSupplyMedium.m_movieClip.height);

    m_unitCountSupplyLow.Initialize("WB000TRATBP040", Color.black, scenarioLogic.TBPinfos.UnitCountSupplyLow.ToString(), posY);
    addChild(m_unitCountSupplyLow.m_movieClip);
  }

  /// <summary>
  /// Leaves the lines where the constructor put them. It only rewrites the title text, the title
  /// color and the three values and colors.
  /// </summary>
  public void UpdateValues(Color color)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN005").ToUpper();
    textLabel.colorTransform = color;

    // -----------------------------
    // Textlines
    // -----------------------------

    m_unitCountSupplyHigh.SetValue(scenarioLogic.TBPinfos.UnitCountSupplyHigh.ToString(), color);
    m_unitCountSupplyMedium.SetValue(scenarioLogic.TBPinfos.UnitCountSupplyMedium.ToString(), color);
    m_unitCountSupplyLow.SetValue(scenarioLogic.TBPinfos.UnitCountSupplyLow.ToString(), color);
  }
}
