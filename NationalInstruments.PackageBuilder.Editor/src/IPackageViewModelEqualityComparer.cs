using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Compares package view models by name, version and architecture.
    /// </summary>
    public interface IPackageViewModelEqualityComparer : IEqualityComparer<ViewModels.IPackageViewModel>
    {
    }
}
