// Stand-in for the in-app purchase store plugin, written for this project: StoreAnswer, not a
// plugin member: the store's answers wait for the engine's next frame. A hidden GameObject
// ("store plugin", kept across scene loads) is made when first needed; its Update calls the
// answers queued before that frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class StoreAnswer : MonoBehaviour
{
    private const string ObjectName = "store plugin";

    private static readonly List<Action> s_pending = new List<Action>();
    private static StoreAnswer s_instance;

    internal static void Later(Action answer)
    {
        s_pending.Add(answer);
        if (s_instance != null) return;
        GameObject go = new GameObject(ObjectName);
        DontDestroyOnLoad(go);
        StoreAnswer instance = go.AddComponent<StoreAnswer>();
        // Made while the host builds a prefab asset, it would never run: none is kept then.
        if (GameObject.Find(ObjectName) == go) s_instance = instance;
    }

    private void Update()
    {
        Action[] answers = s_pending.ToArray();
        s_pending.Clear();
        foreach (Action answer in answers)
            answer();
    }
}
