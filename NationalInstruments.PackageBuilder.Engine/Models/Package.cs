/*
 * Models a package distribution: on top of the base Distribution, which takes the name, solution
 * and plugin manager, it keeps the package's metadata, its relationships to other packages and its
 * custom executes. Each settable property stores its value through ModelBase.Set, so listeners
 * hear PropertyChanged only for a real change. Relationships live in a private collection that
 * outside code sees read-only and changes only through the add and remove methods. The display
 * version falls back to the base Version when none is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package distribution: the properties of the package it builds, its relationships to
    /// other packages and its custom executes.
    /// </summary>
    public class Package : Distribution, IPackage
    {
        /// <summary>
        /// Owned list behind PackageRelationships; only AddPackageRelationship and
        /// RemovePackageRelationship change it.
        /// </summary>
        private readonly ObservableCollection<IPackageRelationship> _packageRelationships = new ObservableCollection<IPackageRelationship>();
        private string _packageName;
        private string _productName;
        /// <summary>
        /// Held as the enum member's name rather than as the enum, so a new package starts with the
        /// string "X64".
        /// </summary>
        private string _architecture = PackageArchitecture.X64.ToString();
        private string _section;
        private string _displayVersion;
        private AutoIncrementVersionNumber _autoIncrementVersion;
        private string _maintainerName;
        private string _maintainerEmail;
        private string _homepage;
        private string _readMeTextFile;
        private string _licenseFile;
        private bool _requiresImmediateReboot;
        private string _synopsis;
        private string _description;
        private string _releaseNotes;
        private bool _runtime;
        private bool _storeProduct;
        /// <summary>
        /// Starts as an empty list, so CustomExecutes is not null unless a caller sets it to null.
        /// </summary>
        private IList<ICustomExecute> _customExecutes = new List<ICustomExecute>();

        public Package(string name, ISolution solution, IPluginManager pluginManager)
            : base(name, solution, pluginManager)
        {
            // The read-only wrapper shows later adds and removes on the owned list and passes on
            // its change events, while callers cannot change the list through it.
            PackageRelationships = new ReadOnlyObservableCollection<IPackageRelationship>(_packageRelationships);
        }

        /// <summary>
        /// Like each settable property here, the setter goes through Set, which stores the value
        /// and raises PropertyChanged only when Equals says the value differs.
        /// </summary>
        public string PackageName
        {
            get => _packageName;
            set => Set(ref _packageName, value);
        }

        /// <summary>
        /// The name in lower case, with spaces as dashes and only the characters a package name
        /// allows (letters, digits, '.', '+', '-').
        /// </summary>
        public string ComputedPackageName => new string((Name ?? string.Empty).Trim().ToLowerInvariant()
            .Replace(' ', '-')
            .Where(c => (c >= 'a' && c <= 'z') || char.IsDigit(c) || c == '.' || c == '+' || c == '-')
            .ToArray());

        public string ProductName
        {
            get => _productName;
            set => Set(ref _productName, value);
        }

        public string Architecture
        {
            get => _architecture;
            set => Set(ref _architecture, value);
        }

        public string Section
        {
            get => _section;
            set => Set(ref _section, value);
        }

        public string DisplayVersion
        {
            get => _displayVersion;
            set => Set(ref _displayVersion, value);
        }

        public AutoIncrementVersionNumber AutoIncrementVersion
        {
            get => _autoIncrementVersion;
            set => Set(ref _autoIncrementVersion, value);
        }

        public string MaintainerName
        {
            get => _maintainerName;
            set => Set(ref _maintainerName, value);
        }

        public string MaintainerEmail
        {
            get => _maintainerEmail;
            set => Set(ref _maintainerEmail, value);
        }

        public string Homepage
        {
            get => _homepage;
            set => Set(ref _homepage, value);
        }

        public string ReadMeTextFile
        {
            get => _readMeTextFile;
            set => Set(ref _readMeTextFile, value);
        }

        public string LicenseFile
        {
            get => _licenseFile;
            set => Set(ref _licenseFile, value);
        }

        public bool RequiresImmediateReboot
        {
            get => _requiresImmediateReboot;
            set => Set(ref _requiresImmediateReboot, value);
        }

        public string Synopsis
        {
            get => _synopsis;
            set => Set(ref _synopsis, value);
        }

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public string ReleaseNotes
        {
            get => _releaseNotes;
            set => Set(ref _releaseNotes, value);
        }

        public bool Runtime
        {
            get => _runtime;
            set => Set(ref _runtime, value);
        }

        public bool StoreProduct
        {
            get => _storeProduct;
            set => Set(ref _storeProduct, value);
        }

        /// <summary>
        /// A package of the solution is never a legacy product.
        /// </summary>
        public bool LegacyProduct => false;

        /// <summary>
        /// Whether a package is a utility depends on its Section alone, compared with "Utilities"
        /// through the OrdinalEquals helper.
        /// </summary>
        public bool IsUtility => Section.OrdinalEquals("Utilities", true);

        /// <summary>
        /// A package of the solution is always visible to the user.
        /// </summary>
        public bool UserVisible => true;

        public IList<ICustomExecute> CustomExecutes
        {
            get => _customExecutes;
            // Set compares list references, so assigning a new list raises PropertyChanged, but
            // adding to or removing from the same list raises nothing.
            set => Set(ref _customExecutes, value);
        }

        public ReadOnlyObservableCollection<IPackageRelationship> PackageRelationships { get; }

        /// <summary>
        /// There is no duplicate check, so adding the same relationship twice keeps it in the list
        /// twice.
        /// </summary>
        public void AddPackageRelationship(IPackageRelationship packageRelationship)
        {
            _packageRelationships.Add(packageRelationship);
        }

        public void RemovePackageRelationship(IPackageRelationship packageRelationship)
        {
            // Removes only the first matching entry; a relationship not in the list leaves the
            // list unchanged.
            _packageRelationships.Remove(packageRelationship);
        }

        public string GetActualDisplayVersion()
        {
            // A null or empty DisplayVersion falls back to the base Version. For example,
            // DisplayVersion "" with Version "1.2.0" gives "1.2.0", while DisplayVersion "Beta 2"
            // is returned whatever Version holds.
            return string.IsNullOrEmpty(DisplayVersion) ? Version : DisplayVersion;
        }
    }
}
