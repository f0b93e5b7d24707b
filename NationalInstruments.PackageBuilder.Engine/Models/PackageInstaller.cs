/*
 * A feed with a description and a certificates flag. Both setters go through Set, so each raises
 * PropertyChanged only when the new value differs from the stored one.
 */
namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// An installer that installs packages.
    /// </summary>
    public class PackageInstaller : Feed, IPackageInstaller
    {
        private string _description;
        private bool _includeCertificates;

        public PackageInstaller(string name)
            : base(name)
        {
        }

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public bool IncludeCertificates
        {
            get => _includeCertificates;
            set => Set(ref _includeCertificates, value);
        }
    }
}
