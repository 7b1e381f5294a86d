using System.Diagnostics;

namespace org.caldarix.Utility
{
    public static partial class TerminalUtility
    {
        /// <summary>
        /// Runs the command through the system shell and returns what it printed; with
        /// includeErrors, its error output follows.
        /// </summary>
        public static string ExecuteCommand(string command, bool includeErrors)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("/bin/sh");
            startInfo.ArgumentList.Add("-c");
            startInfo.ArgumentList.Add(command);
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;

            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return includeErrors ? output + errors : output;
            }
        }
    }
}
