using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Engine
{
    public partial class Builder
    {
        private static readonly HttpClient FeedServerClient = new HttpClient();

        /// <summary>
        /// Builds each feed: a local repository gets the package files of its products and their
        /// index, a package installer its repository and its suite file, and a feed on a feed
        /// server gets its repository published to the server at its output location. A feed that
        /// fails is logged and the others are still built.
        /// </summary>
        public async Task DeployFeedsAsync(IEnumerable<IFeed> feeds, CancellationToken token)
        {
            foreach (var feed in feeds.ToArray())
            {
                token.ThrowIfCancellationRequested();
                try
                {
                    await DeployFeedAsync(feed, token);
                    _logger.Info($"Built {feed.Name}.", Operation.Publishing);
                }
                catch (DetailedException exception)
                {
                    _logger.LogDetailedException(exception, Operation.Publishing, Duration.Transient);
                }
                catch (Exception exception) when (IsFeedFailure(exception))
                {
                    _logger.LogMessage(MessageMetadata.CannotDeployFeed, Operation.Publishing, Duration.Transient, exception, new[] { feed.Name });
                }
            }
        }

        /// <summary>
        /// Removes what deploying each feed made: the package files its index names, the index and
        /// the suite file, and the output folder when that leaves it empty; a feed on a feed
        /// server is removed from the server.
        /// </summary>
        public async Task CleanFeedsAsync(IEnumerable<IFeed> feeds, CancellationToken token)
        {
            foreach (var feed in feeds.ToArray())
            {
                token.ThrowIfCancellationRequested();
                try
                {
                    await CleanFeedAsync(feed, token);
                }
                catch (Exception exception) when (IsFeedFailure(exception))
                {
                    _logger.LogMessage(MessageMetadata.CannotCleanFeed, Operation.Cleaning, Duration.Transient, exception, new[] { feed.Name });
                }
            }
        }

        public async Task CleanDistributionGroupsAndFeedsAsync(IEnumerable<IDistributionGroup> distributionGroups, IEnumerable<IFeed> feeds, CancellationToken token)
        {
            await CleanDistributionGroupsAsync(distributionGroups, token);
            await CleanFeedsAsync(feeds, token);
        }

        /// <summary>
        /// Builds the distribution groups, then the feeds.
        /// </summary>
        public async Task BuildSolutionAsync(IEnumerable<IDistributionGroup> distributionGroups, IEnumerable<IFeed> feeds, CancellationToken token)
        {
            foreach (var distributionGroup in distributionGroups.ToArray())
            {
                await BuildAsync(distributionGroup, token);
            }
            await DeployFeedsAsync(feeds, token);
        }

        private static bool IsFeedFailure(Exception exception)
        {
            return exception is IOException || exception is UnauthorizedAccessException || exception is HttpRequestException || exception is UriFormatException;
        }

        private async Task DeployFeedAsync(IFeed feed, CancellationToken token)
        {
            var outputLocation = _directoryManager.GetOutputDirectoryFullPath(feed);
            if (feed is ISystemLinkFeed)
            {
                var stageDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(stageDirectory);
                try
                {
                    await WriteRepositoryAsync(feed, stageDirectory, token);
                    foreach (var file in Directory.GetFiles(stageDirectory))
                    {
                        using (var content = new StreamContent(File.OpenRead(file)))
                        using (var response = await FeedServerClient.PutAsync(GetFeedServerUri(outputLocation, Path.GetFileName(file)), content, token))
                        {
                            response.EnsureSuccessStatusCode();
                        }
                    }
                }
                finally
                {
                    Directory.Delete(stageDirectory, true);
                }
                return;
            }

            Directory.CreateDirectory(outputLocation);
            var repositoryStanzas = await WriteRepositoryAsync(feed, outputLocation, token);
            if (feed is IPackageInstaller installer)
            {
                SuiteFile.Write(installer, Path.Combine(outputLocation, PackageManagerConstants.SuiteFileRelativePath), repositoryStanzas);
            }
        }

        private async Task CleanFeedAsync(IFeed feed, CancellationToken token)
        {
            var outputLocation = _directoryManager.GetOutputDirectoryFullPath(feed);
            if (feed is ISystemLinkFeed)
            {
                using (var response = await FeedServerClient.DeleteAsync(GetFeedServerUri(outputLocation, string.Empty), token))
                {
                    if (response.StatusCode != HttpStatusCode.NotFound)
                    {
                        response.EnsureSuccessStatusCode();
                    }
                }
                return;
            }

            if (!Directory.Exists(outputLocation))
            {
                return;
            }
            foreach (var stanza in RepositoryIndex.ReadStanzas(outputLocation))
            {
                if (RepositoryIndex.GetFields(stanza).TryGetValue(RepositoryIndex.FilenameField, out var fileName))
                {
                    File.Delete(Path.Combine(outputLocation, fileName));
                }
            }
            File.Delete(Path.Combine(outputLocation, RepositoryIndex.FileName));
            File.Delete(Path.Combine(outputLocation, PackageManagerConstants.SuiteFileRelativePath));
            if (!Directory.EnumerateFileSystemEntries(outputLocation).Any())
            {
                Directory.Delete(outputLocation);
            }
        }

        /// <summary>
        /// The address of fileName in the feed at address; an address that is no absolute URI, as
        /// when none is set, fails with UriFormatException.
        /// </summary>
        private static Uri GetFeedServerUri(string address, string fileName)
        {
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute))
            {
                throw new UriFormatException($"'{address}' is not the address of a feed.");
            }
            return new Uri(new Uri(address.TrimEnd('/') + "/"), Uri.EscapeDataString(fileName));
        }

        /// <summary>
        /// Copies the package files of the feed's products into directory and writes their index.
        /// A package product brings its package and the packages it depends on (with
        /// IncludeNonRequiredRelations, also those it recommends or suggests), each built first
        /// when its package file is missing; a product of another installer brings its package
        /// file from that installer's repository. Returns the index's stanzas.
        /// </summary>
        private async Task<IReadOnlyList<string>> WriteRepositoryAsync(IFeed feed, string directory, CancellationToken token)
        {
            var stanzas = new List<string>();
            var packages = new List<IPackage>();
            foreach (var product in feed.Products.OfType<IPackageProduct>())
            {
                AddWithRelatedPackages(product.Package, product.IncludeNonRequiredRelations, packages);
            }
            foreach (var package in packages)
            {
                token.ThrowIfCancellationRequested();
                var packageFile = FindPackageFile(package);
                var distributionGroup = packageFile == null ? _solutionProvider.Solution.GetDistributionGroup(package) : null;
                if (distributionGroup != null)
                {
                    await BuildAsync(distributionGroup, token);
                    packageFile = FindPackageFile(package);
                }
                CopyPackageFile(packageFile ?? Path.Combine(_directoryManager.GetOutputDirectoryFullPath(package), PackageFile.GetFileName(package)), directory);
                stanzas.Add(RepositoryIndex.CreateStanza(RepositoryIndex.ReadControlText(packageFile), Path.GetFileName(packageFile)));
            }
            foreach (var product in feed.Products.OfType<IOnDiskInstallerProduct>())
            {
                var installerDirectory = NiLongPath.GetDirectoryName(product.Path);
                var stanza = RepositoryIndex.ReadStanzas(installerDirectory).FirstOrDefault(candidate =>
                {
                    var fields = RepositoryIndex.GetFields(candidate);
                    return fields.TryGetValue("Package", out var name) && name == product.PackageName
                        && fields.TryGetValue("Version", out var version) && version == product.PackageVersion;
                });
                if (stanza == null)
                {
                    throw new DetailedException(MessageMetadata.PackageFileNotFound, LogDetails.CreateString(product.Path));
                }
                CopyPackageFile(Path.Combine(installerDirectory, RepositoryIndex.GetFields(stanza)[RepositoryIndex.FilenameField]), directory);
                stanzas.Add(stanza);
            }
            var index = stanzas.Distinct().ToList();
            RepositoryIndex.Write(directory, index);
            return index;
        }

        /// <summary>
        /// The package's latest package file in its output directory (a build leaves the package
        /// at its next version), or null when none is there.
        /// </summary>
        private string FindPackageFile(IPackage package)
        {
            return _fileSystemAccessor.GetFiles(_directoryManager.GetOutputDirectoryFullPath(package), PackageFile.GetSearchPattern(package))
                .OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
        }

        private static void AddWithRelatedPackages(IPackage package, bool includeNonRequiredRelations, List<IPackage> packages)
        {
            if (package == null || packages.Contains(package))
            {
                return;
            }
            packages.Add(package);
            foreach (var relationship in package.PackageRelationships.Where(r => r.Relation == Relation.Depends || includeNonRequiredRelations))
            {
                AddWithRelatedPackages(relationship.Package, includeNonRequiredRelations, packages);
            }
        }

        private static void CopyPackageFile(string packageFile, string directory)
        {
            if (!File.Exists(packageFile))
            {
                throw new DetailedException(MessageMetadata.PackageFileNotFound, LogDetails.CreateString(packageFile));
            }
            File.Copy(packageFile, Path.Combine(directory, Path.GetFileName(packageFile)), true);
        }
    }
}
