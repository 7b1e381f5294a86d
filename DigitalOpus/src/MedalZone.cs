/*
 * Empty MovieClip subclass whose constructor adds no content of its own.
 */
using pumpkin.text;
using pumpkin.display;
using UnityEngine;

public class MedalZone : MovieClip
{
    private const string m_clipName = "Swf/Ingame/IngameJournalPanel.swf:MedalZoneText";

    public MedalZone()
    {
    }
}
