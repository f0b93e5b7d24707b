using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// The package categories offered for a package's section, in display order.
    /// </summary>
    public interface IPredefinedPackageCategoryCollection : IEnumerable<PackageCategory>
    {
    }
}
