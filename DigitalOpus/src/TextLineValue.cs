/*
 * A reusable journal panel row that pairs a localized title with a value string. Sections create
 * it, position it with Initialize and update its value through one of the two SetValue overloads,
 * which leave the title and position alone.
 */
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public class TextLineValue : WBMovieClip
{
  private const int m_spacing = 10;

  public static string m_textLineClipName = "Swf/Ingame/IngameJournalPanel.swf:TextLineValue";

  public void Initialize(string titleID, Color color, string value, float positionY)
  {
    TextField textField;

    // Title
    textField = (m_movieClip.getChildByName("title") as TextField);
    textField.text = LocalstringManager.Instance.GetLocalstring(titleID);
    // Fixes srcWidth to the width the title has after its text is set.
    textField.srcWidth = textField.width;

    // Value
    textField = (m_movieClip.getChildByName("value") as TextField);
    textField.text = value;
    textField.colorTransform = color;

    // Sets the row's y inside its parent section last, after both fields are filled.
    m_movieClip.y = positionY;
  }

  /// <summary>
  /// Changes only the text, so any color set earlier is kept.
  /// </summary>
  public void SetValue(string value)
  {
    TextField textField = (m_movieClip.getChildByName("value") as TextField);
    textField.text = value;
  }

  /// <summary>
  /// Sets the text through the other overload, then recolors the value field.
  /// </summary>
  public void SetValue(string value, Color color)
  {
    SetValue(value);

    TextField textField = (m_movieClip.getChildByName("value") as TextField);
    textField.colorTransform = color;
  }
}
