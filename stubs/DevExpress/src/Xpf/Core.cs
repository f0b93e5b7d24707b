// Stand-in for DevExpress.Xpf.Core: the themed window, wait indicator, tab control and border of the
// DevExpress WPF suite, as plain WPF subclasses.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window
    {
    }

    public class WaitIndicator : ContentControl
    {
    }

    public class DXTabControl : TabControl
    {
    }

    public class DXBorder : Border
    {
    }
}
