using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Compares product view models by name, version and architecture.
    /// </summary>
    public interface IProductViewModelEqualityComparer : IEqualityComparer<ViewModels.IProductViewModel>
    {
    }
}
