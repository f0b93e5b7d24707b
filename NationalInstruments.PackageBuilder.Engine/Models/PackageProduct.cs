/*
 * Wraps a package as a feed product. PackageName, PackageVersion and Architecture are read live
 * from the wrapped package and are null when there is none. The product's Name is copied from the
 * package in the constructor and again whenever a different package is assigned.
 */
namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A product built from a package of the solution: its name, version and architecture are the
    /// package's.
    /// </summary>
    public abstract class PackageProduct : ModelBase, IPackageProduct
    {
        private IPackage _package;
        private bool _includeNonRequiredRelations;

        protected PackageProduct(IPackage package)
            : base(package?.Name)
        {
            _package = package;
        }

        public IPackage Package
        {
            get => _package;
            set
            {
                // Set returns false when the same package is assigned again, so Name is only
                // rewritten on a real change. Assigning null makes Name null.
                if (Set(ref _package, value))
                {
                    Name = value?.Name;
                }
            }
        }

        public bool IncludeNonRequiredRelations
        {
            get => _includeNonRequiredRelations;
            set => Set(ref _includeNonRequiredRelations, value);
        }

        public string PackageName => Package?.PackageName;

        public string PackageVersion => Package?.Version;

        public string Architecture => Package?.Architecture;
    }
}
