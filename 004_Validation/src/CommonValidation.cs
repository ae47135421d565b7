using CommonTools;
using EDUIWorkflowInterfaces;
using System;

namespace Validation
{
    /// <summary>
    /// Checks shared by the panel validations.
    /// </summary>
    class CommonValidation
    {
        /// <summary>
        /// Parses a version; text that is not a version gives 0.0.
        /// </summary>
        public static Version VersionTryParse(string version)
        {
            Version result;
            if (Version.TryParse(version, out result))
            {
                return result;
            }
            return new Version();
        }

        public static bool IsNumeric(object expression)
        {
            return NumeralHelper.IsNumeric(expression);
        }

        /// <summary>
        /// True when both values, as text, are non-empty and equal. Empty values never clash.
        /// </summary>
        public static bool StringValuesEqual(IObjectInstance obj1, IObjectInstance obj2)
        {
            return StringValuesEqual(obj1, obj2, false);
        }

        public static bool StringValuesEqual(IObjectInstance obj1, IObjectInstance obj2, bool ignoreCase)
        {
            string value1 = Convert.ToString(obj1.Value);
            string value2 = Convert.ToString(obj2.Value);

            return !string.IsNullOrEmpty(value1) &&
                string.Equals(value1, value2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
    }
}
