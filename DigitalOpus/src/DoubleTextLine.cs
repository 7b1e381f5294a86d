/*
 * Fills one row of the journal panel with two score columns. Each column has a localized title, a
 * raw value string and two pictograms that share the same picture and color. The pictures are
 * loaded from the battle's Pictos folder.
 */
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using GameRules;

public class DoubleTextLine : WBMovieClip
{
  public static string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:DoubleTextLine";

  /// <summary>
  /// Title arguments are localization keys, while value arguments are shown as given. The picto
  /// arguments are image names inside the "&lt;BattleName&gt;/UniSWF/Pictos/" folder, and positionY
  /// is the row's y inside its parent.
  /// </summary>
  public void Initialize(string titleLeft, string valueLeft, string pictoLeft, Color colorLeft, string titleRight, string valueRight, string pictoRight, Color colorRight, float positionY)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    TextField textField;

    // Left

    textField = (m_movieClip.getChildByName("firstText") as TextField);
    textField.text = LocalstringManager.Instance.GetLocalstring(titleLeft);
    textField.colorTransform = colorLeft;

    textField = (m_movieClip.getChildByName("secondText") as TextField);
    textField.text = LocalstringManager.Instance.GetLocalstring(titleRight);
    textField.colorTransform = colorRight;

    textField = (m_movieClip.getChildByName("firstScore") as TextField);
    textField.text = valueLeft;
    textField.colorTransform = colorLeft;

    textField = (m_movieClip.getChildByName("secondScore") as TextField);
    textField.text = valueRight;
    textField.colorTransform = colorRight;

    // Both "first" pictos take pictoLeft and colorLeft, and both "second" pictos take pictoRight
    // and colorRight. Each gets its own ImgContainer that loads the picture into that clip.
    MovieClip pictoField = (m_movieClip.getChildByName("firstLeftPicto") as MovieClip);

    ImgContainer pictoImg = new ImgContainer(pictoField, false);
    pictoImg.AddImage(scenarioLogic.BattleName + "/UniSWF/Pictos/", pictoLeft, true, false, false, new Color());
    pictoField.colorTransform = colorLeft;

    pictoField = (m_movieClip.getChildByName("firstRightPicto") as MovieClip);
    pictoImg = new ImgContainer(pictoField, false);
    pictoImg.AddImage(scenarioLogic.BattleName + "/UniSWF/Pictos/", pictoLeft, true, false, false, new Color());
    pictoField.colorTransform = colorLeft;

    pictoField = (m_movieClip.getChildByName("secondLeftPicto") as MovieClip);

    pictoImg = new ImgContainer(pictoField, false);
    pictoImg.AddImage(scenarioLogic.BattleName + "/UniSWF/Pictos/", pictoRight, true, false, false, new Color());
    pictoField.colorTransform = colorRight;

    pictoField = (m_movieClip.getChildByName("secondRightPicto") as MovieClip);

    pictoImg = new ImgContainer(pictoField, false);
    pictoImg.AddImage(scenarioLogic.BattleName + "/UniSWF/Pictos/", pictoRight, true, false, false, new Color());
    pictoField.colorTransform = colorRight;
    // The row is moved to its position only after all its fields are filled.
    m_movieClip.y = positionY;
  }
}
