using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A root directory on the target computer. One that exists only for some architectures
    /// (such as a 64-bit program files directory) lists them; otherwise it exists on all.
    /// </summary>
    public class TargetRootDirectory : RootDirectory, ITargetRootDirectory
    {
        private readonly PackageArchitecture[] _architectures;

        public TargetRootDirectory(string logicalName, string physicalPath, params PackageArchitecture[] architectures)
            : base(logicalName, physicalPath)
        {
            _architectures = architectures;
        }

        public bool IsVisibleOn(PackageArchitecture architecture)
        {
            return _architectures.Length == 0 || _architectures.Contains(architecture);
        }

        /// <summary>
        /// architecture is a PackageArchitecture name, compared ignoring case.
        /// </summary>
        public bool IsVisibleOn(string architecture)
        {
            return _architectures.Length == 0 || _architectures.Any(a => a.ToString().EqualsIgnoreCase(architecture));
        }
    }
}
