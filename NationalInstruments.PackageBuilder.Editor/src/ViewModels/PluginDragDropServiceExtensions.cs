/*
 * Runs every initialized drag-drop plugin to vet a drop into a distribution, either one source
 * item or a set of distribution items. CanDropNode stops at the first plugin that refuses.
 * FilterDrop chains the plugins, passing each plugin's surviving items to the next and collecting
 * their reasons. A plugin exception that the manager reports as handled makes either method fail.
 * If the manager does not handle it, the `when` filter lets the exception propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Metadata;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public static class PluginDragDropServiceExtensions
    {
        public static bool CanDropNode(this IPluginManager manager, IDistribution distribution, string destinationPath, ISourceItem droppedItem, out string failureReason)
        {
            foreach (var dragDropPlugin in manager.InitializedPlugins.OfType<IPluginDragDropService>().ToList())
            {
                try
                {
                    // The first refusal wins and its reason is returned, so later plugins are not
                    // asked.
                    if (!dragDropPlugin.CanDropSourceItem(distribution, destinationPath, droppedItem, out var reason))
                    {
                        failureReason = reason;
                        return false;
                    }
                }
                catch (Exception e)
                     when (manager.HandlePluginExceptionAndFailPluginIfNecessary(e, dragDropPlugin, out var failureMessage))
                {
                    failureReason = failureMessage?.Message ?? string.Empty;
                    return false;
                }
            }

            // With no drag-drop plugins, or when all of them accept, the drop is allowed with an
            // empty reason.
            failureReason = string.Empty;
            return true;
        }

        public static IEnumerable<IDistributionItem> FilterDrop(this IPluginManager manager, IDistribution distribution, IDistributionItem targetItem, IEnumerable<IDistributionItem> droppedItems, out IEnumerable<string> failureReasons)
        {
            var failures = new List<string>();
            foreach (var dragDropPlugin in manager.InitializedPlugins.OfType<IPluginDragDropService>().ToList())
            {
                try
                {
                    // Each plugin filters the previous plugin's output. An item removed by an
                    // earlier plugin never reaches later ones.
                    droppedItems = dragDropPlugin.FilterDrop(distribution, targetItem, droppedItems, out var failure);
                    if (failure != null)
                    {
                        failures.AddRange(failure);
                    }
                }
                catch (Exception e)
                     when (manager.HandlePluginExceptionAndFailPluginIfNecessary(e, dragDropPlugin, out var failureMetadata))
                {
                    // Reasons collected from earlier plugins are discarded. Only the handled
                    // exception's message is reported, and no items pass.
                    failureReasons = failureMetadata?.Message.ToEnumerable() ?? Enumerable.Empty<string>();
                    return Enumerable.Empty<IDistributionItem>();
                }

            }

            failureReasons = failures;
            return droppedItems;
        }
    }
}
