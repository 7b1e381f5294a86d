/// <summary>
/// Ids of the interface sounds that SoundGUIManager.PlayGUISound(int) plays: the id picks the row
/// "WB000SOUSGE" + id (three digits) of the sound parameters, whose first column names the clip.
/// The numbered calls use the same rows (1 for a click, 4 for a closed panel, 6 for a cancel).
/// </summary>
public enum GUISound
{
    Click = 1,
    ZoomIn = 2,
    ZoomOut = 3,
    Close = 4,
    Open = 5,
    Cancel = 6,
    Validate = 7,
}
