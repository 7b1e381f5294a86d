/*
 * Fills the weather section of the journal panel. It shows the current weather pictogram next to
 * its label and up to seven forecast pictograms for coming turns, taken from the scenario logic.
 * Icons are named "IconeMeteo_" plus the weather value and are loaded from the battle's
 * PictosMeteo folder.
 */
using GameRules;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public class MeteoZone : WBMovieClipOptimized
{
  private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:MeteoZone";

  private const int m_spacing = 10;
  private const int m_nbWeatherPrevisionMax = 7;

  public MeteoZone() : base(m_clipName)
  {
  }

  public void Initialize(Color color)
  {
    TextField textLabel;

    // Title
    textLabel = (getChildByName("textLineTitle").getChildByName("text") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN004").ToUpper();
    textLabel.colorTransform = color;

    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

    // -----------------------------
    // Current weather
    // -----------------------------

    textLabel = (getChildByName("titleDay") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP031");
    // Fixing srcWidth to the width after the text is set lets the pictogram below be placed right
    // after the text. For example, a label at x 20 with width 80 puts the picto at x 110.
    textLabel.srcWidth = textLabel.width;

    MovieClip pictoField = (getChildByName("pictoDay") as MovieClip);
    pictoField.x = textLabel.x + textLabel.srcWidth + m_spacing;

    // Pictogram
    ImgContainer pictoWeather = new ImgContainer(pictoField, false);
    pictoWeather.AddImage(scenarioLogic.BattleName + "/UniSWF/PictosMeteo/", "IconeMeteo_" + scenarioLogic.CurrentWeather, true, false, false, new Color());

    // -----------------------------
    // Next weather
    // -----------------------------

    textLabel = (getChildByName("titleNext") as TextField);
    textLabel.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP032");
    // Forecasts have no meaning on the last turn, so the "next" label is hidden then.
    textLabel.visible = (!scenarioLogic.IsLastTurn());

    ImgContainer pictoMeteo;

    // The slots are clips named "pictoNext1" to "pictoNext7". Only the slots up to the forecast
    // count are updated. With 3 forecasts, slots 4 to 7 are left as they were, although an
    // ImgContainer is still created for each of them.
    for (int i = 1; i <= m_nbWeatherPrevisionMax; ++i)
    {
      MovieClip pictoNext = (getChildByName("pictoNext" + i.ToString()) as MovieClip);
      pictoMeteo = new ImgContainer(pictoNext, false);

      if (i <= scenarioLogic.GetWeatherForecasts())
      {
        int nextWeather = scenarioLogic.GetWeatherNextTurn(i);

        // A forecast weather value of 0 hides its slot instead of loading an icon.
        if (nextWeather != 0)
        {
          pictoNext.visible = true;
          pictoMeteo.AddImage(scenarioLogic.BattleName + "/UniSWF/PictosMeteo/", "IconeMeteo_" + nextWeather, true, false, false, new Color());
        }
        else
        {
          pictoNext.visible = false;
        }
      }
    }
  }
}
