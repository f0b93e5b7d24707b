// Stand-in for DevExpress.Mvvm.ViewModelLocator: the assemblies where views and view models are looked
// up by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Mvvm
{
    public class ViewModelLocator
    {
        public ViewModelLocator(IEnumerable<Assembly> assemblies)
        {
            Assemblies = assemblies.ToArray();
        }

        public static ViewModelLocator Default { get; set; }

        public IReadOnlyList<Assembly> Assemblies { get; }

        /// <summary>
        /// A new view of the given type (without one, the template's content, else the view model itself)
        /// showing the view model.
        /// </summary>
        internal static FrameworkElement CreateView(Type viewType, DataTemplate viewTemplate, object viewModel)
        {
            var view = viewType != null ? (FrameworkElement)Activator.CreateInstance(viewType)
                : viewTemplate != null ? (FrameworkElement)viewTemplate.LoadContent()
                : new ContentPresenter { Content = viewModel };
            view.DataContext = viewModel;
            return view;
        }
    }
}
