using System.Collections.Generic;

/// <summary>
/// The widgets of one symbol that a panel hands out again each time it refills a list (see
/// GUIManager.CreateMovieClipPool). GetNextFreeMovieClip gives the widgets in turn and makes a new
/// one when all are in use; Reset makes them all free again without taking them off the display
/// list (the caller clears its list and adds the widgets it takes again); UnloadAll unloads their
/// clips and forgets them.
/// </summary>
public class MovieClipPool<TWBMovieClip> : IMovieClipPool where TWBMovieClip : WBMovieClip, new()
{
    private readonly string m_movieClipAdress;
    private readonly IFactory<GUIManager> m_factory;
    private readonly List<TWBMovieClip> m_movieClips = new List<TWBMovieClip>();
    private int m_nextFree;

    public MovieClipPool(string movieClipAdress, IFactory<GUIManager> factory)
    {
        m_movieClipAdress = movieClipAdress;
        m_factory = factory;
    }

    /// <summary>
    /// Makes widgets until the pool holds at least that many.
    /// </summary>
    public void Initialize(int initialNumber)
    {
        while (m_movieClips.Count < initialNumber)
        {
            m_movieClips.Add(m_factory.Create<TWBMovieClip>(m_movieClipAdress));
        }
    }

    public WBMovieClip GetNextFreeMovieClip()
    {
        return GetNext();
    }

    public TWBMovieClip GetNext()
    {
        if (m_nextFree == m_movieClips.Count)
        {
            m_movieClips.Add(m_factory.Create<TWBMovieClip>(m_movieClipAdress));
        }

        return m_movieClips[m_nextFree++];
    }

    public void Reset()
    {
        m_nextFree = 0;
    }

    public void UnloadAll()
    {
        foreach (TWBMovieClip movieClip in m_movieClips)
        {
            if (movieClip.m_movieClip != null)
            {
                movieClip.m_movieClip.Unload();
            }
        }

        m_movieClips.Clear();
        m_nextFree = 0;
    }
}
