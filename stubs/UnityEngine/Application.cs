// Stand-in for the Unity engine, written for this project: Application, scene loading (each scene
// is a builder the host registered with Engine.RegisterScene), the game's folders and URLs.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_loadedLevelName = string.Empty;

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        public static bool isLoadingLevel { get { return Engine.SceneLoadPending; } }

        /// <summary>Loads the scene at the start of the next frame, destroying the objects not kept with DontDestroyOnLoad.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestSceneLoad(name, false);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.RequestSceneLoad(levelName, false);
        }

        /// <summary>Adds the scene's objects to those already there, at the start of the next frame.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Engine.RequestSceneLoad(levelName, true);
        }

        public static string persistentDataPath { get { return Engine.DataFolder; } }

        public static string dataPath
        {
            get
            {
                if (Engine.DataPath != null) return Engine.DataPath;
                return Engine.ResourcesRoot != null ? Path.GetDirectoryName(Path.GetFullPath(Engine.ResourcesRoot)) : Directory.GetCurrentDirectory();
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url)
        {
            Engine.OpenUrl?.Invoke(url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
