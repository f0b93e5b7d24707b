using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The smallest package-manager wrapper: it knows of no installed package and reads no suite
    /// file. [engine-feeds] replaces it with the real one.
    /// </summary>
    public class PackageManagerWrapper : IPackageManagerWrapper<IPackage, IFeed>
    {
        public Task<IEnumerable<IPackage>> GetInstalledPackagesAsync()
        {
            return Task.FromResult(Enumerable.Empty<IPackage>());
        }

        public Task<MediaSuiteDefinition> GetSuiteDefinitionAsync(string suiteXmlPath)
        {
            throw new NotSupportedException("No package manager is available to read " + suiteXmlPath + ".");
        }
    }
}
