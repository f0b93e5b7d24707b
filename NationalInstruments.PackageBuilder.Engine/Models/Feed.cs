/*
 * Represents a named feed with an output directory and a list of products. AddProduct refuses a
 * product already present, and both AddProduct and RemoveProduct return whether the list changed.
 */
using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A feed by name, with its output directory and its products, each held once.
    /// </summary>
    public abstract class Feed : ModelBase, IFeed
    {
        private string _outputDirectory;

        protected Feed(string name)
            : base(name)
        {
        }

        public string OutputDirectory
        {
            get => _outputDirectory;
            set => Set(ref _outputDirectory, value);
        }

        public ObservableCollection<IProduct> Products { get; } = new ObservableCollection<IProduct>();

        public bool AddProduct(IProduct product)
        {
            // Presence is checked with Contains, so it uses the product's Equals; adding through
            // Products directly skips this check.
            if (Products.Contains(product))
            {
                return false;
            }
            Products.Add(product);
            return true;
        }

        public bool RemoveProduct(IProduct product)
        {
            return Products.Remove(product);
        }
    }
}
