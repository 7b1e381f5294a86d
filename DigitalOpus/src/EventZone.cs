/*
 * Shows one scenario event in the journal panel: a title, a description and an optional photo. All
 * three are found by building keys from the battle name and the event index.
 */
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

public class EventZone : WBMovieClipOptimized
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:EventZone";

  public EventZone() : base(m_clipName)
  {
  }

  /// <summary>
  /// For example, eventIndex 3 reads the "&lt;BattleName&gt;TRAEVT…" and
  /// "&lt;BattleName&gt;TRAEVD…" strings, with the converted index appended, for the title and the
  /// description.
  /// </summary>
  public void Initialize(Color color, int eventIndex)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP011").ToUpper();
    textLabel.colorTransform = color;

    // Label
    string textEvent = (scenarioLogic.BattleName + "TRAEVT" + ScenarioDataHelper.FastConvertNumberToString(eventIndex));
    string textEventText = (scenarioLogic.BattleName + "TRAEVD" + ScenarioDataHelper.FastConvertNumberToString(eventIndex));

    textLabel = (getChildByName("title") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring(textEvent);
    textLabel = (getChildByName("description") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring(textEventText);

    // -----------------------------
    // Image data
    // -----------------------------

    // Target image
    ImgContainer imageTarget = new ImgContainer(getChildByName("image") as MovieClip, false);

    string path = (scenarioLogic.BattleName + "/UniSWF/EventPhotos/");
    // The photo id comes from the event's scenario parameter, read with index 4.
    string name = (scenarioLogic.BattleName + "EVENUM" + ScenarioDataHelper.FastConvertNumberToString(eventIndex));

    string imageId = scenarioLogic.ParametersData.GetParameterString(name, 4);

    // The photo clip is hidden when the id is null, empty or "0", so an event without a photo
    // leaves no empty frame.
    if (imageId != null && imageId != "0" && imageId.Length > 0)
    {
      imageTarget.Root.visible = true;
      imageTarget.AddImage(path, imageId, true, false, false, new Color());
    }
    else
    {
      imageTarget.Root.visible = false;
    }
  }
}
