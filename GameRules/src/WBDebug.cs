/*
 * Collects debug and error messages in two process-wide in-memory lists, each created on first
 * access, and does nothing unless ApplicationStaticParameters.DEBUG_LOG_ACTIVE is set. Each write
 * locks its list, limits the list's size by clearing it, and can append the current stack trace.
 */
using System.Collections.Generic;
namespace GameRules
{
    public class WBDebug
    {
        /// <summary>
        /// Once a list holds more than this many entries, the next write clears it and adds an
        /// overflow warning first, so a list never holds more than 100001 entries.
        /// </summary>
        private const int m_maxLogCount = 100000;
        private static List<string> m_logList = null;
        private static List<string> m_logErrorList = null;

        public static List<string> LogList
        {
            get
            {
                if (m_logList == null)
                {
                    m_logList = new List<string>();
                }
                return m_logList;
            }
        }
        public static List<string> LogErrorList
        {
            get
            {
                if (m_logErrorList == null)
                {
                    m_logErrorList = new List<string>();
                }
                return m_logErrorList;
            }
        }

        /// <summary>
        /// Stack traces are off by default here and on by default in LogError. A trace is captured
        /// with file information and appended in braces after the message.
        /// </summary>
        public static void Log(string log, bool stackTrace = false)
        {
            if (ApplicationStaticParameters.DEBUG_LOG_ACTIVE)
            {
                lock (LogList)
                {
                    if (LogList.Count > m_maxLogCount)
                    {
                        LogList.Clear();
                        LogList.Add("WBDebug> Warning Log Overflow, had to clear");
                    }

                    if (stackTrace)
                    {
                        System.Diagnostics.StackTrace stackTrace1 = new System.Diagnostics.StackTrace(true);
                        string str = stackTrace1.ToString();
                        LogList.Add(log + "\n[StackTrace] : {" + str + "} ");
                    }
                    else
                    {
                        LogList.Add(log);
                    }

                }
            }
        }
        public static void LogError(string log, bool stackTrace = true)
        {
            if (ApplicationStaticParameters.DEBUG_LOG_ACTIVE)
            {
                // Errors go to their own list, so clearing the general log when it overflows does
                // not remove them.
                lock (LogErrorList)
                {
                    if (LogErrorList.Count > m_maxLogCount)
                    {
                        LogErrorList.Clear();
                        LogErrorList.Add("WBDebug> Warning Log Overflow, had to clear");
                    }

                    if (stackTrace)
                    {
                        System.Diagnostics.StackTrace stackTrace1 = new System.Diagnostics.StackTrace(true);
                        string str = stackTrace1.ToString();
                        LogErrorList.Add(log + "\n[StackTrace] : {" + str + "} ");
                    }
                    else
                    {
                        LogErrorList.Add(log);
                    }
                }
            }
        }
    }
}
