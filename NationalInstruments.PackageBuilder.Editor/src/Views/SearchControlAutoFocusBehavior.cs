/*
 * Moves keyboard focus into the first ButtonEdit inside a grid search control whenever the control
 * loads or its visibility changes, so typing goes straight into the search box. Attaching
 * subscribes both handlers and detaching removes them. Both handlers share one deferred focus
 * routine.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    ///<summary>
    /// Behavior which auto focuses on the ButtonEdit control on the search panel when it loads. Allows the user to immediately start typing.
    ///</summary>
    public class SearchControlAutoFocusBehavior : Behavior<GridSearchControl>
    {
        /// <summary>
        /// Descriptor for IsVisible, used to register and later unregister the visibility callback
        /// on the associated control.
        /// </summary>
        private readonly DependencyPropertyDescriptor _isVisiblePropertyDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(FrameworkElement));
        
        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
            _isVisiblePropertyDescriptor.AddValueChanged(AssociatedObject, OnIsVisibleChanged);
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;

            _isVisiblePropertyDescriptor.RemoveValueChanged(AssociatedObject, OnIsVisibleChanged);

            base.OnDetaching();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }

        private void OnIsVisibleChanged(object sender, EventArgs e)
        {
            Focus();
        }

        private void Focus()
        {
            var editor = LayoutTreeHelper.GetVisualChildren(AssociatedObject).Where(x => x is DevExpress.Xpf.Editors.ButtonEdit).Cast<ButtonEdit>().FirstOrDefault();
            // Nothing is focused if no ButtonEdit is among the control's visual children at that
            // moment.
            if (editor != null)
            {
                // Queued at Background priority so the focus runs after pending work of higher
                // priority, such as layout and rendering, is done.
                Dispatcher.BeginInvoke((Action)(() => editor.Focus()), DispatcherPriority.Background);
            }
        }
    }
}
