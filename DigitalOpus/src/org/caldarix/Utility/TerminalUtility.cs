/*
 * Convenience overload that runs a terminal command through the two-argument ExecuteCommand
 * overload, passing false as its second argument.
 */
namespace org.caldarix.Utility
{
    public static partial class TerminalUtility
    {

        public static string ExecuteCommand(string command)
        {
            return ExecuteCommand(command, false);
        }
    }
}
