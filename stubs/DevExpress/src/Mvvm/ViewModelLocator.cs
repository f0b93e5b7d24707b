// Stand-in for DevExpress.Mvvm.ViewModelLocator: the assemblies where views and view models are looked
// up by name.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
    }
}
