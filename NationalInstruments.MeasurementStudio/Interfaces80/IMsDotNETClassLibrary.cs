/*
 * Declares a product class library that a project can reference. It carries descriptive text,
 * licensing and visibility flags, the project kinds it fits, and its links to assemblies and to
 * other class libraries.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// A class library of the product that a project can reference.
    /// </summary>
    [Guid("29D5211B-E53A-485E-A2AE-E2E4FB2CE2BC")]
    public interface IMsDotNETClassLibrary
    {
        string Name { get; }
        string Title { get; }
        string Description { get; }
        string Path { get; }
        string Directory { get; }
        string PublicKeyToken { get; }
        System.Version TargetFrameworkVersion { get; }
        int ToolboxPriority { get; }
        bool Licensed { get; }
        bool Visible { get; }
        bool SelectedByDefault { get; }
        /// <summary>
        /// Selected is the only member here with a setter; every other member is read-only.
        /// </summary>
        bool Selected { get; set; }
        bool Inactive { get; }
        bool Dirty { get; }
        /// <summary>
        /// This is a flags value, so one library can carry DotNET | ASP (0x3) at once.
        /// </summary>
        SupportedProjectType SupportedProjectTypes { get; }
        List<IMsDotNETAssemblyFile> Dependencies { get; }
        List<string> ThirdPartyDependencies { get; }
        List<string> Namespaces { get; }
        List<string> ToolboxItems { get; }
        /// <summary>
        /// Both this list and the next one hold other class libraries, one for each direction of
        /// the dependency link.
        /// </summary>
        List<IMsDotNETClassLibrary> DependencyClassLibraryList { get; }
        List<IMsDotNETClassLibrary> DependentClassLibraryList { get; }
        bool SupportsProjectType(SupportedProjectType projectType);
        void Initialize();
        /// <summary>
        /// This overload takes isSelected, which the overload without it leaves to the
        /// implementation.
        /// </summary>
        void Initialize(bool isSelected);
    }
}
