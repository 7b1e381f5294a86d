using UnityEngine;

/// <summary>
/// Tells the screen's shape, for the pictures and layouts that differ between the 4:3 screens the
/// swf pages were drawn for and wider ones. A screen is wide when its width is more than 1.5 times
/// its height (16:10 and 16:9 are wide; 4:3 and 3:2 are not).
/// </summary>
public class ScreenRatioChecker
{
    /// <summary>
    /// Widest ratio (width / height) still drawn as a standard screen.
    /// </summary>
    public const float WideScreenRatio = 1.5f;

    /// <summary>
    /// Added to the name of a picture that has a version drawn for wide screens.
    /// </summary>
    public const string WideScreenSuffix = "_Wide";

    private static ScreenRatioChecker s_instance;

    public static ScreenRatioChecker Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ScreenRatioChecker();
            }

            return s_instance;
        }
    }

    /// <summary>
    /// The screen's width divided by its height (1.333 on a 1024 x 768 screen).
    /// </summary>
    public float Ratio
    {
        get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 0f; }
    }

    public bool IsWideScreen()
    {
        return Ratio > WideScreenRatio;
    }

    /// <summary>
    /// The name of the picture's version for this screen: "LoadingScreen_ILL_Loading" on a standard
    /// screen, "LoadingScreen_ILL_Loading_Wide" on a wide one.
    /// </summary>
    public string GetDynamicAssetName(string assetName)
    {
        return IsWideScreen() ? assetName + WideScreenSuffix : assetName;
    }
}
