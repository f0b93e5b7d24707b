using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A feed by name, with its output directory and its products, each held once.
    /// </summary>
    public abstract class Feed : IFeed
    {
        private string _name;
        private string _outputDirectory;

        protected Feed(string name)
        {
            _name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public string OutputDirectory
        {
            get => _outputDirectory;
            set => Set(ref _outputDirectory, value);
        }

        public ObservableCollection<IProduct> Products { get; } = new ObservableCollection<IProduct>();

        public bool AddProduct(IProduct product)
        {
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

        /// <summary>
        /// A feed holds no errors of its own.
        /// </summary>
        public void RefreshErrors()
        {
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
