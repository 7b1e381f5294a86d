/*
 * Shows one replenishment row: an uppercased title, a legend, a value in the given color and a
 * unit-type image. The image is loaded from the battle's Replenishment folder and tinted a fixed
 * translucent grey.
 */
using GameRules;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public class ReplenishmentLine : WBMovieClip
{
  private const int m_spacing = 7;

  public static string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:ReconstitutionPointsLine";

  /// <summary>
  /// titleID is a localization key, value is shown as given, imgFile names an image in
  /// "&lt;BattleName&gt;/UniSWF/Replenishment/", and positionY sets the row's y.
  /// </summary>
  public void Initialize(string titleID, Color color, string value, string imgFile, float positionY)
  {
    // This is a dark grey at 80% opacity, applied to the image clip after the image is added.
    Color color2 = new Color(0.224f, 0.224f, 0.224f, 0.8f);

    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    string path = scenarioLogic.BattleName + "/UniSWF/Replenishment/";

    TextField textField;

    textField = (m_movieClip.getChildByName("title") as TextField);
    textField.text = LocalstringManager.Instance.GetLocalstring(titleID).ToUpper();

    TextField textFieldRp = (m_movieClip.getChildByName("legend") as TextField);
    textFieldRp.text = StringUtils.ToUpperFirst(LocalstringManager.Instance.GetLocalstring("WB000TRATBP054"));

    textField = (m_movieClip.getChildByName("value") as TextField);
    textField.text = value;
    textField.colorTransform = color;
    // The value follows the legend's current width plus 7. For example, a legend at x 10 that is
    // 60 wide puts the value at x 77.
    textField.x = textFieldRp.x + textFieldRp.width + m_spacing;

    ImgContainer imageUnit = new ImgContainer(m_movieClip.getChildByName("img") as MovieClip, false);
    imageUnit.AddImage(path, imgFile, true, false, false, new Color());
    (m_movieClip.getChildByName("img") as MovieClip).colorTransform = color2;

    m_movieClip.y = positionY;
  }
}
