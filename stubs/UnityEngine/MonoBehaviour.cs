// Stand-in for the Unity engine, written for this project: MonoBehaviour, the base of the game's
// scripts. The engine's frame loop (Engine.cs) calls their Awake, Start, Update, LateUpdate,
// FixedUpdate, OnGUI and OnDestroy methods by name, and runs their coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine now up to its first yield; the frame loop resumes it later.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }
}
