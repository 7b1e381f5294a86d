// The start of the game: the art the scripts load without saying its type. Nothing is drawn or
// played, so each is a blank placeholder of the type its folder holds (a sound, a material, else a
// picture); the text assets that ship are read as files, and the country flags, which the game
// probes for, exist only for the shipped countries. In the pages' clips, blank placeholders of the
// uniSWF stand-in, a scroll list's window has room for its lines, as in the real art.
using System;
using System.IO;
using UnityEngine;

public static class Art
{
    /// <summary>
    /// The shipped countries: the profile page lists the flags until one is missing.
    /// </summary>
    private const int CountryCount = 5;

    /// <summary>
    /// The lines of placeholder art (100 high each) that a scroll list's window has room for.
    /// </summary>
    private const int ScrollListLines = 50;

    /// <summary>
    /// The size of a placeholder clip's child of that name, where the art gives it one other than
    /// the stand-in's 100 x 100. A scroll list is a clip holding its lines' container and its mask,
    /// "scrollListMask", the window they are seen through, whose height the list takes for its own
    /// (ScrollList hides the lines below it, and scrolls when they go past it). The real art draws
    /// that window several lines high, for the lines its page is made to show; a placeholder window
    /// would hold only one line, every placeholder being as high as a line. So the window is a
    /// placeholder wide and has room for ScrollListLines placeholder lines, more than any list of
    /// the shipped battle fills (the longest, a turn's journal with all its zones, some 24), so
    /// that every list shows all its lines, as the real art shows a page's lines, and a longer one
    /// still scrolls.
    /// </summary>
    public static Vector2? PlaceholderChildSize(string name)
    {
        if (name == "scrollListMask")
        {
            return new Vector2(100f, ScrollListLines * 100f);
        }
        return null;
    }

    public static UnityEngine.Object Resolve(string path, Type type)
    {
        if (type != typeof(UnityEngine.Object))
        {
            return null;
        }
        if (path.StartsWith("Sound/") || path.Contains("/Sound/"))
        {
            return new AudioClip();
        }
        if (path.StartsWith("WB000/flags/PORCOU"))
        {
            int country;
            return int.TryParse(path.Substring("WB000/flags/PORCOU".Length), out country) && country >= 1 && country <= CountryCount ? new Texture2D(64, 42) : null;
        }
        if (path.Contains("/Materials/"))
        {
            return (Material)Activator.CreateInstance(typeof(Material), true);
        }
        if (File.Exists(Path.Combine(Engine.ResourcesRoot, path + ".txt")))
        {
            return null;
        }
        return new Texture2D(64, 64);
    }
}
