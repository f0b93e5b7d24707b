/*
 * Declares a helper bound to one Visual Studio project. Initialize sets the project; the other
 * members then report its kind and language, walk its references and code types, add references,
 * save it, and keep its .licx file in step with class libraries.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Works on one project of the solution, given by Initialize.
    /// </summary>
    [Guid("DA0ACC04-CB06-423B-957B-C9335107EB96")]
    public interface IMsProjectHelper
    {
        void Initialize(EnvDTE.Project project);
        EnvDTE.Project Project { get; }
        ProjectType ProjectType { get; }
        /// <summary>
        /// This takes its own project argument, so a project can be tested without calling
        /// Initialize.
        /// </summary>
        bool SupportsProject(EnvDTE.Project project);
        /// <summary>
        /// The result is typed as IMsProjectHelper, so reaching the members of a derived helper
        /// needs a cast.
        /// </summary>
        IMsProjectHelper SpecificProjectHelper { get; }
        IMsLanguage LanguageService { get; }
        EnvDTE.UIHierarchyItems GetReferencesNode();
        void RefreshCodeTypeCache();
        List<string> GetCodeItemsDerivedFrom(string codeItem);
        EnvDTE.ProjectItem GetItem(string name);
        EnvDTE.ProjectItem GetItemContaining(string codeItem);
        /// <summary>
        /// References come as an array, while the library members take List values.
        /// </summary>
        void AddReferences(string[] references);
        void Save();
        void UpdateLicxFile(IMsDotNETClassLibrary classLibrary);
        /// <summary>
        /// This overload takes a list, the one above takes a single library, and RefreshLicxFile
        /// takes a list only.
        /// </summary>
        void UpdateLicxFile(List<IMsDotNETClassLibrary> classLibraries);
        void RefreshLicxFile(List<IMsDotNETClassLibrary> classLibraries);
    }
}
