using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Stages a distribution: copies its items into a stage directory under their destination
    /// paths, which start with the logical name of their target root. A file item copies its source
    /// file (or, for a folder added as is, the whole folder); a folder item makes the folder, so
    /// that empty ones are kept. Shortcuts stage nothing: a package lists them in its instructions.
    /// </summary>
    internal static class DistributionStager
    {
        /// <summary>
        /// Returns the number of files staged.
        /// </summary>
        public static int Stage(IDistribution distribution, string stageDirectory, CancellationToken token)
        {
            Directory.CreateDirectory(stageDirectory);
            var count = 0;
            foreach (var item in distribution.DistributionItems.ToArray())
            {
                token.ThrowIfCancellationRequested();
                var destination = GetPath(stageDirectory, item.DestinationRelativePath);
                switch (item)
                {
                    case IDistributionFileItem file when Directory.Exists(file.SourceAbsolutePath):
                        count += CopyDirectory(file.SourceAbsolutePath, destination, token);
                        break;
                    case IDistributionFileItem file:
                        Directory.CreateDirectory(Path.GetDirectoryName(destination));
                        File.Copy(file.SourceAbsolutePath, destination, true);
                        count++;
                        break;
                    case IDistributionDirectoryItem _:
                        Directory.CreateDirectory(destination);
                        break;
                }
            }
            return count;
        }

        /// <summary>
        /// The path of an item's destination path (with either separator) below directory.
        /// </summary>
        public static string GetPath(string directory, string destinationRelativePath)
        {
            return Path.Combine(directory, destinationRelativePath.Replace('\\', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Copies the folders and files under source into destination, replacing files there.
        /// Returns the number of files copied.
        /// </summary>
        public static int CopyDirectory(string source, string destination, CancellationToken token)
        {
            Directory.CreateDirectory(destination);
            var count = 0;
            foreach (var directory in Directory.GetDirectories(source))
            {
                count += CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)), token);
            }
            foreach (var file in Directory.GetFiles(source))
            {
                token.ThrowIfCancellationRequested();
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
                count++;
            }
            return count;
        }
    }
}
