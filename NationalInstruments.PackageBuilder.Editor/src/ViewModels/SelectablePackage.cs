/*
 * Wraps one package as a row in a package list. It adds check and lock state plus a dependency
 * constraint and relation, and forwards every display field straight to the package.
 */
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{  
    /// <summary>
    /// ViewModel for the available packages list items
    /// </summary>
    [POCOViewModel]    
    public class SelectablePackage : ISelectablePackage
    {
        // Constructor defined for public use. DevExpress automatically creates POCO Viewmodels behind the scenes
        public SelectablePackage(IPackage package)
        {
            Package = package;
        }
        
        public bool Selected { get; set; }
        public bool IsSelectable { get; set; } = true;
        public IPackage Package { get; }
        public string ShortDescription => Package.Synopsis;
        public string Description => Package.Description;
        public string DisplayName => Package.DisplayName;
        public string PackageName => Package.PackageName;
        public string DisplayVersion => Package.DisplayVersion;
        public string Section => Package.Section;
        public string PackageVersion => Package.Version;
        public string MaintainerName => Package.MaintainerName;
        /// <summary>
        /// A row counts as a product when the package is a store product or a legacy product, or
        /// when its section matches "Utilities" under OrdinalEquals.
        /// </summary>
        public bool IsProduct => Package.StoreProduct || Package.LegacyProduct || Package.Section.OrdinalEquals("Utilities", true);
        public bool IsInfrastructure => !Package.UserVisible;
        /// <summary>
        /// Starts as Always. Relation is virtual, so the POCO proxy notifies when it changes;
        /// Constraint is not virtual and gets no such notification.
        /// </summary>
        public Constraint Constraint { get; set; } = Constraint.Always;
        public virtual Relation Relation { get; set; }
    }
}
