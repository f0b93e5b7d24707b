using System;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Moves between the host's hierarchies and its automation projects.
    /// </summary>
    public static class VsUtilities
    {
        /// <summary>
        /// Gets the hierarchy of the current selection; null when nothing is selected.
        /// </summary>
        public static IVsHierarchy GetHierarchy(IServiceProvider serviceProvider)
        {
            // serviceProvider must not be null.
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            IVsMonitorSelection monitorSelection = serviceProvider.GetService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
            if (monitorSelection == null)
            {
                return null;
            }
            IntPtr hierarchyPointer;
            uint itemId;
            IVsMultiItemSelect multiSelect;
            IntPtr containerPointer;
            // A failed query is treated the same as an empty selection.
            if (ErrorHandler.Failed(monitorSelection.GetCurrentSelection(out hierarchyPointer, out itemId, out multiSelect, out containerPointer)))
            {
                return null;
            }
            // The call hands back counted references. The container is not needed, so its
            // reference is released at once.
            if (containerPointer != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.Release(containerPointer);
            }
            if (hierarchyPointer == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                // The runtime wrapper takes its own reference. The raw pointer is therefore
                // released in finally, including when the cast gives null.
                return System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(hierarchyPointer) as IVsHierarchy;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.Release(hierarchyPointer);
            }
        }

        /// <summary>
        /// Gets the automation project of a hierarchy; null when it has none.
        /// </summary>
        public static EnvDTE.Project GetProject(IVsHierarchy hierarchy)
        {
            ParameterCheck.ValidateNotNull(hierarchy, "hierarchy");
            object project;
            // On the root item, this property is the automation object. A failed call, or an
            // object that is not a Project, gives null.
            if (ErrorHandler.Failed(hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out project)))
            {
                return null;
            }
            return project as EnvDTE.Project;
        }

        /// <summary>
        /// Gets the GUID the solution knows the project by; Guid.Empty when it does not know it.
        /// </summary>
        public static Guid GetProjectGuid(EnvDTE.Project project)
        {
            IVsHierarchy hierarchy = GetHierarchy(project);
            // Stays Guid.Empty when the hierarchy cannot be found.
            Guid projectGuid = Guid.Empty;
            if (hierarchy != null)
            {
                hierarchy.GetGuidProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ProjectIDGuid, out projectGuid);
            }
            return projectGuid;
        }

        /// <summary>
        /// Gets the project's type GUIDs, outermost flavour first; its kind alone when it has no
        /// flavours.
        /// </summary>
        public static List<string> GetProjectTypeGuids(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            List<string> guids = new List<string>();
            IVsAggregatableProject aggregatableProject = GetHierarchy(project) as IVsAggregatableProject;
            string projectTypeGuids;
            if (aggregatableProject != null && ErrorHandler.Succeeded(aggregatableProject.GetAggregateProjectTypeGuids(out projectTypeGuids)) && !string.IsNullOrEmpty(projectTypeGuids))
            {
                // The list is separated by semicolons, and empty entries are dropped: "{A};{B};"
                // gives two entries.
                guids.AddRange(projectTypeGuids.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                // Used when the hierarchy is not aggregatable, the call fails or the list is
                // empty.
                guids.Add(project.Kind);
            }
            return guids;
        }

        private static IVsHierarchy GetHierarchy(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            // Uses the global service, so no provider has to be passed. It is null outside the
            // host.
            IVsSolution solution = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
            IVsHierarchy hierarchy;
            // The project is found by its unique name. Null when there is no solution or the name
            // is unknown.
            if (solution == null || ErrorHandler.Failed(solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy)))
            {
                return null;
            }
            return hierarchy;
        }
    }
}
