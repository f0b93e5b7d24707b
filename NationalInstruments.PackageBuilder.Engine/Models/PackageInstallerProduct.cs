namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package of the solution installed by a package installer.
    /// </summary>
    public class PackageInstallerProduct : PackageProduct, IPackageInstallerProduct
    {
        private bool _preselect;
        private bool _checkBoxDisabled;

        /// <summary>
        /// The product's name starts as the package's name, as set by the PackageProduct
        /// constructor.
        /// </summary>
        public PackageInstallerProduct(IPackage package)
            : base(package)
        {
        }

        /// <summary>
        /// Preselect and CheckBoxDisabled notify through Set, so assigning the value they already
        /// hold raises no event.
        /// </summary>
        public bool Preselect
        {
            get => _preselect;
            set => Set(ref _preselect, value);
        }

        public bool CheckBoxDisabled
        {
            get => _checkBoxDisabled;
            set => Set(ref _checkBoxDisabled, value);
        }
    }
}
