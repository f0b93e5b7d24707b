/*
 * An installer product identified by its path, which is fixed at construction. The name starts
 * null. Only Preselect and CheckBoxDisabled raise PropertyChanged when changed; the other
 * properties are plain auto-properties with no notification.
 */
namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A product of an installer on disk (its suite names it), added to a package installer.
    /// </summary>
    public class OnDiskInstallerProduct : ModelBase, IOnDiskInstallerProduct
    {
        private bool _preselect;
        private bool _checkBoxDisabled;

        public OnDiskInstallerProduct(string path)
            : base(null)
        {
            Path = path;
        }

        public string Path { get; }

        public string Section { get; set; }

        public string ShortDescription { get; set; }

        public string PackageName { get; set; }

        public string PackageVersion { get; set; }

        public string Architecture { get; set; }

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
