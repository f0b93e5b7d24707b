using System;
using System.Windows.Forms;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Base of an editor's user interface: the derived class loads and saves its file, tells
    /// whether it is dirty and may refuse a save; this class runs the load and save for the pane
    /// and answers service requests through the provider it was made with.
    /// </summary>
    public abstract class EditorControl : UserControl, IServiceProvider
    {
        private readonly IServiceProvider _serviceProvider;
        private bool _loadFailed;
        private bool _isDisposed;

        protected EditorControl(IServiceProvider serviceProvider, string extension)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotEmpty(extension, "extension");
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Gets whether the edited document has unsaved changes.
        /// </summary>
        protected internal abstract bool IsDirty { get; }

        /// <summary>
        /// Gets the class id of the editor (its factory).
        /// </summary>
        protected internal abstract Guid ClassId { get; }

        /// <summary>
        /// Gets the save dialog's format list: "Filter|*.ext" pairs separated by a newline.
        /// </summary>
        protected internal abstract string FormatList { get; }

        /// <summary>
        /// Reports an exception of loading, saving or painting.
        /// </summary>
        protected abstract void HandleException(Exception exception, string suggestion, ErrorType errorType);

        /// <summary>
        /// Gets whether the document may be saved now.
        /// </summary>
        protected abstract bool CanSave();

        protected abstract void LoadFile(string fileName);

        protected abstract void SaveFile(string fileName);

        /// <summary>
        /// Gets whether the last load failed.
        /// </summary>
        protected bool LoadFailed
        {
            get { return _loadFailed; }
        }

        /// <summary>
        /// Loads the file; a failure is reported and shown on the control.
        /// </summary>
        internal void Load(string fileName)
        {
            try
            {
                LoadFile(fileName);
                _loadFailed = false;
            }
            catch (Exception exception)
            {
                _loadFailed = true;
                HandleException(exception, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Dialog);
            }
            Invalidate();
        }

        /// <summary>
        /// Saves the file unless the derived class refuses; false when it refused or failed.
        /// </summary>
        internal bool Save(string fileName)
        {
            try
            {
                if (!CanSave())
                {
                    return false;
                }
                SaveFile(fileName);
                return true;
            }
            catch (Exception exception)
            {
                HandleException(exception, PublicResources.ContactNationalInstruments, ErrorType.Dialog);
                return false;
            }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        /// <summary>
        /// Gets a service of the editor's provider, else of the control's site.
        /// </summary>
        protected override object GetService(Type service)
        {
            return _serviceProvider.GetService(service) ?? base.GetService(service);
        }

        /// <summary>
        /// Gets a host service by its GUID.
        /// </summary>
        protected object GetService(Guid serviceGuid)
        {
            Microsoft.VisualStudio.Shell.ServiceProvider provider = Microsoft.VisualStudio.Shell.ServiceProvider.GlobalProvider;
            return provider == null ? null : provider.GetService(serviceGuid);
        }

        protected void ThrowIfDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
