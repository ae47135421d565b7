using System;
using System.Linq;

namespace CommonTools
{
    public class VersionHelper
    {
        /// <summary>
        /// Checks the build version compliance (2 or 3 fields)
        /// </summary>
        /// <param name="actualVersion">The version to be checked</param>
        /// <param name="onlyVersionAllowed">The version that must be implemented </param>
        /// <param name="minVersion">The minimum allowed  version</param>
        /// <param name="maxVersion">The maximum allowed version</param>
        /// <returns>True if the actual version is allowed, false otherwise.</returns>
        public static bool IsCompatibleVersion(string actualVersion, string onlyVersionAllowed, string minVersion, string maxVersion)
        {
            // Only the fields both versions have are compared. For example, "1.2.3" against
            // only-version "1.2" compares 1.2 with 1.2 and passes.
            int fieldCount = GetFieldCount(actualVersion);

            // check the only version allowed
            if (!string.IsNullOrEmpty(onlyVersionAllowed))
            {
                fieldCount = Math.Min(fieldCount, GetFieldCount(onlyVersionAllowed));

                if (VersionTryParse(actualVersion, fieldCount).CompareTo(VersionTryParse(onlyVersionAllowed, fieldCount)) != 0)
                {
                    return false;
                }
            }

            // check if versions are no out of ranges
            fieldCount = GetFieldCount(actualVersion);

            // The field count is reduced to the shortest of the actual, minimum and maximum
            // versions.
            if (!string.IsNullOrEmpty(minVersion))
            {
                fieldCount = Math.Min(fieldCount, GetFieldCount(minVersion));
            }

            if (!string.IsNullOrEmpty(maxVersion))
            {
                fieldCount = Math.Min(fieldCount, GetFieldCount(maxVersion));
            }

            if (!string.IsNullOrEmpty(minVersion) && (VersionTryParse(actualVersion, fieldCount).CompareTo(VersionTryParse(minVersion, fieldCount)) < 0))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(maxVersion) && (VersionTryParse(actualVersion, fieldCount).CompareTo(VersionTryParse(maxVersion, fieldCount)) > 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compare two version, they are parsed according the field count
        /// </summary>
        public static int VersionCompare(string version1, string version2, int fieldCount)
        {
            fieldCount = Math.Min(fieldCount, Math.Min(GetFieldCount(version1), GetFieldCount(version2)));
            return VersionTryParse(version1, fieldCount).CompareTo(VersionTryParse(version2, fieldCount));
        }

        private static Version VersionTryParse(string version, int fieldCount)
        {
            // Version needs at least two fields, so "5" becomes "5.0".
            if (GetFieldCount(version) == 1)
            {
                // need at least two fields
                version = version + ".0";

            }
            try
            {
                if (fieldCount == 1)
                {
                    // when the version is x.0.0, Version.ToString(1) retunes 0 instead of x.
                    return new Version(new Version(version).Major, 0);
                }
                else
                {
                    return new Version(new Version(version).ToString(fieldCount));
                }
            }
            catch (Exception)
            {
            }
            // An unparsable version becomes 0.0, which sorts below any real version.
            return new Version();
        }

        private static int GetFieldCount(string version)
        {
            // Null or empty input throws, so every version passed in must be non-empty.
            if (string.IsNullOrEmpty(version)) 
                throw new ArgumentNullException();

            // The field count is the number of dots plus one. For example, "1.2.3" gives 3.
            int fieldCount = 1;

            int index = -1;
            do
            {
                index = version.IndexOf(".", index + 1);
                if (index < 0) break;
                fieldCount++;

            } while (index >= 0);
            return fieldCount;
        }
    }
}
