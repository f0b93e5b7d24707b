/*
 * Code-behind for the package selector view; the constructor only loads the content declared in
 * the matching XAML.
 */
using System.Windows.Controls;

namespace NationalInstruments.PackageBuilder.Editor.Dialogs.PackageSelectorDialog
{
    /// <summary>
    /// Interaction logic for PackageSelectorDialog.xaml
    /// </summary>
    public partial class PackageSelectorDialog : UserControl
    {
        public PackageSelectorDialog()
        {
            InitializeComponent();
        }
    }
}
