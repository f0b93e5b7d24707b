namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A product in a package installer: installed always, checked or unchecked by default.
    /// </summary>
    public interface IPackageInstallerProduct : IProduct
    {
        bool Preselect { get; set; }

        bool CheckBoxDisabled { get; set; }
    }
}
