using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    public partial class Builder
    {
        /// <summary>
        /// Stages the group's distributions, the plugins' BuildPreCopy before and BuildPostCopy
        /// after, and writes each into its output directory: a package as its package file, a
        /// source distribution as its staged files. The relationships that follow a package of the
        /// solution take its version first; after the build each package increments the version
        /// field it names. A failure is logged and ends the group's build; a cancellation is logged
        /// and thrown on.
        /// </summary>
        public Task BuildAsync(IDistributionGroup distributionGroup, CancellationToken token)
        {
            return Task.Run(() => Build(distributionGroup, token));
        }

        /// <summary>
        /// Removes what the builds of the groups wrote: each package's package files and each
        /// source distribution's items, with the folders that leaves empty below the output
        /// directory. A failure is logged and the next distribution cleaned.
        /// </summary>
        public Task CleanDistributionGroupsAsync(IEnumerable<IDistributionGroup> distributionGroups, CancellationToken token)
        {
            return Task.Run(() => Clean(distributionGroups.SelectMany(group => group.Distributions).ToArray(), token));
        }

        private void Build(IDistributionGroup distributionGroup, CancellationToken token)
        {
            var names = string.Join(", ", distributionGroup.Distributions.Select(distribution => distribution.Name));
            var stageDirectory = Path.Combine(Path.GetTempPath(), "PackageBuilder", Guid.NewGuid().ToString("N"));
            var packages = distributionGroup.Distributions.OfType<IPackage>().ToArray();
            _logger.Info($"Building {names}.", Operation.Staging);
            try
            {
                token.ThrowIfCancellationRequested();
                foreach (var relationship in packages.SelectMany(package => package.PackageRelationships))
                {
                    relationship.SetPackageVersionIfSyncedToPackage();
                }
                PluginManager.ForEachPlugin(_pluginManager, plugin => plugin.BuildPreCopy(distributionGroup, token));
                foreach (var distribution in distributionGroup.Distributions)
                {
                    var count = DistributionStager.Stage(distribution, Path.Combine(stageDirectory, distribution.Name), token);
                    _logger.Info($"Staged {count} files of {distribution.Name}.", Operation.Staging);
                }
                PluginManager.ForEachPlugin(_pluginManager, plugin => plugin.BuildPostCopy(distributionGroup, stageDirectory, token));
                foreach (var distribution in distributionGroup.Distributions)
                {
                    token.ThrowIfCancellationRequested();
                    var distributionStageDirectory = Path.Combine(stageDirectory, distribution.Name);
                    var outputDirectory = Directory.CreateDirectory(_directoryManager.GetOutputDirectoryFullPath(distribution)).FullName;
                    if (distribution is IPackage package)
                    {
                        _logger.Info($"Built {PackageFile.Write(package, distributionStageDirectory, outputDirectory)}.", Operation.Staging);
                    }
                    else
                    {
                        DistributionStager.CopyDirectory(distributionStageDirectory, outputDirectory, token);
                        _logger.Info($"Copied {distribution.Name} to {outputDirectory}.", Operation.Staging);
                    }
                }
                foreach (var package in packages)
                {
                    package.Version = IncrementVersion(package.Version, package.AutoIncrementVersion);
                }
                PluginManager.ForEachPlugin(_pluginManager, plugin =>
                {
                    foreach (var entry in plugin.GetBuildSummary())
                    {
                        _logger.Log(entry, Operation.Staging);
                    }
                });
                _logger.Info($"The build of {names} succeeded.", Operation.Staging);
            }
            catch (OperationCanceledException)
            {
                _logger.Warn($"The build of {names} was cancelled.", Operation.Staging);
                throw;
            }
            catch (Exception exception)
            {
                _logger.Error($"The build of {names} failed: {exception.Message}", Operation.Staging, exception: exception);
            }
            finally
            {
                if (Directory.Exists(stageDirectory))
                {
                    Directory.Delete(stageDirectory, true);
                }
            }
        }

        /// <summary>
        /// Adds one to the patch (3rd) or build (4th) field, adding the missing fields as 0. A
        /// version whose field is not a number is kept.
        /// </summary>
        private static string IncrementVersion(string version, AutoIncrementVersionNumber field)
        {
            var index = field == AutoIncrementVersionNumber.Update ? 2 : 3;
            var fields = (version ?? string.Empty).Split('.').ToList();
            while (fields.Count <= index)
            {
                fields.Add("0");
            }
            return field == AutoIncrementVersionNumber.None || !int.TryParse(fields[index], out var number)
                ? version
                : string.Join(".", fields.Take(index).Concat(new[] { (number + 1).ToString(CultureInfo.InvariantCulture) }).Concat(fields.Skip(index + 1)));
        }

        private void Clean(IDistribution[] distributions, CancellationToken token)
        {
            foreach (var distribution in distributions)
            {
                try
                {
                    token.ThrowIfCancellationRequested();
                    var outputDirectory = _directoryManager.GetOutputDirectoryFullPath(distribution);
                    if (!Directory.Exists(outputDirectory))
                    {
                        continue;
                    }
                    // A file item's path is removed whole (a folder added as is with its content),
                    // a folder item's only when it is empty; the deepest go first.
                    var paths = distribution is IPackage package
                        ? Directory.GetFiles(outputDirectory, PackageFile.GetSearchPattern(package)).Select(path => Tuple.Create(path, true))
                        : distribution.DistributionItems.Where(item => !(item is IDistributionShortcutItem))
                            .OrderByDescending(item => item.DestinationRelativePath.Length)
                            .Select(item => Tuple.Create(DistributionStager.GetPath(outputDirectory, item.DestinationRelativePath), item is IDistributionFileItem));
                    foreach (var path in paths)
                    {
                        if (File.Exists(path.Item1))
                        {
                            File.Delete(path.Item1);
                        }
                        else if (Directory.Exists(path.Item1) && (path.Item2 || !Directory.EnumerateFileSystemEntries(path.Item1).Any()))
                        {
                            Directory.Delete(path.Item1, true);
                        }
                        for (var parent = Path.GetDirectoryName(path.Item1); parent.Length > outputDirectory.Length && Directory.Exists(parent) && !Directory.EnumerateFileSystemEntries(parent).Any(); parent = Path.GetDirectoryName(parent))
                        {
                            Directory.Delete(parent);
                        }
                    }
                    _logger.Info($"Cleaned {distribution.Name}.", Operation.Cleaning);
                }
                catch (OperationCanceledException)
                {
                    _logger.Warn("Cleaning was cancelled.", Operation.Cleaning);
                    throw;
                }
                catch (Exception exception)
                {
                    _logger.Error($"Cleaning {distribution.Name} failed: {exception.Message}", Operation.Cleaning, exception: exception);
                }
            }
        }
    }
}
