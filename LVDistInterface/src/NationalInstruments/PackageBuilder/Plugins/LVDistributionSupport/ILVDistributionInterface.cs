using System;
using System.Collections.Generic;
using System.Threading;
using LVDistInterface.InterProcessCommunication;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    //This is intended to describe the interface to the LVDistribution service
        //This interface will be consumed by Client side (both TS and TDR)
    public interface ILVDistributionInterface : IDisposable
    {
        /// <summary>
        /// Occurs when a message is logged.
        /// </summary>
        event EventHandler<MessageLoggedEventArgs> MessageLogged;

        /// <summary>
        /// Occurs before calling any pre-distribution steps (analysis, licensing, etc).
        /// </summary>
        event EventHandler BeforeCallingStageDistribution;

        /// <summary>
        /// The TellaVio version year we're building against (e.g. 2014 for LV 14.0). If it is 11.0, it will be 2011.
        /// </summary>
        int TellavioVersionYear { get; }

        /// <summary>
        /// The string representing the version of TellaVio we're building against--this is typically derived from a new property on the interface.
        /// </summary>
        String TellavioVersionString { get; }

        /// <summary>
        /// Provides the path to the TellaVio.exe.
        /// </summary>
        string TellavioDirectory { get; }

        /// <summary>
        /// Identifies if we should be executing against the 32-bit or 64-bit TellaVio code.
        /// </summary>
        LVAppBitness Bitness { get; }

        /// <summary>
        /// Returns the timing details of the initialization activities.
        /// Use this to populate LVDistribution's Status Notes section.
        /// </summary>
        IEnumerable<IEnumerable<string>> InitializationDetails { get; }

        LVInterop TellavioInterop { get; }

        /// <summary>
        /// Failure is reported through both the return value and the errors list. Both out lists
        /// are assigned on every normal return, as C# requires.
        /// </summary>
        bool GetVIsInProject(string projectPath, out List<LVCodeFile> filesInProject, out List<string> errors);

        /// <summary>
        /// Tries to get the versions of a set of files and populates the results collection with version info.
        /// </summary>
        /// <param name="unprocessedFiles">Input files to gather info about.</param>
        /// <param name="versionInfo">Result collection which will be populated with information about the files. If a duplicate file appears as an input, the first item's information wins.</param>
        /// <param name="errors">Result collection which will contain errors that were encountered while processing.</param>
        /// <returns>True if the process succeeded. False if the process encountered problems. Warnings are not errors.</returns>
        bool GetLVVersionForFiles(List<LVFile> unprocessedFiles, out List<LVVersionInfo> versionInfo, out List<string> errors);
                    
        /// <summary>
        /// Executes an analysis of the specified projects and loose files, identifying missing files.
        /// </summary>
        /// <param name="projects"></param>
        /// <param name="looseVIs">VIs to distribute that may or may not be in projects</param>
        /// <param name="options"></param>
        /// <param name="errors"></param>
        void AnalyzeDistribution(LVProject[] projects, LVCodeFile[] looseVIs, BuildOptions options,
            out List<string> errors);

        /// <summary>
        /// Stages a distribution. License, obfuscate, createdistribution, rename the files.
        /// </summary>
        /// <param name="projects"></param>
        /// <param name="looseVIs"></param>
        /// <param name="allTopLevelItemPaths"></param>
        /// <param name="options"></param>
        /// <param name="cancellationToken">The token to observe for cancellation.
        /// If cancellation is requested, TellaVio's API must be disturbed by another process (not this one) afterward:
        /// Either the TellaVio process is being shutdown
        /// or the plugin process is probably going to be shutdown.</param>
        /// <param name="pathTransformsByProject"></param>
        /// <param name="dependentPackageNames"></param>
        /// <param name="errors">Accumulate any build errors (failure to load a project, etc).</param>
        void StageDistribution(LVProject[] projects, LVCodeFile[] looseVIs, TopLevelItemPath[] allTopLevelItemPaths,
            BuildOptions options, CancellationToken cancellationToken,
            out Dictionary<string, PathTransform[]> pathTransformsByProject, out string[] dependentPackageNames, out List<string> errors);

        /// <summary>
        /// abort current process if needed
        /// </summary>
        bool Abort();

        bool ValidSession();
    }
}
