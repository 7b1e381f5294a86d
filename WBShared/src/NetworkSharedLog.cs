/*
 * Routes log output through four optional static callbacks that a host installs with
 * SubscribeToLog. Until then, and whenever a callback is null, the matching Log method does
 * nothing. A running size total is also kept: IncreaseDebugSize adds to it, and LogDebugSize
 * reports it and resets it.
 */
namespace WBShared
{
		public static class NetworkSharedLog
		{
				public delegate void DisplayClientMessage (object message);

				public delegate void DisplayClientWarning (object message);

				public delegate void DisplayClientError (object message);

				public delegate void DisplayDebugConsole (string message, string type = "normal");

				private static DisplayClientMessage m_Message = null;
				private static DisplayClientWarning m_WarningMessage = null;
				private static DisplayClientError m_ErrorMessage = null;
				private static DisplayDebugConsole m_DebugConsole = null;

				private static int m_debugSize = 0;

				public static void LogConsole (string message, string type)
				{
						if (m_DebugConsole != null) {
								m_DebugConsole (message, type);
						}
				}

				/// <summary>
				/// Passes "normal", the same type the delegate declares as its default.
				/// </summary>
				public static void LogConsole (string message)
				{
						if (m_DebugConsole != null) {
								m_DebugConsole (message, "normal");
						}
				}

				public static void LogDebugSize ()
				{
						// The total is cleared even when no message callback is set. For example,
						// sizes 40 and 60 log "Size = 100", and then counting restarts at 0.
						LogMessage ("Size = " + m_debugSize);
						m_debugSize = 0;
				}

				public static void IncreaseDebugSize (int size)
				{
						m_debugSize += size;
				}

				public static void LogMessage (object message)
				{
						if (m_Message != null) {
								m_Message (message);
						} 

				}

				public static void LogWarning (object message)
				{
						if (m_WarningMessage != null) {
								m_WarningMessage (message);
						}

				}

				public static void LogError (object message)
				{
						if (m_ErrorMessage != null) {
								m_ErrorMessage (message);
						}
				}

				/// <summary>
				/// Replaces all four callbacks at once; passing null for one argument silences only
				/// that channel.
				/// </summary>
				public static void SubscribeToLog (DisplayClientMessage m, DisplayClientWarning w, DisplayClientError e,
				                                   DisplayDebugConsole debugconsole)
				{
						m_Message = m;
						m_WarningMessage = w;
						m_ErrorMessage = e;
						m_DebugConsole = debugconsole;
				}
		}
}
