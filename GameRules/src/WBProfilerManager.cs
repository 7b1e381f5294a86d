using System.Collections.Generic;

namespace GameRules
{
    /// <summary>
    /// Holds the profiler of the part being measured, when profiling is on, and the results kept
    /// per profiler name: total time and mean time per call in ticks of 100 ns, and call count.
    /// </summary>
    public class WBProfilerManager
    {
        private static WBProfilerManager s_instance;

        private WBCpuProfiler m_currentProfiler;

        public Dictionary<string, long> CpuProfilerResultTotalTimeList = new Dictionary<string, long>();
        public Dictionary<string, long> CpuProfilerResultMediumApproximationTimeList = new Dictionary<string, long>();
        public Dictionary<string, int> CpuProfilerResultCallsList = new Dictionary<string, int>();

        public static WBProfilerManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new WBProfilerManager();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Starts measuring under a name, until the next StopProfiling.
        /// </summary>
        public void StartProfiling(string name)
        {
            if (ApplicationStaticParameters.DEBUG_IA_PROFILE_ACTIVE)
            {
                m_currentProfiler = new WBCpuProfiler(name);
                m_currentProfiler.Start();
            }
        }

        public void StopProfiling()
        {
            if (ApplicationStaticParameters.DEBUG_IA_PROFILE_ACTIVE && m_currentProfiler != null)
            {
                m_currentProfiler.Stop();
                WBDebug.Log("Profiling " + m_currentProfiler.Name + " : " + m_currentProfiler.ElapsedMilliseconds + " ms");

                string name = m_currentProfiler.Name;
                long total;
                int calls;
                CpuProfilerResultTotalTimeList.TryGetValue(name, out total);
                CpuProfilerResultCallsList.TryGetValue(name, out calls);
                total += m_currentProfiler.Elapsed.Ticks;
                calls++;
                CpuProfilerResultTotalTimeList[name] = total;
                CpuProfilerResultCallsList[name] = calls;
                CpuProfilerResultMediumApproximationTimeList[name] = total / calls;
                m_currentProfiler = null;
            }
        }

        /// <summary>
        /// Forgets every result kept so far.
        /// </summary>
        public void Reset()
        {
            CpuProfilerResultTotalTimeList.Clear();
            CpuProfilerResultMediumApproximationTimeList.Clear();
            CpuProfilerResultCallsList.Clear();
        }
    }
}
