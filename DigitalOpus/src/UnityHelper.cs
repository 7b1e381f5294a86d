using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Conversion class.
/// Conversion from a difference model to an another one.
/// </summary>
public class UnityHelper
{
    public const string ValriliaURL = "http://www.studio.example/";
    public const string WarsAndBattlesURL = "http://game-site.example/en/";
    public const string ForumURL ="http://game-site.example/forum/";
    public const string SupportURL = "http://game-site.example/forum/viewtopic.php?f=9&t=6548";
    public const string AidURL = "http://game-site.example/forum/viewtopic.php?f=9&t=6547";
    public const string FacebookURL = "https://www.facebook.com/ExampleGamePage?fref=ts";
    public const string TwitterURL = "https://twitter.com/examplegamepage";
    public const string PolicyENURL = "http://game-site.example/en/privacy-policy/";
    public const string PolicyFRURL = "http://game-site.example/fr/politique-de-confidentialite/";
    public const string StoreURL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
    #region Static functions

    /// <summary>
    /// Conversion from WBColor to Unity Color.
    /// </summary>
    /// <param name="color">The WBColor.</param>
    /// <returns>The Unity Color.</returns>
    public static Color WBColorToColor(GameRules.WBColor color)
    {
        return new Color(color.m_red, color.m_green, color.m_blue, color.m_alpha);
    }

    /// <summary>
    /// Conversion from float[] to Unity Color.
    /// </summary>
    /// <param name="color">The float[].</param>
    /// <returns>The Unity Color.</returns>
    public static Color FloatArrayToColor(float[] color)
    {
        // Needs at least four elements in RGBA order.
        return new Color(color[0], color[1], color[2], color[3]);
    }

    /// <summary>
    /// Conversion from Unity Color to WBColor.
    /// </summary>
    /// <param name="color">The Unity Color.</param>
    /// <returns>The WBColor.</returns>
    public static GameRules.WBColor ColorToWBColor(Color color)
    {
        return new GameRules.WBColor(color.r, color.g, color.b, color.a);
    }

    /// <summary>
    /// Search for a Transform recursively starting from the specified Transform.
    /// </summary>
    /// <param name="startingPoint">The Transform that can contains the searched Transform.</param>
    /// <param name="name">The name of the searched Transform.</param>
    /// <returns>The Transform.</returns>
    public static Transform FindTransform(Transform startingPoint, string name)
    {
        // Depth-first search; with several matches, the first popped is returned, not necessarily
        // the shallowest.
        Stack<Transform> stack = new Stack<Transform>();

        stack.Push(startingPoint);

        while (stack.Count > 0)
        {
            Transform current = stack.Pop();

            // The starting point itself is checked, so it may be returned.
            if (current.name.Equals(name))
            {
                return current;
            }

            foreach (Transform child in current)
            {
                stack.Push(child);
            }
        }

        // Null when nothing in the hierarchy has that exact name.
        return null;
    }

    public static void ParticleCorrectBugPosition(GameObject particle)
    {
        if (particle != null)
        {
            // Turning everything off, then on again, makes the particle object and its direct
            // children re-enable; grandchildren are not touched.
            particle.SetActive(false);
            for (int i = 0; i < particle.transform.childCount; i++)
            {
                GameObject child = particle.transform.GetChild(i).gameObject;
                if (child != null)
                {
                    child.SetActive(false);
                }
            }
            particle.SetActive(true);
            for (int i = 0; i < particle.transform.childCount; i++)
            {
                GameObject child = particle.transform.GetChild(i).gameObject;
                if (child != null)
                {
                    child.SetActive(true);
                }
            }
        }
    }

    public static void SetLayerRecusively(GameObject go, int layer)
    {
        // Breadth-first walk; removing index 0 makes each step cost grows with the list size.
        List<GameObject> toManage = new List<GameObject>();
        toManage.Add(go);

        while (toManage.Count > 0)
        {
            GameObject current = toManage[0];
            toManage.Remove(current);

            // Null entries are skipped instead of stopping the walk.
            if (current != null)
            {
                current.layer = layer;

                for (int i = 0; i < current.transform.childCount; i++)
                {
                    toManage.Add(current.transform.GetChild(i).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Clears AI and line-drawing caches so they can be collected before the forced GC.
    /// </summary>
    public static void FreeStaticMemory()
    {
        GameRules.IA.IAStackPositionHelper.FreeStaticCache();
        GameRules.IA.IADefenseObjectiveSide.ResetInterestCache();
        if(GameRules.MapCoordinate.m_lineDrawingCache != null)
        {
            GameRules.MapCoordinate.m_lineDrawingCache.Clear();
            // Setting the cache to null lets the next user recreate it; the null check keeps
            // repeated calls harmless.
            GameRules.MapCoordinate.m_lineDrawingCache = null;
        }
        System.GC.Collect();
    }
    #endregion
}
