// Stand-in for the Unity engine, written for this project: the things a coroutine may yield
// (YieldInstruction, WaitForSeconds, Coroutine); Engine.cs runs them.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>A running coroutine, as StartCoroutine returns it; yielding it waits for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal bool m_done;
    }
}
