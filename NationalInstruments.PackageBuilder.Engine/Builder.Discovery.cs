using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    public partial class Builder
    {
        /// <summary>
        /// Discovers the input items on a worker thread, through the plugins, between their
        /// PreDiscovery and PostDiscovery. The items found join the solution's set, also when
        /// discovery stops part way. An item found before and not found again is told whether it
        /// is missing now. An input item that exists and should be discovered but is not fails
        /// the discovery: the failures are logged and a DiscoveryException names them.
        /// </summary>
        public Task DiscoverInputItemsAsync(IEnumerable<ISourceItem> sourceItems, IObservableSet<ISourceItem> solutionSourceItems, CancellationToken token)
        {
            var inputItems = sourceItems.ToList();
            return Task.Run(() => DiscoverInputItems(inputItems, solutionSourceItems, token), token);
        }

        private void DiscoverInputItems(List<ISourceItem> inputItems, IObservableSet<ISourceItem> solutionSourceItems, CancellationToken token)
        {
            var previousItems = SourceItemCreator.GetItemsAndDependents(inputItems);
            var sourceItemCreator = new SourceItemCreator(inputItems.Concat(solutionSourceItems.ToList()), _fileSystemAccessor, _pluginService);
            var failures = new List<string>();
            try
            {
                PluginManager.ForEachPlugin(_pluginManager, plugin => plugin.PreDiscovery(token));
                foreach (var inputItem in inputItems)
                {
                    token.ThrowIfCancellationRequested();
                    try
                    {
                        if (!_pluginService.DiscoverDependencies(inputItem.AbsolutePath, sourceItemCreator, token, out _))
                        {
                            var item = sourceItemCreator.GetOrCreateItemReference(inputItem.AbsolutePath, inputItem.IsVirtual);
                            if (!item.IsMissing && item.IsDiscoverable)
                            {
                                failures.Add(inputItem.AbsolutePath);
                            }
                        }
                    }
                    catch (DiscoveryException e)
                    {
                        failures.Add($"{inputItem.AbsolutePath}: {e.Message}");
                    }
                }
                PluginManager.ForEachPlugin(_pluginManager, plugin => plugin.PostDiscovery(token));
            }
            finally
            {
                foreach (var item in previousItems.Except(sourceItemCreator.Items).OfType<SourceItem>().Where(item => !item.IsVirtual))
                {
                    item.IsMissing = !_fileSystemAccessor.PathExists(item.AbsolutePath);
                }
                solutionSourceItems.UnionWith(SourceItemCreator.GetItemsAndDependents(inputItems));
            }

            if (failures.Any())
            {
                _logger.LogMessage(MessageMetadata.DiscoveryFailed, Operation.Discovery, Duration.Transient, logDetails: LogDetails.CreateList(failures, false));
                throw new DiscoveryException(MessageMetadata.DiscoveryFailed.Message + Environment.NewLine + string.Join(Environment.NewLine, failures));
            }
        }
    }
}
