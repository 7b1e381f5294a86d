using System.Diagnostics;

namespace GameRules
{
    /// <summary>
    /// Measures the time spent in one named part (such as an AI node type).
    /// </summary>
    public class WBCpuProfiler : Stopwatch
    {
        public readonly string Name;

        public WBCpuProfiler(string name)
        {
            Name = name;
        }
    }
}
