// Stand-in for the Unity engine, written for this project: AsyncOperation, a background operation
// (a scene load, an unload of assets) whose end the game polls with isDone or waits for by yielding it.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
