namespace NationalInstruments.MeasurementStudio.Tools.Services
{
	using System;
	using EnvDTE;
	using NationalInstruments.MeasurementStudio.Interfaces80;

	///<summary>
	///Tells what is active in the development environment.
	///</summary>
	internal class ShellService : ServiceProvider, IMsShell
	{
		public ShellService(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
		}

		private DTE DTE
		{
			get { return ServiceProvider.GetService<DTE>(this, PublicResources.RepairOrReinstallVisualStudio); }
		}

		///<summary>
		///Returns the first project selected in the solution, or null when none is.
		///</summary>
		public Project ActiveProject
		{
			get
			{
				object[] projects = DTE.ActiveSolutionProjects as object[];
				return (projects == null || projects.Length == 0) ? null : projects[0] as Project;
			}
		}

		///<summary>
		///Returns the document with the focus, or null when none is open.
		///</summary>
		public Document ActiveDocument
		{
			get { return DTE.ActiveDocument; }
		}

		///<summary>
		///Returns the first item selected in the solution explorer, or null when none is.
		///</summary>
		public UIHierarchyItem CurrentlySelectedItem
		{
			get
			{
				object[] items = ((EnvDTE80.DTE2)DTE).ToolWindows.SolutionExplorer.SelectedItems as object[];
				return (items == null || items.Length == 0) ? null : items[0] as UIHierarchyItem;
			}
		}
	}
}
