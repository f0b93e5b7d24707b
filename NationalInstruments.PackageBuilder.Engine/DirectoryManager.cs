using System;
using System.IO;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The solution's folders: new solutions go to the user's documents; a distribution's or a
    /// feed's output directory is relative to the folder of the open solution's file.
    /// </summary>
    public class DirectoryManager : IDirectoryManager
    {
        private readonly ISolutionProvider _solutionProvider;

        public DirectoryManager(ISolutionProvider solutionProvider)
        {
            _solutionProvider = solutionProvider;
        }

        public string GetDefaultSolutionDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public string GetOutputDirectoryFullPath(IDistribution distribution)
        {
            return GetFullPath(distribution.OutputDirectory, GetSolutionDirectory());
        }

        /// <summary>
        /// A feed on a feed server is at the server's address, which its output directory holds.
        /// </summary>
        public string GetOutputDirectoryFullPath(IFeed feed)
        {
            if (feed is ISystemLinkFeed)
            {
                return feed.OutputDirectory;
            }
            return GetFullPath(feed.OutputDirectory, GetSolutionDirectory());
        }

        /// <summary>
        /// A folder that can't be made fails with CannotCreateDirectory.
        /// </summary>
        public string GetOrCreateDirectoryPath(string path, string basePath)
        {
            try
            {
                return Directory.CreateDirectory(GetFullPath(path, basePath)).FullName;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NotSupportedException)
            {
                throw new DetailedException(MessageMetadata.CannotCreateDirectory, LogDetails.CreateString(NiLongPath.Combine(basePath ?? string.Empty, path ?? string.Empty)), exception);
            }
        }

        private string GetSolutionDirectory()
        {
            var saveLocation = _solutionProvider.Solution?.SaveLocation;
            return string.IsNullOrEmpty(saveLocation) ? GetDefaultSolutionDirectory() : CalroTix.GetDirectoryName(saveLocation);
        }

        private static string GetFullPath(string path, string basePath)
        {
            return Path.GetFullPath(NiLongPath.Combine(basePath ?? string.Empty, path ?? string.Empty));
        }
    }
}
