/*
 * Forwards each path query unchanged to System.IO.Path, so callers share one entry point for
 * separator characters and for joining, splitting and root checks.
 */
using System.IO;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Path operations for paths of any length (the framework handles long paths here).
    /// </summary>
    public static class NiLongPath
    {
        public static readonly char DirectorySeparatorChar = Path.DirectorySeparatorChar;

        public static readonly char AltDirectorySeparatorChar = Path.AltDirectorySeparatorChar;

        /// <summary>
        /// Path.Combine drops the parts before any later part that is rooted, so Combine("a",
        /// "C:\\b") yields "C:\\b".
        /// </summary>
        public static string Combine(params string[] paths) => Path.Combine(paths);

        public static string GetDirectoryName(string path) => Path.GetDirectoryName(path);

        public static string GetFileName(string path) => Path.GetFileName(path);

        public static string GetExtension(string path) => Path.GetExtension(path);

        public static string GetPathRoot(string path) => Path.GetPathRoot(path);

        public static bool IsPathRooted(string path) => Path.IsPathRooted(path);
    }
}
