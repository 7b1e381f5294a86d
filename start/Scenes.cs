// The start of the game: the scenes, built in code as the Unity editor would have saved them.
using UnityEngine;

public static class Scenes
{
    public const string Boot = "Boot";

    public static void Register()
    {
        Engine.RegisterScene(Boot, BuildBoot);
        Engine.RegisterScene("SplashScreen", () => new GameObject("SplashScreenSceneManager").AddComponent<SplashScreenSceneManager>());
        Engine.RegisterScene("Portal", () => new GameObject("Portal").AddComponent<Portal>());
        GameScenario.Register();
    }

    /// <summary>
    /// The first scene: its loader creates the application folders, then loads the splash screen.
    /// </summary>
    private static void BuildBoot()
    {
        SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        Set(loader, "m_levelToLoad", "SplashScreen");
    }

    /// <summary>
    /// An inspector value of a serialized private field.
    /// </summary>
    public static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(component, value);
    }
}
