using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// An installer or repository built from products.
    /// </summary>
    public interface IFeed : IModelBase
    {
        string OutputDirectory { get; set; }

        ObservableCollection<IProduct> Products { get; }

        /// <summary>
        /// False when the feed already holds the product.
        /// </summary>
        bool AddProduct(IProduct product);

        bool RemoveProduct(IProduct product);
    }
}
