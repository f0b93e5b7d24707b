using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// String and path comparisons used across the engine and its plugins.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Paths are compared ordinally, ignoring case, as the file system does.
        /// </summary>
        public static bool PathEquals(this string path, string other)
        {
            return string.Equals(path, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
