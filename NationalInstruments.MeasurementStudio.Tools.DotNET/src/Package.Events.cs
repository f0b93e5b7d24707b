using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using VSLangProj;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// The package's event wiring: the shell's solution, selection and solution-load events, the
    /// project items events of C# and Visual Basic projects and the reference events of the active
    /// project or web site.
    /// </summary>
    internal partial class Package
    {
        /// <summary>
        /// Runs once the DTE is ready (see OnShellPropertyChange).
        /// </summary>
        private void InitializeEventHandlers()
        {
            // The package implements IVsSolutionEvents and IVsSolutionLoadEvents, so one advise
            // brings both.
            IVsSolution solution = GetService(typeof(SVsSolution)) as IVsSolution;
            if (solution == null)
            {
                throw new ServiceException(typeof(SVsSolution), PublicResources.RepairOrReinstallVisualStudio);
            }
            solution.AdviseSolutionEvents(this, out _solutionEventsCookie);

            IVsMonitorSelection monitorSelection = GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
            if (monitorSelection == null)
            {
                throw new ServiceException(typeof(SVsShellMonitorSelection), PublicResources.RepairOrReinstallVisualStudio);
            }
            monitorSelection.AdviseSelectionEvents(this, out _selectionEventsCookie);

            _vbProjectItemEvents = DTE.Events.GetObject(VBProjectItemEvents) as ProjectItemsEvents;
            if (_vbProjectItemEvents != null)
            {
                _vbProjectItemEvents.ItemAdded += OnProjectItemAdded;
            }

            _cSharpProjectItemEvents = DTE.Events.GetObject(CSharpProjectItemsEvents) as ProjectItemsEvents;
            if (_cSharpProjectItemEvents != null)
            {
                _cSharpProjectItemEvents.ItemAdded += OnProjectItemAdded;
            }

            UpdateReferenceEvents();
            UpdateAspReferenceEvents();
        }

        private void OnProjectItemAdded(ProjectItem projectItem)
        {
            if (projectItem != null && projectItem.FileCount > 0)
            {
                AddDotNETMxbFile(projectItem.FileNames[1]);
            }
        }

        /// <summary>
        /// Moves the reference handlers to the given project's references; a project without a
        /// VSProject object leaves no project hooked.
        /// </summary>
        private void UpdateReferenceEvents(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            if (_referencesEvents != null)
            {
                _referencesEvents.ReferenceAdded -= OnReferenceAdded;
                _referencesEvents.ReferenceRemoved -= OnReferenceRemoved;
            }

            VSProject vsProject = project.Object as VSProject;
            _referencesEvents = vsProject != null ? vsProject.Events.ReferencesEvents : null;

            if (_referencesEvents != null)
            {
                _referencesEvents.ReferenceAdded += OnReferenceAdded;
                _referencesEvents.ReferenceRemoved += OnReferenceRemoved;
            }
        }

        /// <summary>
        /// Moves the web site reference handlers to the given web site's assembly references; a
        /// project that is not a web site leaves no web site hooked.
        /// </summary>
        private void UpdateAspReferenceEvents(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            if (_aspReferencesEvents != null)
            {
                _aspReferencesEvents.AssemblyReferenceAdded -= OnAspReferenceAdded;
                _aspReferencesEvents.AssemblyReferenceRemoved -= OnAspReferenceRemoved;
            }

            VsWebSite.VSWebSite webSite = project.Object as VsWebSite.VSWebSite;
            _aspReferencesEvents = webSite != null ? webSite.VSWebSiteEvents.AssemblyReferencesEvents : null;

            if (_aspReferencesEvents != null)
            {
                _aspReferencesEvents.AssemblyReferenceAdded += OnAspReferenceAdded;
                _aspReferencesEvents.AssemblyReferenceRemoved += OnAspReferenceRemoved;
            }
        }
    }
}
