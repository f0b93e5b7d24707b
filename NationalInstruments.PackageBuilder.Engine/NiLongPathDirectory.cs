using System.IO;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Directory operations for paths of any length.
    /// </summary>
    public static class NiLongPathDirectory
    {
        public static bool Exists(string path) => Directory.Exists(path);

        public static string[] GetFiles(string path) => Directory.GetFiles(path);
    }
}
