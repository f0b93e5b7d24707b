// Stand-in for DevExpress.Xpf.Core.Serialization.DXSerializer: the attached LayoutUpgrade event
// raised when a saved layout of an older version is restored.
using System.Windows;

namespace DevExpress.Xpf.Core.Serialization
{
    public delegate void LayoutUpgradeEventHandler(object sender, LayoutUpgradeEventArgs e);

    public class LayoutUpgradeEventArgs : RoutedEventArgs
    {
        public LayoutUpgradeEventArgs(RoutedEvent routedEvent, string restoredVersion) : base(routedEvent)
        {
            RestoredVersion = restoredVersion;
        }

        public string RestoredVersion { get; }
    }

    public static class DXSerializer
    {
        public static readonly RoutedEvent LayoutUpgradeEvent = EventManager.RegisterRoutedEvent(
            "LayoutUpgrade", RoutingStrategy.Direct, typeof(LayoutUpgradeEventHandler), typeof(DXSerializer));

        public static void AddLayoutUpgradeHandler(DependencyObject d, LayoutUpgradeEventHandler handler) =>
            (d as UIElement)?.AddHandler(LayoutUpgradeEvent, handler);

        public static void RemoveLayoutUpgradeHandler(DependencyObject d, LayoutUpgradeEventHandler handler) =>
            (d as UIElement)?.RemoveHandler(LayoutUpgradeEvent, handler);
    }
}
