using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Initializes the plugins the composition found and relays the editor's events and questions
    /// to them. A plugin that throws, on Initialize or later, is replaced in the list by a
    /// FailedPlugin carrying its exception, and the failure is logged.
    /// </summary>
    public class PluginManager : IPluginManager, IDropBehaviorOverrides
    {
        private readonly List<IPlugin> _plugins;
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;
        private readonly ILogger _logger;

        public PluginManager(IPluginCompositionContainer compositionContainer, ISourceRootDirectoryMapper sourceRootDirectoryMapper, ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IFileSystemAccessor fileSystemAccessor, ISolutionProvider solutionProvider, ILogger logger, IPluginService pluginService)
        {
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            _logger = logger;
            _plugins = compositionContainer.Plugins.ToList();
            ForEachPlugin(this, plugin =>
            {
                plugin.Initialize(sourceRootDirectoryMapper, targetRootDirectoryMapper, fileSystemAccessor, solutionProvider, logger, pluginService);
                logger.Internal($"Initialized plug-in: {plugin.Name}");
            });
        }

        /// <summary>
        /// A copy of the list: a plugin may be failed while the caller goes through it.
        /// </summary>
        public IEnumerable<IPlugin> InitializedPlugins
        {
            get
            {
                lock (_plugins)
                {
                    return _plugins.ToList();
                }
            }
        }

        /// <summary>
        /// Hands each plugin its option values of the package (in the order of its
        /// DistributionConfigurationOptions) with the moves between target roots.
        /// </summary>
        public void RaiseArchitectureChanged(ISolution solution, IPackage package, IEnumerable<IRequiredTargetMove> requiredMoves)
        {
            ForEachPlugin(this, plugin =>
            {
                var optionValues = plugin.DistributionConfigurationOptions
                    .Select(definition => package.PluginConfigurationOptions.FirstOrDefault(option => option.Definition.Name == definition.Definition.Name)?.Value)
                    .Where(value => value != null)
                    .ToList();
                plugin.UpdateArchitecture(optionValues, package, requiredMoves);
            });
        }

        /// <summary>
        /// Runs action on each plugin; one that throws is failed.
        /// </summary>
        internal static void ForEachPlugin(IPluginManager pluginManager, Action<IPlugin> action)
        {
            foreach (var plugin in pluginManager.InitializedPlugins)
            {
                try
                {
                    action(plugin);
                }
                catch (Exception e) when (pluginManager.HandlePluginExceptionAndFailPluginIfNecessary(e, plugin, out _))
                {
                }
            }
        }

        /// <summary>
        /// Every exception but a cancellation is handled: the plugin is failed and the failure is
        /// logged; failureMessage names the plugin and the exception's message.
        /// </summary>
        public bool HandlePluginExceptionAndFailPluginIfNecessary(Exception exception, object plugin, out MessageMetadata failureMessage)
        {
            if (exception is OperationCanceledException)
            {
                failureMessage = null;
                return false;
            }

            var failedPlugin = plugin as IPlugin;
            var arguments = new[] { failedPlugin?.Name ?? plugin?.GetType().Name, exception.Message };
            failureMessage = new MessageMetadata(MessageMetadata.PluginFailed.MessageCode, MessageMetadata.PluginFailed.Message.FormatUserText(arguments));
            lock (_plugins)
            {
                var index = _plugins.IndexOf(failedPlugin);
                if (index >= 0)
                {
                    _plugins[index] = new FailedPlugin(failedPlugin.Name, failedPlugin.ProductName, exception);
                }
            }
            _logger.LogMessage(MessageMetadata.PluginFailed, Operation.LoadPlugins, Duration.Persistent, exception, arguments);
            return true;
        }

        /// <summary>
        /// A drop is refused at a path in (or under) a plugin's protected directory, given as a
        /// physical path or as a logical one.
        /// </summary>
        public bool AllowDrop(string path)
        {
            var paths = new[] { path, _targetRootDirectoryMapper.ConvertPhysicalPathToLogicalName(path) };
            foreach (var plugin in InitializedPlugins)
            {
                try
                {
                    if (plugin.GetDefaultProtectedDirectories().Any(directory => paths.Any(candidate => candidate.PathStartsWith(directory))))
                    {
                        return false;
                    }
                }
                catch (Exception e) when (HandlePluginExceptionAndFailPluginIfNecessary(e, plugin, out _))
                {
                }
            }
            return true;
        }
    }
}
