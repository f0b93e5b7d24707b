using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Interaction logic for AsyncCommandLockAndWaitIndicator.xaml
    /// </summary>
    public partial class AsyncCommandLockAndWaitIndicator : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncCommandLockAndWaitIndicator"/> class.
        /// </summary>
        public AsyncCommandLockAndWaitIndicator()
        {
            // The control holds only the WaitIndicator declared in XAML, so callers set its state
            // through that named element.
            InitializeComponent();
        }
    }
}
