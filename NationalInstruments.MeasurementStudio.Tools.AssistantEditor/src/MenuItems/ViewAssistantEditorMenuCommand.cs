/*
 * A menu command that opens the selected .mxb item itself in its primary view, looked up by its
 * unchanged name.
 */
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor.MenuItems
{
    class ViewAssistantEditorMenuCommand:ViewAssistantMenuCommand
    {
        #region Constructors and intialization
        
        private ViewAssistantEditorMenuCommand(Microsoft.VisualStudio.Shell.Package package)
            : base(package)
        {
        }

        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            // The base constructor registers the command; Instance holds the object so its
            // callbacks stay reachable.
            Instance = new ViewAssistantEditorMenuCommand(package);
        }

        #endregion

        internal override int GetCommandId()
        {
            return Constants.ViewAssistantEditorMenuCommandId;
        }
        
        protected override ProjectItem GetProjectItem(IMsProjectHelper projectService, UIHierarchyItem item)
        {
            if (projectService != null)
            {
                // Using the item's own name means the base class opens that same .mxb file. A null
                // helper gives null, and the callback then reports a failure.
                return projectService.GetItem(item.Name);
            }
            return null;
        }

        public static ViewAssistantEditorMenuCommand Instance { get; protected set; }
    }
}
