using System;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Net;

namespace CommonTools
{
    /// <summary>
    /// This class helps us with numerical testing and parsing.
    /// </summary>
    public class NumeralHelper
    {
        #region Public

        /// <summary>
        /// Check if the passed in value is actually numeric
        /// </summary>
        public static bool IsNumeric(object expression)
        {
            double myDouble;
            // A null expression converts to an empty string, which fails to parse and gives false.
            // NumberStyles.Any with the invariant culture also accepts forms like "1,000.5" or
            // "1e3".
            return double.TryParse(Convert.ToString(expression),
               NumberStyles.Any,NumberFormatInfo.InvariantInfo, out myDouble);
        }
        /// <summary>
        /// Check if the passed in value is actually an integer
        /// </summary>
        public static bool IsInteger(object expression)
        {
            double myDouble;
            // The Integer style allows only a sign and surrounding whitespace, so "12" is true and
            // "1.0" is false. The value is parsed as a double, so digits beyond the int range
            // still count.
            return double.TryParse(Convert.ToString(expression),
               NumberStyles.Integer,NumberFormatInfo.InvariantInfo, out myDouble);
        }

        public static bool IsIPAddress(string input)
        {
            string portStr = "";
            // A colon at index 0 is not treated as a port separator.
            if (!string.IsNullOrEmpty(input) &&
                input.LastIndexOf(":") > 0)
            {
                //first get the port string and convert to number.
                portStr = input.Substring(input.LastIndexOf(":") + 1);
                input = input.Substring(0, input.LastIndexOf(":"));

                if (!IsInteger(portStr)) return false;
                int port;
                if (!int.TryParse(portStr, out port) || port < 1 || port > 65535) return false;

            }


            // The regex demands a dotted quad. TryParse then checks the whole remaining string.
            Regex reValid = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");

            IPAddress outRes = IPAddress.None;
            if (reValid.IsMatch(input) &&
                IPAddress.TryParse(input, out outRes))
            {
                return true;
            }
            return false;
        }
        #endregion
        
    }
}
