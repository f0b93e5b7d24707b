namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A relationship from a package to another package, by name, constraint and version. When
    /// the other package is one of the solution's and the version type is AutoUpdate, the version
    /// follows that package's version.
    /// </summary>
    public class PackageRelationship : ModelBase, IPackageRelationship
    {
        public delegate IPackageRelationship Factory(string packageName, Constraint constraint, string version);

        private string _packageName;
        private IPackage _package;
        private Relation _relation;
        private Constraint _constraint;
        private VersionType _versionType;
        private string _version;

        /// <summary>
        /// The relationship's name is its package name.
        /// </summary>
        public PackageRelationship(string packageName, Constraint constraint, string version)
            : base(null)
        {
            _packageName = packageName;
            _constraint = constraint;
            _version = version;
        }

        public override string Name
        {
            get => PackageName;
            set => PackageName = value;
        }

        public string PackageName
        {
            get => _packageName;
            set
            {
                if (Set(ref _packageName, value))
                {
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        /// <summary>
        /// The referenced package's display name, or the package name when it is not one of the
        /// solution's packages.
        /// </summary>
        public string DisplayName => Package?.DisplayName ?? PackageName;

        public IPackage Package
        {
            get => _package;
            set
            {
                if (Set(ref _package, value))
                {
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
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
    }
}
