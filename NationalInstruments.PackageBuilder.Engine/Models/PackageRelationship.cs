using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A relationship from a package to another package, by name, constraint and version. When
    /// the other package is one of the solution's and the version type is AutoUpdate, the version
    /// follows that package's version.
    /// </summary>
    public class PackageRelationship : IPackageRelationship
    {
        public delegate IPackageRelationship Factory(string packageName, Constraint constraint, string version);

        private string _packageName;
        private IPackage _package;
        private Relation _relation;
        private Constraint _constraint;
        private VersionType _versionType;
        private string _version;

        public PackageRelationship(string packageName, Constraint constraint, string version)
        {
            _packageName = packageName;
            _constraint = constraint;
            _version = version;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => PackageName;
            set => PackageName = value;
        }

        public string PackageName
        {
            get => _packageName;
            set => Set(ref _packageName, value);
        }

        /// <summary>
        /// The referenced package's display name, or the package name when it is not one of the
        /// solution's packages.
        /// </summary>
        public string DisplayName => Package?.DisplayName ?? PackageName;

        public IPackage Package
        {
            get => _package;
            set => Set(ref _package, value);
        }

        public Relation Relation
        {
            get => _relation;
            set => Set(ref _relation, value);
        }

        public Constraint Constraint
        {
            get => _constraint;
            set => Set(ref _constraint, value);
        }

        public VersionType VersionType
        {
            get => _versionType;
            set => Set(ref _versionType, value);
        }

        public string Version
        {
            get => _version;
            set => Set(ref _version, value);
        }

        public bool IsVersionSyncedToPackage => Package != null && VersionType == VersionType.AutoUpdate;

        public void SetPackageVersionIfSyncedToPackage()
        {
            if (IsVersionSyncedToPackage)
            {
                Version = Package.Version;
            }
        }

        /// <summary>
        /// A relationship holds no errors of its own.
        /// </summary>
        public void RefreshErrors()
        {
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (propertyName == nameof(Package) || propertyName == nameof(PackageName))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
            }
        }
    }
}
