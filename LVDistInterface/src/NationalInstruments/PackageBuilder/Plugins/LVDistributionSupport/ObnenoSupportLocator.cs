using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LVDistInterface.Exceptions;
using NationalInstruments.PackageBuilder.Engine;
using static NationalInstruments.PackageBuilder.Engine.MessageMetadata;
using static NationalInstruments.PackageBuilder.Engine.Operation;
using static NationalInstruments.PackageBuilder.Engine.Duration;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// There is only one instance of this. The state between instances doesn't change, so just one is fine.
    /// </summary>
    public sealed class ObnenoSupportLocator : IObnenoSupportLvlibpLocator
    {
        /// <summary>
        /// There may be multiple OBNENOSupport<VERSION>.lvlibp's in the directory - we should use the best one available for the current TellaVio version.
        /// This is a search pattern for finding all of the appropriate one(s) for the version being distributed.
        /// </summary>
        private const string ObnenoSupportLvlibpSearchPattern = "OBNENOSupport*.lvlibp";

        /// <summary>
        /// The name of the directory that is distributed with VI packages that contains OBNENOSupport*.lvlibp's
        /// </summary>
        private const string ObnenoSupportDirectoryName = "OBNENOSupport";

        private ILogger Logger { get; }

        public IFileSystemAccessor FileSystemAccessor { get; }

        public ObnenoSupportLocator(IFileSystemAccessor fileSystemAccessor, ILogger logger)
        {
            FileSystemAccessor = fileSystemAccessor;
            Logger = logger;
        }

        /// <summary>
        /// Gets the path of the OBNENOSupport*.lvlibp with the largest TellaVio version component.
        /// </summary>
        /// <param name="lvVersionYear"></param>
        /// <param name="tsduObnenoSupportDirectory">A directory passed in via the -ObnenoSupportLibDir option. Deprecated.</param>
        /// <returns></returns>
        /// <exception cref="UnsupportedTellavioVersionException">If the current TellaVio version is not supported</exception>
        /// <exception cref="Exception">If the location of OBNENOSupport*.lvlibps wasn't found</exception>
        public string GetObnenoSupportPath(int lvVersionYear, string tsduObnenoSupportDirectory)
        {
            // our new behavior is to use the OBNENOSupport directory in the OBNENO directory
            var obnenoObnenoSupportDirectory = Path.Combine(FileSystemAccessor.GetAssemblyDirectory(), ObnenoSupportDirectoryName);

            // Only a directory holding at least one OBNENOSupport*.lvlibp is accepted. The directory
            // next to the assembly wins over the passed-in directory whenever both qualify.
            string actualObnenoSupportDirectory = null;
            if (FileSystemAccessor.GetFiles(obnenoObnenoSupportDirectory,
                ObnenoSupportLvlibpSearchPattern).Any())
            {
                actualObnenoSupportDirectory = obnenoObnenoSupportDirectory;
                Logger.Internal($"Using OBNENO's OBNENOSupport directory: {actualObnenoSupportDirectory}");
            }
            // The -ObnenoSupportLibDir option is deprecated in favor of including the OBNENOSupport directory that contains all of the OBNENOSupport PPLs.
            // I don't think we need to apply the same logic to TSDU's OBNENOSupport as we will with what OBNENO distributes with a VI package... because we're not receiving ad-hoc
            // requests with TSDU's directory.
            else if (FileSystemAccessor.GetFiles(tsduObnenoSupportDirectory,
                ObnenoSupportLvlibpSearchPattern).Any())
            {
                actualObnenoSupportDirectory = tsduObnenoSupportDirectory;;
                Logger.Internal($"Using TSDU's OBNENOSupport directory: {actualObnenoSupportDirectory}");
            }
            else
            {
                // The message is logged before the throw so the reason reaches the log. The thrown
                // exception itself carries no text.
                Logger.LogMessage(CannotInitializeTellavioDeploymentSupportLibrary, Scripting);
                throw new Exception();
            }

            // This is the exact-match name. For example, lvVersionYear 2019 gives
            // OBNENOSupport2019.lvlibp in the chosen directory.
            var scriptPath = Path.Combine(actualObnenoSupportDirectory, $"OBNENOSupport{lvVersionYear}.lvlibp");
            string actualScriptPath;

            if (FileSystemAccessor.FileExists(scriptPath))
            {
                Logger.Internal($"Using ideal OBNENOSupport PPL: {scriptPath} for TellaVio {lvVersionYear}");
                actualScriptPath = scriptPath;
            }
            else
            {
                // We could not locate an exact match to the version of the TellaVio we are attempting to build against.
                // Item 266344 is about being able to fall back to an earlier OBNENOSupport if we don't find one that corresponds to exactly the version of the TellaVio we're distributing with.
                var obnenoSupportCandidates = FileSystemAccessor.GetFiles(actualObnenoSupportDirectory,
                    ObnenoSupportLvlibpSearchPattern);
                // The highest year not above lvVersionYear is picked. For example, with 2017 and
                // 2020 present and TellaVio 2019, 2017 is used. UnsupportedTellavioVersionException
                // is thrown when none qualifies.
                var latestATfterTransformationLv = GetLatestVersionOfObnenoSupportEarlierOrEqualToCurrentLv(
                    lvVersionYear,
                    obnenoSupportCandidates);
                Logger.Internal($"Using fallback OBNENOSupport PPL: {latestATfterTransformationLv} for TellaVio {lvVersionYear}");
                actualScriptPath = latestATfterTransformationLv;
            }

            // The text is the same as LVDistributionSupportPublicStrings.UsingObnenoSupportPath, so
            // keep the two in step.
            Logger.Info($"Using TellaVio deployment support library in: '{actualScriptPath}'", Scripting);
            return actualScriptPath;
        }

        /// <summary>
        /// In Debug, this builds the path of the types ini file in the OBNENOSupport directory.
        /// This is not done in Release for performance reasons.
        /// </summary>
        /// <param name="actualObnenoSupportDirectory"></param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void ValidateObnenoSupportDirectory(string actualObnenoSupportDirectory)
        {
            Path.Combine(actualObnenoSupportDirectory, "NI_DeploymentUtilityTypes.ini");
        }

        /// <summary>
        /// This gets the maximum OBNENOSupport*.lvlibp for the specific lvVersion that is equal to or less than
        /// the TellaVio version that will be distributing. This allows a build to successfully work if this
        /// version of OBNENOSupport hasn't been built for this version of TellaVio yet.
        /// </summary>
        /// <param name="lvVersionYear"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        private string GetLatestVersionOfObnenoSupportEarlierOrEqualToCurrentLv(int lvVersionYear, string[] files)
        {
            // A name whose year can't be parsed yields 0, so it passes the filter for any positive
            // year. It is chosen only when no parsed year qualifies. Among equal years, the first
            // in file order wins because OrderByDescending keeps input order for ties.
            var result =
                files.Select(file => new {file, year = GetYearForObnenoSupportPath(file)})
                    .Where(p => lvVersionYear >= p.year)
                    .OrderByDescending(p => p.year)
                    .Select(p => p.file)
                    .FirstOrDefault();

            // This is reached for an empty file list or when every candidate's year is above
            // lvVersionYear.
            if (result == null)
            {
                throw new UnsupportedTellavioVersionException(lvVersionYear);
            }

            return result;
        }

        /// <summary>
        /// Given a path like C:\OBNENOSupport2010.lvlibp, this returns the year (2010).
        /// </summary>
        /// <param name="path"></param>
        /// <returns>The year of the OBNENOSupport PPL for the path, or 0 if not parseable.</returns>
        private static int GetYearForObnenoSupportPath(string path)
        {
            // Only the file name is matched, so digits in directory names can't be read as the
            // year.
            var fileName = Path.GetFileName(path);
            //                               YYYY
            var obnenoSupportYearRegex = new Regex("OBNENOSupport(\\d+)\\.lvlibp");
            // The pattern is not anchored and is case-sensitive. "OBNENOSupport2010.lvlibp" gives
            // 2010. A digit run too large for int fails TryParse and leaves 0.
            var match = obnenoSupportYearRegex.Match(fileName);

            var year = 0;
            if (match.Success)
                int.TryParse(match.Groups[1].Value, out year); // if this fails, year will be 0 here which is fine

            return year;
        }
    }
}
