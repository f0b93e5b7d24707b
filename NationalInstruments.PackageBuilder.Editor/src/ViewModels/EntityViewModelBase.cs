/*
 * Exposes a model's validation state to the view by forwarding the INotifyDataErrorInfo and
 * IDataErrorInfo queries to the wrapped model. It re-raises the model's ErrorsChanged events with
 * this view model as sender. With a null model, the error queries return null or false and no
 * events are raised.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public abstract class EntityViewModelBase : ViewModelBase, INotifyDataErrorInfo, IDataErrorInfo
    {
        protected EntityViewModelBase(IModelBase model)
        {
            _model = model;
            if (model != null)
            {
                // ErrorsChangedEventManager subscribes weakly, so the model does not keep this
                // view model alive. The property name is passed through so bindings refresh only
                // the affected property.
                ErrorsChangedEventManager.AddHandler((INotifyDataErrorInfo) model, (s, e) => RaiseErrorsChanged(e.PropertyName));
            }
        }

        private readonly IModelBase _model;

        public void RefreshErrors()
        {
            _model?.RefreshErrors();
        }

        #region INotifyDataErrorInfo members

        public IEnumerable GetErrors(string propertyName)
        {
            return ((INotifyDataErrorInfo) _model)?.GetErrors(propertyName);
        }

        /// <summary>
        /// A null model reports no errors instead of throwing.
        /// </summary>
        public bool HasErrors => ((INotifyDataErrorInfo) _model)?.HasErrors ?? false;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        private void RaiseErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        #endregion

        #region IDataErrorInfo members

        public string this[string propertyName] => ((IDataErrorInfo) _model)?[propertyName];

        public string Error => ((IDataErrorInfo) _model)?.Error;

        #endregion
    }

}
