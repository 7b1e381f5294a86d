/*
 * Extension overloads of SplitString that mirror String.Split's argument forms and forward to
 * StringSplitter.DoSplitString. Int32.MaxValue is supplied when no count is given, and
 * StringSplitOptions.None when no options are given.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    // Extension functions for splitting strings.
    public static class StringSplitExtensions
    {
        /// <summary>
        /// The params array allows calls such as text.SplitString(',') and gives an unlimited count
        /// with no options.
        /// </summary>
        public static IEnumerable<string> SplitString(this string text, params char[] separator)
        {
            return StringSplitter.DoSplitString(text, separator, Int32.MaxValue, StringSplitOptions.None);
        }
        public static IEnumerable<string> SplitString(this string text, char[] separator, int count)
        {
            return StringSplitter.DoSplitString(text, separator, count, StringSplitOptions.None);
        }
        public static IEnumerable<string> SplitString(this string text, char[] separator, StringSplitOptions options)
        {
            return StringSplitter.DoSplitString(text, separator, Int32.MaxValue, options);
        }

        public static IEnumerable<string> SplitString(this string text, char[] separator, int count, StringSplitOptions options)
        {
            return StringSplitter.DoSplitString(text, separator, count, options);
        }

        /// <summary>
        /// The string-separator forms always take options and hand the string array to
        /// DoSplitString unchanged.
        /// </summary>
        public static IEnumerable<string> SplitString(this string text, string[] separator, StringSplitOptions options)
        {
            return StringSplitter.DoSplitString(text, separator, Int32.MaxValue, options);
        }

        public static IEnumerable<string> SplitString(this string text, string[] separator, int count, StringSplitOptions options)
        {
            return StringSplitter.DoSplitString(text, separator, count, options);
        }
    }
}
