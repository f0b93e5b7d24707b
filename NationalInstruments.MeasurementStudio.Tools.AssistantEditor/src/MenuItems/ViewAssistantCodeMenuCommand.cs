/*
 * A menu command that opens the code file belonging to the selected .mxb item. It finds that file
 * by swapping the item's extension for the project language's default extension.
 */
using System.IO;
using Microsoft.VisualStudio.Shell;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor.MenuItems
{
    class ViewAssistantCodeMenuCommand:ViewAssistantMenuCommand
    {
        #region Constructors and intialization
        
        private ViewAssistantCodeMenuCommand(Microsoft.VisualStudio.Shell.Package package)
            : base(package)
        {
        }

        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            // Assigning Instance keeps the command, and the handlers it registered in the base
            // constructor, reachable.
            Instance = new ViewAssistantCodeMenuCommand(package);
        }

        #endregion

        internal override int GetCommandId()
        {
            return Constants.ViewAssistantCodeMenuCommandId;
        }

        protected override ProjectItem GetProjectItem(IMsProjectHelper projectService, UIHierarchyItem item)
        {
            if (projectService != null)
            {
                // For example, if the dotted extension were .cs, an item named Task.mxb would map
                // to Task.cs. A null helper yields null, which the base callback treats as a
                // failure.
                string name = Path.ChangeExtension(item.Name, projectService.LanguageService.DottedDefaultExtension);
                return projectService.GetItem(name);
            }
            return null;
        }

        public static ViewAssistantCodeMenuCommand Instance { get; protected set; }
    }
}
