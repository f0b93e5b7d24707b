using System;

namespace NationalInstruments.MeasurementStudio.Text
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// Returns the path with one trailing backslash; null or empty gives a lone backslash.
        /// </summary>
        public static string EnsureTrailingBackslash(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "\\";
            }
            return path.EndsWith("\\", StringComparison.Ordinal) ? path : path + "\\";
        }

        /// <summary>
        /// Compares two strings ignoring case (invariant culture); true when they are equal.
        /// </summary>
        public static bool CompareNoCase(string first, string second)
        {
            return string.Compare(first, second, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns the string with its white space removed.
        /// </summary>
        public static string RemoveSpace(string value)
        {
            ParameterCheck.ValidateNotNull(value, "value");
            System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (!char.IsWhiteSpace(c))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
