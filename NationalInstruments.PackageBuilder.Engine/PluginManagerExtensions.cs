using System;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Calls into the initialized plugins during analysis and build.
    /// </summary>
    internal static class PluginManagerExtensions
    {
        /// <summary>
        /// Calls action on each initialized plugin. An exception the plugin manager handles is
        /// logged under operation and the next plugin is called; any other is thrown on, as is a
        /// cancellation.
        /// </summary>
        public static void ForEachPlugin(this IPluginManager pluginManager, ILogger logger, Operation operation, Action<IPlugin> action)
        {
            foreach (var plugin in pluginManager.InitializedPlugins)
            {
                try
                {
                    action(plugin);
                }
                catch (Exception exception) when (!(exception is OperationCanceledException))
                {
                    if (!pluginManager.HandlePluginExceptionAndFailPluginIfNecessary(exception, plugin, out var failureMessage))
                    {
                        throw;
                    }
                    logger.LogUserMessageForException(failureMessage, operation, Duration.Transient, exception);
                }
            }
        }

        /// <summary>
        /// Logs an entry a plugin handed over under operation, at its level.
        /// </summary>
        public static void Log(this ILogger logger, LogEntryPayload entry, Operation operation)
        {
            switch (entry.Level)
            {
                case LogLevel.Error:
                    logger.Error(entry.Text, operation, logDetails: entry.Details);
                    break;
                case LogLevel.Warning:
                    logger.Warn(entry.Text, operation, logDetails: entry.Details);
                    break;
                case LogLevel.Internal:
                    logger.Internal(entry.Text);
                    break;
                default:
                    logger.Info(entry.Text, operation, logDetails: entry.Details);
                    break;
            }
        }
    }
}
