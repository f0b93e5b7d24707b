/*
 * Declares the editable view model of a package in the solution. It holds the package's metadata,
 * install flags, auto-increment version settings and custom executes. It also has a read-only list
 * of relationships to other packages, which change only through the add and remove methods here.
 * The view model also serves as a distribution, a tree node with selectable children and a plugin
 * property provider.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using DevExpress.Mvvm;
    using DevExpress.Xpf.Grid;
    using Engine.Models;

    public interface IPackageViewModel :
        ISelectableObject,
        ITreeNodeViewModel,
        IDistributionViewModel,
        IChildNodesSelector,
        IPluginPropertyProvider
    {
        string PackageName { get; set; }

        string Version { get; set; }

        string DisplayVersion { get; set; }

        string MaintainerName { get; set; }

        string MaintainerEmail { get; set; }

        string Homepage { get; set; }

        PackageArchitecture Architecture { get; set; }

        string Section { get; set; }

        string ReleaseNotes { get; set; }

        string ReadMeTextFile { get; set; }

        string LicenseFile { get; set; }
        
        bool RebootAfterInstallation { get; set; }

        bool Runtime { get; set; }

        bool StoreProduct { get; set; }

        string Synopsis { get; set; }

        string Description { get; set; }

        AutoIncrementVersionNumberViewModel AutoIncrementVersion { get; set; }

        IList<ICustomExecute> CustomExecutes { get; set; }

        IPackage Package { get; }

        ReadOnlyObservableCollection<IPackageRelationshipViewModel> PackageRelationships { get; }

        /// <summary>
        /// There are two overloads. One builds a relationship from a package and a relation kind.
        /// The other adds a relationship model that already exists.
        /// </summary>
        void AddRelationship(IPackage package, Relation relation);

        void AddRelationship(IPackageRelationship packageRelationship);

        /// <summary>
        /// Removal is keyed by the related package, not by the relationship view model.
        /// </summary>
        void RemoveRelationship(IPackage package);

        void SetCustomExecutes(IList<ICustomExecute> customExecutes);
    }
}
