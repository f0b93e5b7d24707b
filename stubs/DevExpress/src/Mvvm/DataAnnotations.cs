// Stand-in for DevExpress.Mvvm.DataAnnotations: the attributes that mark generated view models and
// name a property's change callback.
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class POCOViewModelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BindablePropertyAttribute : Attribute
    {
        public string OnPropertyChangedMethodName { get; set; }
    }
}
