using EnvDTE;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// The reference events of the project the tool window tracks.
    /// </summary>
    partial class ToolWindow
    {
        /// <summary>
        /// Moves the reference handlers to the given project's references; a project without a
        /// VSProject object leaves no project hooked.
        /// </summary>
        private void UpdateReferenceEvents(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            if (_referencesEvents != null)
            {
                _referencesEvents.ReferenceAdded -= OnReferencesAdded;
                _referencesEvents.ReferenceRemoved -= OnReferencesRemoved;
            }

            VSLangProj.VSProject vsProject = project.Object as VSLangProj.VSProject;
            _referencesEvents = vsProject != null ? vsProject.Events.ReferencesEvents : null;

            if (_referencesEvents != null)
            {
                _referencesEvents.ReferenceAdded += OnReferencesAdded;
                _referencesEvents.ReferenceRemoved += OnReferencesRemoved;
            }
        }
    }
}
