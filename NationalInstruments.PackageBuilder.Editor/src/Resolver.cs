using System;
using System.Windows.Markup;
using System.Reflection;

namespace NationalInstruments.PackageBuilder.Editor
{
    #region Public Types

    /// <summary>
    /// XAML view model resolver.
    /// </summary>
    public class Resolver : MarkupExtension
    {
        /// <summary>
        /// Gets or sets a delegate to resolve instances of ViewModels.
        /// Properties are resolved by type only.
        /// </summary>
        public static Func<Type, object> Resolve { get; set; }

        /// <inheritdoc/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Resolve is static and has to be assigned before any XAML that uses this extension is
            // loaded.
            if (Resolve == null)
            {
                throw new InvalidOperationException("Resolver used without setting Resolve.");
            }

            // Retrieve our target and target property. Those are passed to us through
            // provided services.
            var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            // WPF passes a DependencyProperty rather than a PropertyInfo when the target is a
            // dependency property. Such targets are rejected here.
            var targetProperty = target.TargetProperty as PropertyInfo;
            if (targetProperty == null)
            {
                throw new InvalidOperationException("Resolver used with invalid target.");
            }

            // Get the ViewModel.
            var viewModel = Resolve(targetProperty.PropertyType);
            return viewModel;
        }
    }
    #endregion // Public Types
}
