using System;
using System.Diagnostics;
using System.Linq;

namespace CommonTools
{
    /// <summary>
    /// Utility functions used all over the place by use when working with CurentX variable names
    /// </summary>
    public class StringHelper
    {
        #region Public

        /// <summary>
        /// Get the index of the module referenced in the property specified.
        /// Returns negative one if it is not found
        /// </summary>
        /// <param name="propStrID"></param>
        public static int GetModuleIndex(string propStrID)
        {
            int iret = -1;
            if (!string.IsNullOrEmpty(propStrID))
            {
                // ".5480(" is the default marker. ".C_Modules(" is used only when the first marker
                // is absent.
                string startStr = ".5480(";

                if (propStrID.Contains(".5480("))
                {
                    startStr = ".5480(";
                }
                else if (propStrID.Contains(".C_Modules("))
                {
                    startStr = ".C_Modules(";
                }
                // Greater than 0 means the marker must have text before it. A marker at position 0
                // is not accepted.
                if (propStrID.IndexOf(startStr) > 0)
                {
                    string idStr = propStrID.Substring(propStrID.IndexOf(startStr) + startStr.Length);

                    // Needs at least one character before ")". For example, "X.5480(3).Y" gives 3,
                    // and "X.5480().Y" gives -1.
                    if (idStr.IndexOf(")") > 0)
                    {
                        idStr = idStr.Substring(0, idStr.IndexOf(")"));

                        if (!Int32.TryParse(idStr, out iret))
                            iret = -1;
                    }
                }
            }
            if (iret == -1)
                Trace.WriteLine("GetModuleIndex(): Failed to get module index from property: " + propStrID);
            return iret;
        }

        /// <summary>
        /// Extracts the Index part from a module property name
        /// </summary>
        public static string ReturnModPropertyIndex(string expression)
        {
            string modulestr = "";
            string startStr = ".5480(";

            int modulestart = expression.IndexOf(startStr);
            if (modulestart < 0) return expression;

            modulestart += startStr.Length;
            int modulelength = expression.IndexOf(")", modulestart) - modulestart;

            // When nothing lies between the marker and ")", the input is returned unchanged.
            if (modulelength > 0)
            {
                modulestr = expression.Substring(modulestart, modulelength);
            }
            if (modulestr.Length < 1)
                return expression;

            return modulestr;
        }


        /// <summary>
        /// Extracts the suffix from a module property name, the part that follows the index and its separator
        /// </summary>
        public static string ReturnModPropertySuffix(string expression)
        {
            string startStr = ".5480(";

            int modulestart = expression.IndexOf(startStr);
            if (modulestart < 0) return expression;
            modulestart += startStr.Length;

            int moduleend = expression.IndexOf(")", modulestart);

            if (moduleend < 0) return expression;

            // Skips the ")" and the one separator character after it. For example, "A.5480(2)_7.V"
            // gives "7.V", and "A.5480(2)" gives "".
            return expression.Substring(Math.Min(moduleend + 2, expression.Length));
        }

        /// <summary>
        /// Extracts the text between the first pair of brackets
        /// </summary>
        public static string ReturnFirstIndexID(string expression)
        {
            int start = expression.IndexOf("(");
            if (start == -1) return "";
            start += 1;
            int end = expression.IndexOf(")", start);
            if (end == -1) return "";
            if (end == 0) return "";
            // Turns the end index into a length. For example, "a(bc)" gives start 2, end 4, length
            // 2, result "bc".
            end -= start;
            return expression.Substring(start, end);
        }
        /// <summary>
        /// Extracts the Module type ID that follows the module index
        /// </summary>
        public static int ReturnModuleTypeID(string expression)
        {
            try
            {
                string startStr = ".5480(";

                int start = expression.IndexOf(startStr);

                if (start > 0)
                {
                    // For "A.5480(2)_7.V" or "A.5480(2)_7" the result is 7. A marker at position 0
                    // or non-numeric text gives 0.
                    start += startStr.Length; // this will get to the start of the module type id
                    int end = expression.IndexOf(")", start);
                    if (end <= 0) return 0;
                    end += 2; // skips non numeric characters
                    start = end;
                    end = expression.IndexOf(".", start);
                    if (end < 0)
                    {
                        //there is no suffix
                        return Int32.Parse(expression.Substring(start, expression.Length - start));
                    }

                    else
                    {
                        //there is a suffix
                        int len = end - start;
                        if (len > 0) return Int32.Parse(expression.Substring(start, len));
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Compare two strings ignoring surrounding whitespace and null's
        /// </summary>
        public static bool NullSafeTrimEquals(string a, string b)
        {
            // A null string is equal to another null, or to an empty or all-whitespace string.
            return ((a == null) && (b == null)) ||
                ((a == null) && (string.IsNullOrEmpty(b.Trim()))) ||
                ((b == null) && (string.IsNullOrEmpty(a.Trim()))) ||
                ((a != null) && (b != null) && (a.Trim().Equals(b.Trim())));
        }

        #endregion
    }
}
