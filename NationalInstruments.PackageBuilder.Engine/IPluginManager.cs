using System;
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Loads the plugins and relays events to them.
    /// </summary>
    public interface IPluginManager
    {
        /// <summary>
        /// The plugins initialized; one that failed is listed as a FailedPlugin.
        /// </summary>
        IEnumerable<IPlugin> InitializedPlugins { get; }

        void RaiseArchitectureChanged(ISolution solution, IPackage package, IEnumerable<IRequiredTargetMove> requiredMoves);

        /// <summary>
        /// Decides whether an exception thrown by a plugin is handled; a plugin that can no longer
        /// be used is failed. failureMessage is what to tell the user.
        /// </summary>
        bool HandlePluginExceptionAndFailPluginIfNecessary(Exception exception, object plugin, out MessageMetadata failureMessage);
    }
}
