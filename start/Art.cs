// The start of the game: the art the scripts load without saying its type. Nothing is drawn or
// played, so each is a blank placeholder of the type its folder holds (a sound, a material, else a
// picture); the text assets that ship are read as files, and the country flags, which the game
// probes for, exist only for the shipped countries.
using System;
using System.IO;
using UnityEngine;

public static class Art
{
    /// <summary>
    /// The shipped countries: the profile page lists the flags until one is missing.
    /// </summary>
    private const int CountryCount = 5;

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
