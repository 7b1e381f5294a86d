namespace GameRules
{
    /// <summary>
    /// Holds the profiler of the part being measured, when profiling is on.
    /// </summary>
    public class WBProfilerManager
    {
        private static WBProfilerManager s_instance;

        private WBCpuProfiler m_currentProfiler;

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

        public void StopProfiling()
        {
            if (ApplicationStaticParameters.DEBUG_IA_PROFILE_ACTIVE && m_currentProfiler != null)
            {
                m_currentProfiler.Stop();
                WBDebug.Log("Profiling " + m_currentProfiler.Name + " : " + m_currentProfiler.ElapsedMilliseconds + " ms");
            }
        }
    }
}
