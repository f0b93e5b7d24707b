using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// String and path helpers used across the engine, its plugins and the editor.
    /// </summary>
    public static class StringExtensions
    {
        private const string RelativePathPrefix = ".\\";

        /// <summary>
        /// Paths are compared ordinally, ignoring case, as the file system does.
        /// </summary>
        public static bool PathEquals(this string path, string other)
        {
            return string.Equals(path, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when path is outerPath or lies below it.
        /// </summary>
        public static bool PathStartsWith(this string path, string outerPath)
        {
            var outer = outerPath.TrimEnd(NiLongPath.DirectorySeparatorChar, NiLongPath.AltDirectorySeparatorChar);
            return path.PathEquals(outer)
                || path.StartsWith(outer + NiLongPath.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(outer + NiLongPath.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool OrdinalEquals(this string value, string other, bool ignoreCase)
        {
            return string.Equals(value, other, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// Fills the format items of a text shown to the user, in the current culture.
        /// </summary>
        public static string FormatUserText(this string format, params object[] arguments)
        {
            return string.Format(CultureInfo.CurrentCulture, format, arguments);
        }

        /// <summary>
        /// True when path ends with one of the extensions (each with its period), ignoring case.
        /// </summary>
        public static bool HasExtensionMatching(this string path, params string[] extensions)
        {
            var extension = NiLongPath.GetExtension(path);
            return extensions.Any(candidate => candidate.EqualsIgnoreCase(extension));
        }

        /// <summary>
        /// The form shown to the user for a path stored relative to the solution: ".\" before a
        /// relative path. Rooted and empty paths stay as they are.
        /// </summary>
        public static string ToRelativePathFormat(this string path)
        {
            return string.IsNullOrEmpty(path) || NiLongPath.IsPathRooted(path) || path.StartsWith(".", StringComparison.Ordinal)
                ? path
                : RelativePathPrefix + path;
        }

        /// <summary>
        /// The stored form of a path shown through ToRelativePathFormat.
        /// </summary>
        public static string FromRelativePathFormat(this string path)
        {
            return path != null && path.StartsWith(RelativePathPrefix, StringComparison.Ordinal) ? path.Substring(RelativePathPrefix.Length) : path;
        }

        public static string ValidateNonEmptyString(this string value)
        {
            return Validators.ValidateNonEmptyString(value);
        }

        public static string ValidatePackageManagerVersion(this string value)
        {
            return Validators.ValidatePackageManagerVersion(value);
        }
    }
}
