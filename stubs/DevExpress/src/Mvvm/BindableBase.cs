// Stand-in for DevExpress.Mvvm.BindableBase and ViewModelBase: property change notification for view
// models.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>Stores the value and raises PropertyChanged; false when the value was already set.</summary>
        protected bool SetProperty<T>(ref T storage, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        internal void RaisePropertyChangedInternal(string propertyName) => RaisePropertyChanged(propertyName);
    }

    public interface ISupportParentViewModel
    {
        object ParentViewModel { get; set; }
    }

    /// <summary>Adds the parent view model and the view model's services.</summary>
    public abstract class ViewModelBase : BindableBase, ISupportParentViewModel, ISupportServices
    {
        private object _parentViewModel;

        object ISupportParentViewModel.ParentViewModel
        {
            get => _parentViewModel;
            set
            {
                if (_parentViewModel != value)
                {
                    _parentViewModel = value;
                    OnParentViewModelChanged(value);
                }
            }
        }

        ServiceContainer ISupportServices.ServiceContainer => ServiceContainer;

        protected ServiceContainer ServiceContainer { get; } = new ServiceContainer();

        protected object ParentViewModel => _parentViewModel;

        /// <summary>
        /// Looks only in this view model's own container; DevExpress's ViewModelBase by default
        /// also falls back to the parent view model's services.
        /// </summary>
        protected T GetService<T>() where T : class => ServiceContainer.GetService<T>();

        protected virtual void OnParentViewModelChanged(object parentViewModel)
        {
        }
    }
}
