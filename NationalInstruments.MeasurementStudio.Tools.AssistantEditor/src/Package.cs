using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.AssistantEditor.MenuItems;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;


namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The minimum requirement for a class to be considered a valid package for 
    /// Visual Studio is to implement the IVsPackage interface and register itself 
    /// with the shell. We use the Package class from the managed framework, 
    /// which does all the details for us.  
	/// </para>
	/// </remarks>
	[Guid(GuidList.packageString)] // Our visual studio package guid
	[PackageRegistration(UseManagedResourcesOnly = true)]
	[DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\14.0")]
    [ProvideAutoLoad("{48EA4A80-F14E-4107-88FA-8D0016F30B9C}")] //UICONTEXT_SolutionHasSingleProject GUID.
                                                                // Included in the vsshlids.h file.
    [ProvideEditorExtension(typeof(EditorFactory), ".mxb", 32)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    internal class Package : NationalInstruments.MeasurementStudio.VisualStudio.Shell.Package, IOleCommandTarget
	{
        private EditorFactory _editorFactory;

  		/// <summary>
		/// Initializes a new instance of the Package class.
		/// </summary>
		public Package() { }

		/// <summary>
		/// Dispose override.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
            // Only the factory is released here; the base Dispose is not called.
            if (disposing && _editorFactory != null)
            {
                _editorFactory.Dispose();
            }
        }

		/////////////////////////////////////////////////////////////////////////////
		// Overridden Package Implementation

		#region Package Members

		/// <summary>
		/// Initialization of the package; this method is called right after the package is sited, so this is the place
		/// where you can put all the initialization code that rely on services provided by VisualStudio.
		/// </summary>
		protected override void Initialize()
		{
            try
            {
                // Menu commands are registered before the zombie check, so they exist even when
                // the editor factory is not.
                ViewAssistantEditorMenuCommand.Initialize(this);
                ViewAssistantCodeMenuCommand.Initialize(this);

                // If we are currently zombied we should pretend nothing happened.  The
                // package unexpectedly started loading when we thought it was loaded and
                // waiting for zombie state.  If we don't register our editor factory an
                // opened file will get associated with VS's txt editor instead.  
                if (Zombied)
                {
                    return;
                }

                // We are not zombied, so just register factories and expect the best.  
                base.Initialize();
                // The factory is created only after base initialization so it can resolve package
                // services.
                _editorFactory = new EditorFactory(this);
                RegisterEditorFactory(_editorFactory);
            }
            catch (Exception exception)
            {
                // Failures are reported rather than thrown, so Visual Studio keeps running without
                // this editor.
                ExceptionHandler.HandleException(this, exception, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Unexpected);
            }
		}
		#endregion
	}
}
