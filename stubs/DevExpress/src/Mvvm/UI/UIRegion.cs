// Stand-in for DevExpress.Mvvm.UI.ModuleInjection.UIRegion: the attached Region property that makes an
// element show the modules injected into that region of ModuleManager.DefaultManager.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Mvvm.ModuleInjection;
using DevExpress.Xpf.Docking;

namespace DevExpress.Mvvm.UI.ModuleInjection
{
    public class UIRegion : IRegionHost
    {
        public static readonly DependencyProperty RegionProperty = DependencyProperty.RegisterAttached(
            "Region", typeof(string), typeof(UIRegion), new PropertyMetadata(null, OnRegionChanged));

        private readonly DependencyObject _target;
        private readonly Dictionary<string, FrameworkElement> _views = new Dictionary<string, FrameworkElement>();

        private UIRegion(DependencyObject target)
        {
            _target = target;
        }

        public static string GetRegion(DependencyObject element) => (string)element.GetValue(RegionProperty);

        public static void SetRegion(DependencyObject element, string value) => element.SetValue(RegionProperty, value);

        /// <summary>
        /// A layout group gets a panel per module (a document panel in a document group) showing the module's
        /// view, else the group's item content template; the panel's Caption and IsActive are the view model's.
        /// </summary>
        public void Add(string key, object viewModel, Type viewType)
        {
            var view = ViewModelLocator.CreateView(viewType, (_target as LayoutGroup)?.ItemContentTemplate, viewModel);
            if (_target is LayoutGroup group)
            {
                var panel = group is DocumentGroup ? new DocumentPanel() : new LayoutPanel();
                panel.DataContext = viewModel;
                panel.SetBinding(BaseLayoutItem.CaptionProperty, new Binding("Caption"));
                panel.SetBinding(BaseLayoutItem.IsActiveProperty, new Binding("IsActive"));
                panel.Content = view;
                group.Items.Add(panel);
                view = panel;
            }
            else if (_target is ItemsControl items)
            {
                items.Items.Add(view);
            }
            else if (_target is Panel panel)
            {
                panel.Children.Add(view);
            }
            else if (_target is ContentControl content)
            {
                content.Content = view;
            }
            _views[key] = view;
        }

        public void Remove(string key)
        {
            if (!_views.TryGetValue(key, out var view))
            {
                return;
            }
            _views.Remove(key);
            (_target as LayoutGroup)?.Items.Remove((BaseLayoutItem)view);
            (_target as ItemsControl)?.Items.Remove(view);
            (_target as Panel)?.Children.Remove(view);
            if (_target is ContentControl content && content.Content == view)
            {
                content.Content = null;
            }
        }

        public void Select(string key)
        {
            if (!_views.TryGetValue(key, out var view))
            {
                return;
            }
            if (_target is LayoutGroup group)
            {
                group.SelectedTabIndex = group.Items.IndexOf((BaseLayoutItem)view);
            }
            else if (_target is Selector selector)
            {
                selector.SelectedItem = view;
            }
            view.BringIntoView();
        }

        private static void OnRegionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is string regionName)
            {
                ((ModuleManager)ModuleManager.DefaultManager).SetRegionHost(regionName, new UIRegion(d));
            }
        }
    }
}
