/*
 * Builds a package as an ar archive in memory and on disk. GetControlText turns the package's
 * fields into a control stanza, and GetInstructions turns its custom executes, shortcuts and
 * flagged files into XML. Write packs both into control.tar.gz and packs the stage folder into
 * data.tar.gz, with a debian-binary member in front. The archive and tar helpers below do the byte
 * layout, and Write calls them in the order the members appear in the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The package file a package build writes: an ar archive holding debian-binary, control.tar.gz
    /// (the control stanza, and the instructions when the package has custom executes, shortcuts or
    /// flagged files) and data.tar.gz (the staged files under their target roots).
    /// </summary>
    internal static class PackageFile
    {
        public const string Extension = ".nipkg";

        public const string ControlFileName = "control";

        public const string InstructionsFileName = "instructions";

        /// <summary>
        /// This is the whole content of the debian-binary member, trailing newline included. It is
        /// 4 bytes long, so it needs no ar padding.
        /// </summary>
        private const string FormatVersion = "2.0\n";

        public static string GetFileName(IPackage package)
        {
            // For example, name "demo", version "1.2.0" and architecture "x64" give
            // "demo_1.2.0_x64.nipkg".
            return $"{package.PackageName}_{package.Version}_{package.Architecture}{Extension}";
        }

        /// <summary>
        /// The search pattern of the package's files of any version.
        /// </summary>
        public static string GetSearchPattern(IPackage package)
        {
            // Only the version becomes a wildcard, so the pattern matches other builds with the
            // same name and architecture.
            return $"{package.PackageName}_*_{package.Architecture}{Extension}";
        }

        /// <summary>
        /// The control stanza: one "Field: value" line per field set, a value of several lines
        /// continued on lines that start with a space (an empty one written as " ."). The
        /// relationships are grouped by relation; Exact pins the version, Always takes any version.
        /// </summary>
        public static string GetControlText(IPackage package)
        {
            var fields = new List<KeyValuePair<string, string>>();
            // Null or blank values are skipped and others are trimmed, so an unset field is left
            // out of the stanza entirely.
            void Add(string field, string value)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    fields.Add(new KeyValuePair<string, string>(field, value.Trim()));
                }
            }
            // The yes/no flags are never blank, so those four fields are always written.
            string Flag(bool value) => value ? "yes" : "no";

            Add("Package", package.PackageName);
            Add("Version", package.Version);
            Add("Architecture", package.Architecture);
            Add("DisplayName", package.DisplayName);
            Add("DisplayVersion", package.GetActualDisplayVersion());
            Add("Section", package.Section);
            Add("Homepage", package.Homepage);
            // If both name and email are blank, the field is dropped. An email with a blank name
            // trims to "<email>".
            Add("Maintainer", string.IsNullOrWhiteSpace(package.MaintainerEmail) ? package.MaintainerName : $"{package.MaintainerName} <{package.MaintainerEmail}>");
            // Groups are ordered by the relation enum's value, and each enum member's name becomes
            // the field name.
            foreach (var relation in package.PackageRelationships.GroupBy(r => r.Relation).OrderBy(g => g.Key))
            {
                // Only Exact with a non-empty version pins the version: ("a", Exact, "1.0") and
                // ("b", any) give "a (= 1.0), b". Exact with an empty version falls back to the
                // bare name.
                Add(relation.Key.ToString(), string.Join(", ", relation.Select(r =>
                    r.Constraint == Constraint.Exact && !string.IsNullOrEmpty(r.Version) ? $"{r.PackageName} (= {r.Version})" : r.PackageName)));
            }
            // With a blank synopsis, Trim removes the leading newline, so the description's first
            // line becomes the field's first line.
            Add("Description", $"{package.Synopsis}\n{package.Description}");
            Add("UserVisible", Flag(package.UserVisible));
            Add("RequiresImmediateReboot", Flag(package.RequiresImmediateReboot));
            Add("Runtime", Flag(package.Runtime));
            Add("StoreProduct", Flag(package.StoreProduct));

            var text = new StringBuilder();
            foreach (var field in fields)
            {
                // CRLF is normalized first so a stray '\r' never ends up inside a line. For
                // example, "Short\nLong\n\nMore" becomes "Description: Short", " Long", " ." and "
                // More".
                var lines = field.Value.Replace("\r\n", "\n").Split('\n');
                text.Append(field.Key).Append(": ").Append(lines[0]).Append('\n');
                foreach (var line in lines.Skip(1))
                {
                    // A blank continuation line becomes " .", because an empty line would end the
                    // stanza. Other lines are kept untrimmed.
                    text.Append(' ').Append(line.Trim().Length == 0 ? "." : line).Append('\n');
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Writes the package file of package into outputDirectory from the files staged in
        /// stageDirectory, and returns its path.
        /// </summary>
        public static string Write(IPackage package, string stageDirectory, string outputDirectory)
        {
            // The control member is always present; instructions is added only when at least one
            // section was built.
            var control = new Dictionary<string, byte[]> { [ControlFileName] = Encoding.UTF8.GetBytes(GetControlText(package)) };
            var instructions = GetInstructions(package);
            if (instructions.HasElements)
            {
                control[InstructionsFileName] = Encoding.UTF8.GetBytes(instructions.ToString());
            }

            var path = Path.Combine(outputDirectory, GetFileName(package));
            using (var output = File.Create(path))
            {
                // This is the 8-byte ar global header that must open the file.
                output.Write(Encoding.ASCII.GetBytes("!<arch>\n"), 0, 8);
                WriteArMember(output, "debian-binary", Encoding.ASCII.GetBytes(FormatVersion));
                WriteArMember(output, "control.tar.gz", CreateTarGz(tar =>
                {
                    foreach (var file in control)
                    {
                        // Control entries are stamped with the time they are written.
                        WriteTarFile(tar, file.Key, file.Value, DateTime.UtcNow);
                    }
                }));
                WriteArMember(output, "data.tar.gz", CreateTarGz(tar => WriteTarDirectory(tar, stageDirectory, string.Empty)));
            }
            return path;
        }

        /// <summary>
        /// What the installer does beyond copying the files: the custom executes, the shortcuts and
        /// the files it registers.
        /// </summary>
        private static XElement GetInstructions(IPackage package)
        {
            var instructions = new XElement("instructions");
            // A null CustomExecutes counts as empty, and null strings become empty attribute
            // values.
            var customExecutes = (package.CustomExecutes ?? Enumerable.Empty<ICustomExecute>()).Select(execute => new XElement("customExecute",
                new XAttribute("step", execute.Step),
                new XAttribute("schedule", execute.Schedule),
                new XAttribute("root", execute.Root?.LogicalName ?? string.Empty),
                new XAttribute("exeName", execute.ExeName ?? string.Empty),
                new XAttribute("arguments", execute.Arguments ?? string.Empty),
                new XAttribute("wait", execute.Wait),
                new XAttribute("ignoreErrors", execute.IgnoreErrors),
                new XAttribute("hideConsoleWindow", execute.HideConsoleWindow))).ToArray();
            var shortcuts = package.DistributionItems.OfType<IDistributionShortcutItem>().Select(shortcut => new XElement("shortcut",
                new XAttribute("path", ToArchivePath(shortcut.DestinationRelativePath)),
                new XAttribute("target", ToArchivePath(shortcut.TargetPath ?? string.Empty)))).ToArray();
            // Only files with at least one installer flag set are listed.
            var files = package.DistributionItems.OfType<IDistributionFileItem>()
                .Where(file => file.ActiveXServer || file.CreateProgramItem || file.InstallToGac)
                .Select(file => new XElement("file",
                    new XAttribute("path", ToArchivePath(file.DestinationRelativePath)),
                    new XAttribute("activeXServer", file.ActiveXServer),
                    new XAttribute("createProgramItem", file.CreateProgramItem),
                    new XAttribute("installToGac", file.InstallToGac))).ToArray();
            // Empty sections are left out, so a package with nothing to list returns an element
            // without children and Write skips it.
            if (customExecutes.Length > 0)
            {
                instructions.Add(new XElement("customExecutes", customExecutes));
            }
            if (shortcuts.Length > 0)
            {
                instructions.Add(new XElement("shortcuts", shortcuts));
            }
            if (files.Length > 0)
            {
                instructions.Add(new XElement("files", files));
            }
            return instructions;
        }

        private static string ToArchivePath(string path)
        {
            // For example, "\\bin\\a.dll" becomes "bin/a.dll".
            return path.Replace('\\', '/').Trim('/');
        }

        private static void WriteArMember(Stream output, string name, byte[] data)
        {
            // The timestamp is whole seconds since the Unix epoch.
            var timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            // Field widths 16+12+6+6+8+10 plus the closing "`\n" make the 60-byte ar member
            // header. Owner and group are 0, and the mode is a regular rw-r--r-- file.
            var header = string.Format(CultureInfo.InvariantCulture, "{0,-16}{1,-12}{2,-6}{3,-6}{4,-8}{5,-10}`\n", name, timestamp, 0, 0, "100644", data.Length);
            output.Write(Encoding.ASCII.GetBytes(header), 0, header.Length);
            output.Write(data, 0, data.Length);
            // ar members start on even offsets, so data of odd length (for example 7 bytes) gets
            // one padding newline.
            if (data.Length % 2 == 1)
            {
                output.WriteByte((byte)'\n');
            }
        }

        private static byte[] CreateTarGz(Action<TarOutputStream> writeEntries)
        {
            using (var buffer = new MemoryStream())
            {
                // Neither stream owns the one beneath it, so disposing them flushes the tar end
                // blocks and the gzip trailer without closing buffer. buffer.ToArray must run
                // after this using block, or the archive would be cut short.
                using (var gzip = new GZipOutputStream(buffer) { IsStreamOwner = false })
                using (var tar = new TarOutputStream(gzip, Encoding.UTF8) { IsStreamOwner = false })
                {
                    writeEntries(tar);
                }
                return buffer.ToArray();
            }
        }

        private static void WriteTarFile(TarOutputStream tar, string name, byte[] data, DateTime modified)
        {
            var entry = TarEntry.CreateTarEntry(name);
            // Octal 644 is 420.
            entry.TarHeader.Mode = Convert.ToInt32("644", 8);
            entry.Size = data.Length;
            entry.ModTime = modified;
            tar.PutNextEntry(entry);
            tar.Write(data, 0, data.Length);
            tar.CloseEntry();
        }

        /// <summary>
        /// Adds the folders and files under directory, named by their path below the stage
        /// directory (prefix), folders included so that empty ones are kept.
        /// </summary>
        private static void WriteTarDirectory(TarOutputStream tar, string directory, string prefix)
        {
            // Ordinal sorting gives the same entry order on every build. Folders come before files
            // at each level, and each folder entry is written before its contents.
            foreach (var subdirectory in Directory.GetDirectories(directory).OrderBy(d => d, StringComparer.Ordinal))
            {
                // The trailing "/" and LF_DIR mark a folder entry, which keeps empty folders. The
                // name becomes the prefix for the recursive call.
                var name = prefix + Path.GetFileName(subdirectory) + "/";
                var entry = TarEntry.CreateTarEntry(name);
                entry.TarHeader.TypeFlag = TarHeader.LF_DIR;
                entry.TarHeader.Mode = Convert.ToInt32("755", 8);
                entry.ModTime = Directory.GetLastWriteTimeUtc(subdirectory);
                tar.PutNextEntry(entry);
                tar.CloseEntry();
                WriteTarDirectory(tar, subdirectory, name);
            }
            foreach (var file in Directory.GetFiles(directory).OrderBy(f => f, StringComparer.Ordinal))
            {
                // Each file is read whole into memory before it is added.
                WriteTarFile(tar, prefix + Path.GetFileName(file), File.ReadAllBytes(file), File.GetLastWriteTimeUtc(file));
            }
        }
    }
}
