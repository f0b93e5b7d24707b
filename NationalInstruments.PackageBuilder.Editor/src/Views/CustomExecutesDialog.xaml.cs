/*
 * Code-behind for a themed dialog whose content is driven by a CustomExecutesDialogViewModel. The
 * constructor applies the theme, builds the XAML, parents the dialog to the application's main
 * window and gives the view model this dialog plus the package and directory mapper. It then
 * focuses the filter box, and callers read the resulting list back through CustomExecutes.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
	/// <summary>
	/// Interaction logic for CustomExecutesDialog.xaml
	/// </summary>
	public partial class CustomExecutesDialog 
	{

		/// <summary>
		/// Creates a Custom Execute dialog
		/// </summary>
		public CustomExecutesDialog(IPackage package, 
            ITargetRootDirectoryMapper targetRootDirectoryMapper)
		{
		    ThemeManager.SetTheme(this, Theme.FindTheme("PackageBuilderTheme"));
            InitializeComponent();
		    Owner = Application.Current.MainWindow;
		    DataContext = ViewModelSource.Create(() => new CustomExecutesDialogViewModel(this, package, targetRootDirectoryMapper));
			FilterBox.Focus();
		}

        /// <summary>
        /// Casts DataContext back to the view model type, so replacing DataContext with another
        /// object makes this getter throw.
        /// </summary>
        public IList<ICustomExecute> CustomExecutes => ((CustomExecutesDialogViewModel) DataContext).CustomExecutesList.TotalCustomExecutes;
	}
}
