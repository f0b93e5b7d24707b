using System;
using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace NationalInstruments.MeasurementStudio.WizardFramework
{
    /// <summary>
    /// Base of the template wizards. It keeps what the template engine hands to RunStarted, gives
    /// services through the automation object and turns a dialog's <see cref="wizardResult"/> into
    /// the exceptions the template engine understands.
    /// </summary>
    public abstract class Wizard : IWizard, IServiceProvider
    {
        private const string RootNameKey = "$rootname$";
        private const string LanguageKey = "$language$";
        private const string WizardTypeKey = "$wizardtype$";

        private IServiceProvider _serviceProvider;

        /// <summary>Gets the template's replacement values; the wizard may change them.</summary>
        protected Dictionary<string, string> ReplacementsDictionary { get; private set; }

        /// <summary>Gets the custom parameters the template engine passed.</summary>
        protected object[] CustomParams { get; private set; }

        /// <summary>Gets how the template is run.</summary>
        protected WizardRunKind RunKind { get; private set; }

        /// <summary>Gets the name the user typed for the new project or item.</summary>
        protected string RootName
        {
            get { return GetReplacement(RootNameKey); }
        }

        /// <summary>Gets the template's language ("C#" or "VB"), set by its custom parameter $language$.</summary>
        protected string Language
        {
            get { return GetReplacement(LanguageKey); }
        }

        /// <summary>Gets the kind of template (for example "WindowsApplication"), set by its custom parameter $wizardtype$.</summary>
        protected string WizardType
        {
            get { return GetReplacement(WizardTypeKey); }
        }

        /// <summary>
        /// Called by the template engine; keeps its arguments and runs <see cref="RunStarted()"/>.
        /// </summary>
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            ParameterCheck.ValidateNotNull(automationObject, "automationObject");
            ParameterCheck.ValidateNotNull(replacementsDictionary, "replacementsDictionary");

            _serviceProvider = automationObject as IServiceProvider
                ?? new Microsoft.VisualStudio.Shell.ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)automationObject);
            ReplacementsDictionary = replacementsDictionary;
            RunKind = runKind;
            CustomParams = customParams;
            RunStarted();
        }

        /// <summary>The wizard's own work at the start of the template run.</summary>
        protected abstract void RunStarted();

        public virtual void ProjectFinishedGenerating(Project project)
        {
        }

        public virtual void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        public virtual bool ShouldAddProjectItem(string filePath)
        {
            return true;
        }

        public virtual void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        public virtual void RunFinished()
        {
        }

        /// <summary>Gets a service through the automation object the template engine passed.</summary>
        public object GetService(Type serviceType)
        {
            return _serviceProvider == null ? null : _serviceProvider.GetService(serviceType);
        }

        /// <summary>
        /// Lets the template go on after wizardResultSuccess; wizardResultBackOut returns the user to
        /// the new-project dialog and any other result cancels the template.
        /// </summary>
        protected void HandleReturnValue(wizardResult result)
        {
            if (result == wizardResult.wizardResultSuccess)
            {
                return;
            }
            if (result == wizardResult.wizardResultBackOut)
            {
                throw new WizardBackoutException();
            }
            throw new WizardCancelledException();
        }

        private string GetReplacement(string key)
        {
            string value;
            return ReplacementsDictionary != null && ReplacementsDictionary.TryGetValue(key, out value) ? value : null;
        }
    }
}
