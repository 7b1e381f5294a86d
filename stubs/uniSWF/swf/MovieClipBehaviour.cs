// Stand-in for the uniSWF renderer, written for this project: MovieClipBehaviour, the component
// that shows a clip on its GameObject (in the 3D scene, not on the stage; nothing is drawn). The
// host, as the inspector would, sets symbol ("file.swf:Symbol"); Awake makes the clip, a blank
// placeholder (again on each call). The live behaviours' clips are searched by SwfHost's lookups.
using System.Collections.Generic;
using pumpkin.display;
using UnityEngine;

public class MovieClipBehaviour : MonoBehaviour
{
    private static readonly List<MovieClipBehaviour> s_all = new List<MovieClipBehaviour>();

    private MovieClip m_movieClip;

    /// <summary>The symbol shown, "file.swf:Symbol" (set by the host, as in the inspector).</summary>
    public string symbol;

    /// <summary>Frames a second of the clip (kept as state).</summary>
    public int fps = 30;

    public MovieClip movieClip
    {
        get
        {
            if (m_movieClip == null) MakeClip();
            return m_movieClip;
        }
    }

    /// <summary>The tint of the clip (its colorTransform).</summary>
    public Color colorTransform
    {
        get { return movieClip.colorTransform; }
        set { movieClip.colorTransform = value; }
    }

    /// <summary>Behaviours whose GameObject is alive and active in the scene.</summary>
    internal static IEnumerable<MovieClipBehaviour> Live()
    {
        s_all.RemoveAll(b => b == null);
        foreach (MovieClipBehaviour b in s_all.ToArray())
            if (b.enabled && ActiveInScene(b.transform)) yield return b;
    }

    private static bool ActiveInScene(Transform t)
    {
        for (; t != null; t = t.parent)
            if (!t.gameObject.activeSelf) return false;
        return true;
    }

    public void Awake()
    {
        MakeClip();
        if (!s_all.Contains(this)) s_all.Add(this);
    }

    private void MakeClip()
    {
        m_movieClip = new MovieClip(symbol ?? string.Empty);
    }

    /// <summary>Draws the clip's current frame (nothing is drawn).</summary>
    public void renderFrame()
    {
    }
}
