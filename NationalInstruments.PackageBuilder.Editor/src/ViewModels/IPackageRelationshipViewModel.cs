/*
 * Defines the view model for one package's relationship to another package. It wraps the
 * relationship model and the related package, and lets the relation, constraint, version type and
 * version be edited for the tree and properties grid.
 */
using System.ComponentModel;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface IPackageRelationshipViewModel :
        ISelectableObject,
        ITreeNodeViewModel
    {
        string PackageName { get; }

        Relation Relation { get; set; }

        Constraint Constraint { get; set; }

        string Section { get; }

        VersionType VersionType { get; set; }

        string Version { get; set; }

        bool IsProduct { get; }

        bool IsInfrastructure { get; }

        IPackageRelationship Model { get; }

        IPackage Package { get; }

        bool IsSolutionPackage { get; }

        bool IsVersionSyncedToPackage { get; }
    }
}
