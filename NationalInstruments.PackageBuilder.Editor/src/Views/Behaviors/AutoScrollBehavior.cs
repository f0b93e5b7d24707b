/*
 * Keeps a scrollable element pinned to the bottom as its content grows. Once the element loads,
 * the behavior finds its inner ScrollViewer and handles that viewer's scroll changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Docking;

namespace NationalInstruments.PackageBuilder.Editor.Views.Behaviors
{
    public class AutoScrollBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObjectOnLoaded;
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var scrollViewer = AssociatedObject.FindVisualChild<ScrollViewer>();
            scrollViewer.ScrollChanged += ScrollViewer_OnScrollChanged;
        }

        private void ScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Example: viewport 100, offset 200, extent grown by 20 to 320. The old extent of 300
            // equals 100 + 200, so the view was at the bottom and follows the growth. Because &&
            // binds before ||, content that fit inside the viewport before the change scrolls to
            // the bottom whatever the change was.
            var shouldScrollBecauseWatchingDockPanelGrow = Math.Abs(e.ViewportHeight + e.VerticalOffset - (e.ExtentHeight - e.ExtentHeightChange)) < 0.1;
            var shouldScrollBecauseNoScrollableContent = e.ExtentHeight - e.ExtentHeightChange < e.ViewportHeight;
            if(e.ExtentHeightChange > 0 && shouldScrollBecauseWatchingDockPanelGrow || shouldScrollBecauseNoScrollableContent)
            {
                (sender as ScrollViewer)?.ScrollToBottom();
            }
        }
    }
}
