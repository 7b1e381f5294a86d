/// <summary>
/// A widget that holds its clip in m_movieClip instead of being one: the lines and small panels
/// that GUIManager's movie-clip pools and its WBMovieClipFactory hand out. A pool or the factory
/// makes the widget with its parameterless constructor (the generic new() constraint takes no
/// argument), then gives it its clip with CreateBaseClip; a widget made by hand may call
/// CreateBaseClip itself or use the constructor with the clip's name. Callers put m_movieClip in
/// their lists and containers.
/// </summary>
public class WBMovieClip : IWBMovieClip<GUIManager>
{
    /// <summary>
    /// The widget's clip, made from its symbol ("file.swf:Symbol"); null until CreateBaseClip.
    /// </summary>
    public WBMovieClipOptimized m_movieClip;

    public WBMovieClip()
    {
    }

    public WBMovieClip(string movieClipAdress)
    {
        CreateBaseClip(movieClipAdress);
    }

    /// <summary>
    /// Makes the widget's clip from the symbol; a clip made before is unloaded first.
    /// </summary>
    public void CreateBaseClip(string movieClipAdress)
    {
        if (m_movieClip != null)
        {
            m_movieClip.Unload();
        }

        m_movieClip = new WBMovieClipOptimized(movieClipAdress);
    }
}
