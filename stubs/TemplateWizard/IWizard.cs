// Stand-in for Visual Studio's template wizard interface (Microsoft.VisualStudio.TemplateWizard),
// which no package serves: the members the project wizards implement and throw.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.TemplateWizard
{
    /// <summary>How the template engine runs a wizard.</summary>
    public enum WizardRunKind
    {
        AsNewItem = 1,
        AsNewProject = 2,
        AsMultiProject = 3
    }

    /// <summary>The calls the template engine makes on a template's wizard while it expands the template.</summary>
    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        void ProjectFinishedGenerating(EnvDTE.Project project);
        void ProjectItemFinishedGenerating(EnvDTE.ProjectItem projectItem);
        bool ShouldAddProjectItem(string filePath);
        void BeforeOpeningFile(EnvDTE.ProjectItem projectItem);
        void RunFinished();
    }

    /// <summary>Thrown by a wizard to cancel the template and delete what it made.</summary>
    public class WizardCancelledException : Exception
    {
        public WizardCancelledException() { }
        public WizardCancelledException(string message) : base(message) { }
        public WizardCancelledException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Thrown by a wizard to return the user to the new-project dialog.</summary>
    public class WizardBackoutException : Exception
    {
        public WizardBackoutException() { }
        public WizardBackoutException(string message) : base(message) { }
        public WizardBackoutException(string message, Exception innerException) : base(message, innerException) { }
    }
}
