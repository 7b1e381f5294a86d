using System;
using System.Collections.Generic;

namespace GameRules
{
    /// <summary>
    /// Splits a string into at most count pieces, as string.Split does.
    /// </summary>
    public static class StringSplitter
    {
        public static IEnumerable<string> DoSplitString(string text, char[] separator, int count, StringSplitOptions options)
        {
            return text.Split(separator, count, options);
        }

        public static IEnumerable<string> DoSplitString(string text, string[] separator, int count, StringSplitOptions options)
        {
            return text.Split(separator, count, options);
        }
    }
}
