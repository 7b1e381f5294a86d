// Stand-in for the Unity engine, written for this project: Resources, the game's loadable assets.
// A path (without extension) is, in this order: a prefab the host registered
// (Engine.RegisterPrefab), what the host's Engine.ResourceResolver gives, a file of any extension
// under Engine.ResourcesRoot (a TextAsset), or, when a type of art is asked, a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = Engine.LoadPrefab(path);
                if (prefab != null) return prefab;
            }
            if (Engine.ResourceResolver != null)
            {
                Object resolved = Engine.BuildAsset(() => Engine.ResourceResolver(path, systemTypeInstance));
                if (resolved != null && systemTypeInstance.IsInstanceOfType(resolved)) return resolved;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null) return new TextAsset(file);
            }
            if (systemTypeInstance != typeof(Object) && !typeof(GameObject).IsAssignableFrom(systemTypeInstance)
                && !typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(TextAsset)
                && !systemTypeInstance.IsAbstract)
            {
                // A missing asset of another concrete type gives a new blank object named after
                // the last path part, unlike Unity, which returns null when nothing is found.
                Object art = (Object)Activator.CreateInstance(systemTypeInstance, true);
                art.name = Path.GetFileName(path);
                return art;
            }
            return null;
        }

        /// <summary>The file at root/path.* (any extension; names matched without regard to case if need be).</summary>
        private static string FindFile(string path)
        {
            if (Engine.ResourcesRoot == null) return null;
            string dir = Engine.ResourcesRoot;
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    if (Directory.Exists(dir))
                        foreach (string d in Directory.GetDirectories(dir))
                            if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                    if (next == null) return null;
                }
                dir = next;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            string loose = null;
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string stem = Path.GetFileNameWithoutExtension(f);
                if (stem == last) return f;
                if (loose == null && string.Equals(stem, last, StringComparison.OrdinalIgnoreCase)) loose = f;
            }
            return loose;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Gives an operation that is already done, unlike Unity, which unloads asynchronously.
            return new AsyncOperation { isDone = true };
        }
    }
}
