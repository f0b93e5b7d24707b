using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Works on one project of the solution, given by Initialize.
    /// </summary>
    public interface IMsProjectHelper
    {
        void Initialize(EnvDTE.Project project);
        EnvDTE.Project Project { get; }
        ProjectType ProjectType { get; }
        bool SupportsProject(EnvDTE.Project project);
        IMsProjectHelper SpecificProjectHelper { get; }
        IMsLanguage LanguageService { get; }
        List<string> References { get; }
        EnvDTE.UIHierarchyItems GetReferencesNode();
        void RefreshCodeTypeCache();
        List<string> GetCodeItemsDerivedFrom(string codeItem);
        EnvDTE.ProjectItem GetItem(string name);
        EnvDTE.ProjectItem GetItemContaining(string codeItem);
        void AddReferences(string[] references);
        void Save();
    }
}
