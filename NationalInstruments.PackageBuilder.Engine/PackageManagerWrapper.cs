using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using PackageManager;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The package manager on this machine: the packages it reports installed, each as a package
    /// read from its control fields, and the suite file of an installer.
    /// </summary>
    public class PackageManagerWrapper : IPackageManagerWrapper<IPackage, IFeed>
    {
        private readonly Lazy<IPluginManager> _pluginManager;
        private readonly PackageRelationship.Factory _packageRelationshipFactory;

        /// <summary>
        /// The plugin manager is taken only when an installed package is made: the editor resolves
        /// the wrapper before its internal log starts, and the plugins log their start there.
        /// </summary>
        public PackageManagerWrapper(Lazy<IPluginManager> pluginManager, PackageRelationship.Factory packageRelationshipFactory)
        {
            _pluginManager = pluginManager;
            _packageRelationshipFactory = packageRelationshipFactory;
        }

        /// <summary>
        /// A package manager that can't be asked fails with CannotReadInstalledPackages.
        /// </summary>
        public Task<IEnumerable<IPackage>> GetInstalledPackagesAsync()
        {
            return Task.Run(() =>
            {
                IReadOnlyList<string> controlTexts;
                try
                {
                    controlTexts = PackageManagerClient.GetInstalledPackages();
                }
                catch (Exception exception) when (exception is InvalidOperationException || exception is IOException || exception is UnauthorizedAccessException)
                {
                    throw new DetailedException(MessageMetadata.CannotReadInstalledPackages, LogDetails.CreateString(exception.Message), exception);
                }
                return controlTexts.Select(text => (IPackage)new InstalledPackage(RepositoryIndex.GetFields(text), _pluginManager.Value, _packageRelationshipFactory)).ToArray().AsEnumerable();
            });
        }

        /// <summary>
        /// A suite file that can't be read fails with CannotReadSuiteFile.
        /// </summary>
        public Task<MediaSuiteDefinition> GetSuiteDefinitionAsync(string suiteXmlPath)
        {
            return Task.Run(() =>
            {
                try
                {
                    return SuiteFile.Read(suiteXmlPath);
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is XmlException)
                {
                    throw new DetailedException(MessageMetadata.CannotReadSuiteFile, LogDetails.CreateString(suiteXmlPath), exception);
                }
            });
        }
    }
}
