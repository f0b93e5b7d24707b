using System.Collections.Generic;
using System.IO;

namespace NationalInstruments.MeasurementStudio.IO
{
    /// <summary>
    /// File helpers shared by the tools: line-based reads and writes and the read-only check.
    /// </summary>
    public static class IOUtility
    {
        /// <summary>Reads every line of a text file.</summary>
        public static List<string> ReadFile(string path)
        {
            ParameterCheck.ValidateNotEmpty(path, "path");
            return new List<string>(File.ReadAllLines(path));
        }

        /// <summary>Replaces the content of a text file with the given lines.</summary>
        public static void WriteFile(string path, List<string> lines)
        {
            ParameterCheck.ValidateNotEmpty(path, "path");
            ParameterCheck.ValidateNotNull(lines, "lines");
            File.WriteAllLines(path, lines);
        }

        /// <summary>Gets whether an existing file carries the read-only attribute.</summary>
        public static bool IsReadOnly(string path)
        {
            ParameterCheck.ValidateNotEmpty(path, "path");
            return File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }
    }
}
