using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The index of a package repository: one stanza per package file, its control fields followed
    /// by a Filename field naming the file in the repository's folder. Stanzas are separated by an
    /// empty line.
    /// </summary>
    internal static class RepositoryIndex
    {
        public const string FileName = "Packages";

        public const string FilenameField = "Filename";

        public static string CreateStanza(string controlText, string packageFileName)
        {
            return $"{controlText.Replace("\r\n", "\n").TrimEnd('\n')}\n{FilenameField}: {packageFileName}\n";
        }

        /// <summary>
        /// The control text a package file holds: the control file in its control.tar.gz member.
        /// </summary>
        public static string ReadControlText(string packageFile)
        {
            using (var stream = File.OpenRead(packageFile))
            using (var reader = new BinaryReader(stream))
            {
                reader.ReadBytes(8);
                while (stream.Position < stream.Length)
                {
                    var header = Encoding.ASCII.GetString(reader.ReadBytes(60));
                    var size = int.Parse(header.Substring(48, 10).Trim(), CultureInfo.InvariantCulture);
                    var data = reader.ReadBytes(size);
                    reader.ReadBytes(size % 2);
                    if (header.Substring(0, 16).Trim().TrimEnd('/') != "control.tar.gz")
                    {
                        continue;
                    }
                    using (var tar = new TarInputStream(new GZipInputStream(new MemoryStream(data)), Encoding.UTF8))
                    {
                        for (var entry = tar.GetNextEntry(); entry != null; entry = tar.GetNextEntry())
                        {
                            if (entry.Name.TrimStart('.', '/') == PackageFile.ControlFileName)
                            {
                                return new StreamReader(tar, Encoding.UTF8).ReadToEnd();
                            }
                        }
                    }
                }
            }
            throw new InvalidDataException($"'{packageFile}' holds no control file.");
        }

        public static void Write(string directory, IEnumerable<string> stanzas)
        {
            File.WriteAllText(Path.Combine(directory, FileName), string.Join("\n", stanzas), new UTF8Encoding(false));
        }

        /// <summary>
        /// The stanzas of the index in directory; none when the folder holds no index.
        /// </summary>
        public static IReadOnlyList<string> ReadStanzas(string directory)
        {
            var path = Path.Combine(directory, FileName);
            if (!File.Exists(path))
            {
                return new string[0];
            }
            return File.ReadAllText(path).Replace("\r\n", "\n").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
                       .Where(stanza => stanza.Trim().Length > 0)
                       .Select(stanza => stanza.Trim('\n') + "\n")
                       .ToArray();
        }

        /// <summary>
        /// The fields of a control stanza by name (ignoring case). A line that starts with a space
        /// continues the field above it; " ." stands for an empty line.
        /// </summary>
        public static IReadOnlyDictionary<string, string> GetFields(string stanza)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string field = null;
            foreach (var line in stanza.Replace("\r\n", "\n").Split('\n').Where(line => line.Trim().Length > 0))
            {
                if (line[0] == ' ' || line[0] == '\t')
                {
                    if (field != null)
                    {
                        var continuation = line.Substring(1);
                        fields[field] += "\n" + (continuation == "." ? string.Empty : continuation);
                    }
                    continue;
                }
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    field = line.Substring(0, colon).Trim();
                    fields[field] = line.Substring(colon + 1).Trim();
                }
            }
            return fields;
        }
    }
}
