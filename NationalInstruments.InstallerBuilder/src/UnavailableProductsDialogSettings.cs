using NationalInstruments.InstallerBuilder.Internal;
using System;
using System.Xml;
using System.Windows.Interop;
using System.Windows;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// This class allows you to overwrite configuration information about products that are not installed on the target computer. <seealso cref="AdvancedSettings.UnavailableProductsDialogSettings"/>.
    /// </summary>
    public class UnavailableProductsDialogSettings : SerializableObject
    {
        #region Constructors
        /// <summary>
        /// Initializes an instance of the <see cref="UnavailableProductsDialogSettings"/> class.
        /// </summary>
        public UnavailableProductsDialogSettings()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The title of the dialog that shows unavailable products.
        /// </summary>
        public string ToolDisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_displayName != value)
                {
                    _displayName = value;
                    OnPropertyChanged(ToolDisplayNameProperty);
                }
            }
        }

        /// <summary>
        /// The display of informational text in the unavailable products dialog box.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(TitleProperty);
                }
            }
        }

        /// <summary>
        /// Path to the help file to display when the installer user clicks the Help button on the UI.
        /// </summary>
        public string HelpFilePath
        {
            get
            {
                return _helpFile;
            }
            set
            {
                // Only emptiness is checked; the path is not required to exist.
                Validator.ThrowIfEmptyString(value, "value");
                if (_helpFile != value)
                {
                    _helpFile = value;
                    OnPropertyChanged(HelpFilePathProperty);
                }
            }
        }

        /// <summary>
        /// Specifies a win32 window handle for the unavailable hardware installation dialog if building a meta-installer using <see cref="BuildMode.MetaInstallerWithPatchSupport"/> or <see cref="BuildMode.MetaInstallerWithoutPatchSupport"/>.
        /// </summary>
        public UIntPtr WindowHandle
        {
            get 
            { 
                return _handle; 
            }
            set 
            {
                // A zero handle is rejected, so leave the property untouched rather than assigning
                // UIntPtr.Zero.
                Validator.ThrowIfNullPointer(value, "value");
                if (_handle != value)
                {
                    _handle = value;
                    OnPropertyChanged(WindowHandleProperty);
                }
            }
        }

        /// <summary>
        /// The unsafe modifier is required by IntPtr.ToPointer, which is used to build the UIntPtr.
        /// </summary>
        internal unsafe Window WindowWpf
        {
            get { return _window; }
            set
            {
                if (_window != value)
                {
                    _window = value;
                    // Assigning null stores no window but leaves any earlier WindowHandle in
                    // place.
                    if (_window != null)
                    {
                        UIntPtr windowHandle = UIntPtr.Zero;
                        WindowInteropHelper helper = new WindowInteropHelper(_window);
                        windowHandle = new UIntPtr(helper.Handle.ToPointer());
                        // WindowInteropHelper.Handle is zero until the Win32 window exists. In
                        // that case WindowHandle is not assigned, since its setter rejects a null
                        // pointer.
                        if (windowHandle != UIntPtr.Zero)
                        {
                            WindowHandle = windowHandle;
                        }
                    }
                    OnPropertyChanged(WindowWpfProperty);
                }
            }
        }

        #endregion

        #region Private Members
        private UIntPtr _handle;

        private const string ToolDisplayNameProperty = "ToolDisplayName";
        private const string TitleProperty = "Title";
        private const string HelpFilePathProperty = "HelpFilePath";
        private const string WindowHandleProperty = "WindowHandle";
        private Window _window;
        private const string WindowWpfProperty = "WindowWpf";

        /// <summary>
        /// These defaults let the dialog show text without configuration. HelpFilePath starts
        /// empty, a value its own setter does not accept.
        /// </summary>
        private string _displayName = "Contoso MeasurementStudio Installer Builder";
        private string _title = "Contoso Drivers and Components";
        private string _helpFile = "";
        #endregion

        #region XML Serialization
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            ProjectFileWriter.WriteObjectPropertiesToXML(writer, GetType(), this);
        } 
        #endregion
    }
}
