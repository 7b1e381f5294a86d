/// <summary>
/// One line of a ScenarioScrollList, holding a link string and its index in the list. When created
/// clickable, mouse down forwards to the list's ButtonMouseDown and mouse up forwards to its
/// MouseUp with this line's index, so a tap without dragging selects the line. Unload removes both
/// listeners and drops the list reference before the base unload.
/// </summary>
public class ScenarioScrollListText : WBMovieClipOptimized
{
    private string m_link;
    private ScenarioScrollList m_scrollListRef;
    private int m_position;

	public ScenarioScrollListText(string scenarioScrollListTextClipName, bool cliquable, ScenarioScrollList scrollListRef = null, int position = 0, string link = "") : base(scenarioScrollListTextClipName) 
	{
        m_link = link;
        m_scrollListRef = scrollListRef;
        m_position = position;
        
        if (cliquable)
        {
            addEventListener(pumpkin.events.MouseEvent.MOUSE_UP, MouseUp);
            addEventListener(pumpkin.events.MouseEvent.MOUSE_DOWN, MouseDown);
        }
	}

    public string Link
    {
        get
        {
            return m_link;
        }
    }

    void MouseUp(pumpkin.events.CEvent mouseEvent)
    {
        m_scrollListRef.MouseUp(m_position);
    }

    void MouseDown(pumpkin.events.CEvent mouseEvent)
    {
        m_scrollListRef.ButtonMouseDown();
    }

    public override void Unload()
    {
        removeEventListener(pumpkin.events.MouseEvent.MOUSE_UP, MouseUp);
        removeEventListener(pumpkin.events.MouseEvent.MOUSE_DOWN, MouseDown);
        m_scrollListRef = null;
        base.Unload();
    }

}
