using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The target root directories: the engine's own, then those of the initialized plugins.
    /// The engine's roots stand for this computer's folders of the same kind; the 64-bit ones
    /// exist on x64 targets only. Program Files is the default root.
    /// </summary>
    public class TargetRootDirectoryMapper : RootDirectoryMapper<TargetRootDirectory>, ITargetRootDirectoryMapper
    {
        private readonly Lazy<IPluginManager> _pluginManager;
        private readonly TargetRootDirectory[] _engineRootDirectories =
        {
            new TargetRootDirectory("ProgramFiles", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)),
            new TargetRootDirectory("ProgramFiles_64", Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), PackageArchitecture.X64),
            new TargetRootDirectory("System", Environment.GetFolderPath(Environment.SpecialFolder.SystemX86)),
            new TargetRootDirectory("System_64", Environment.GetFolderPath(Environment.SpecialFolder.System), PackageArchitecture.X64),
            new TargetRootDirectory("ProgramData", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)),
            new TargetRootDirectory("Documents", Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments))
        };

        /// <summary>
        /// The plugin manager is read once the plugins are initialized: it initializes them with
        /// this mapper.
        /// </summary>
        public TargetRootDirectoryMapper(Lazy<IPluginManager> pluginManager)
        {
            _pluginManager = pluginManager;
        }

        public override IEnumerable<TargetRootDirectory> RootDirectories =>
            _engineRootDirectories.Concat(_pluginManager.Value.InitializedPlugins.SelectMany(plugin => plugin.TargetRootDirectories));

        public TargetRootDirectory DefaultRootDirectory => _engineRootDirectories[0];
    }
}
