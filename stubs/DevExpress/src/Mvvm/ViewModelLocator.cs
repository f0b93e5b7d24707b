// Stand-in for DevExpress.Mvvm.ViewModelLocator: finds view model types by name in the given assemblies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Mvvm
{
    public class ViewModelLocator
    {
        private readonly Assembly[] _assemblies;

        public ViewModelLocator(IEnumerable<Assembly> assemblies)
        {
            _assemblies = assemblies.ToArray();
        }

        public static ViewModelLocator Default { get; set; }

        public Type ResolveViewModelType(string name) =>
            _assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name);
    }
}
