using System.Collections.Generic;
using System.Threading.Tasks;
using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The package manager on this machine: its installed packages and the suites on installer
    /// media.
    /// </summary>
    public interface IPackageManagerWrapper<TPackage, TFeed>
    {
        Task<IEnumerable<TPackage>> GetInstalledPackagesAsync();

        Task<MediaSuiteDefinition> GetSuiteDefinitionAsync(string suiteXmlPath);
    }
}
