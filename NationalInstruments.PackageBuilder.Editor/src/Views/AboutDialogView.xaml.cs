using System.Windows.Controls;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        /// <summary>
        /// The view holds a single VersionTextBlock declared in XAML.
        /// </summary>
        public AboutDialog()
        {
            InitializeComponent();
        }
    }
}
