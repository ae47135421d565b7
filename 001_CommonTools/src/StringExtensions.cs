using System;
using System.Runtime.CompilerServices;

namespace CommonTools
{
    public static class StringExtensions
    {
        /// <summary>
        /// Get the substring between two strings. The start string must preceed the end string
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="includeStartEnd">if true, return the original string if seperators and remove them spelcify false.</param>
        /// <returns>Sub string string or empty string if the substring cannot be found</returns>
        public static string Substring(this string str, string start, string end, bool includeStartEnd)
        {
            int fIndex = str.IndexOf(start);

            if (includeStartEnd)
            {
                // end is searched from the start of the string, not after start. The result runs
                // from the first character of start through the last character of end.
                if (fIndex >= 0 && str.IndexOf(end) > fIndex)
                {
                    return str.Substring(fIndex, str.IndexOf(end) + end.Length - fIndex);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // At least one character must lie between start and end. Otherwise the result is
                // empty.
                if (fIndex >= 0 && str.IndexOf(end) > fIndex + start.Length)
                {
                    return str.Substring(fIndex + start.Length, str.IndexOf(end) - fIndex - start.Length);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public static string Substring(this string str, string start, string end)
        {
            int fIndex = str.IndexOf(start)+start.Length;

            // For example, "a[b]c" with "[" and "]" gives "b".
            if (str.IndexOf(start) >= 0 && str.IndexOf(end) > fIndex)
            {
                return str.Substring(fIndex, str.IndexOf(end)-fIndex);
            }
            else
            {
                return string.Empty;
            }
        }

        public static bool NullSafeTrimEquals(this string str, string value)
        {
            // A null string is equal to another null, or to an empty or all-whitespace string.
            return ((str == null) && (value == null)) ||
                ((str == null) && (string.IsNullOrEmpty(value.Trim()))) ||
                ((value == null) && (string.IsNullOrEmpty(str.Trim()))) ||
                ((str != null) && (value != null) && (str.Trim().Equals(value.Trim())));
        }
    }
}
