using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// Base of the solution's models: a name and change notification.
    /// </summary>
    public abstract class ModelBase : IModelBase
    {
        private string _name;

        protected ModelBase(string name)
        {
            _name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// A model holds no errors of its own unless it says otherwise.
        /// </summary>
        public virtual void RefreshErrors()
        {
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
