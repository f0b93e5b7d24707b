using System;
using System.Xml;
using Microsoft.Win32;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Represents a single registry entry.
    /// </summary>
    public class RegistryEntry : InstallerComponent
    {
        #region Constructors

        internal RegistryEntry() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryEntry"/> class with the specified registry hive, 
        /// registry key path, value name, registry value type and the registry value to be created in 
        /// this entry.
        /// </summary>
        /// <param name="registryHive">Specifies the registry hive in which this entry should be created; for example, HKEY_LOCAL_MACHINE (HKLM).</param>
        /// <param name="registryKeyPath">Specifies the registry key where a value is to be created.</param>
        /// <param name="valueName">Specifies the name of the value to be created.</param>
        /// <param name="valueKind">Specifies the registry data type of the value to be created.</param>
        /// <param name="value">Specifies the value to be created under registry key <paramref name="registryKeyPath"/>.</param>
        public RegistryEntry(RegistryHiveName registryHive, string registryKeyPath, string valueName, RegistryValueKind valueKind, object value)
        {
            // All arguments are checked before any field is assigned, so a failed check leaves no
            // half-built entry.
            Validator.ThrowIfInvalidEnum(registryHive, typeof(RegistryHiveName), "registryHiveName");
            Validator.ThrowIfInvalidEnum(valueKind, typeof(RegistryValueKind), "valueKind");
            Validator.ThrowIfNullArgument(registryKeyPath, "registryKeyPath");
            Validator.ThrowIfEmptyString(registryKeyPath, "registryKeyPath");
            // An empty value name is allowed here; only null is rejected, unlike the key path,
            // which must also be non-empty.
            Validator.ThrowIfNullArgument(valueName, "valueName");
            Validator.ThrowIfNullArgument(value, "value");
            // Rejects a value whose runtime type does not fit valueKind, so Value and ValueKind
            // always agree after construction.
            Validator.ThrowIfInvalidValueType(value, valueKind, "value");

            _hive = registryHive;
            _registryPath = registryKeyPath;
            _valueName = valueName;
            _kind = valueKind;
            _value = value;
        }

        #endregion

        #region Fields

        private RegistryValueKind _kind;
        private string _registryPath;
        private string _valueName;
        private object _value;
        private bool _isUnlockRegistryKey;

        private RegistryHiveName _hive = RegistryHiveName.LocalMachine;
        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets the Registry Hive where this entry will be created. e.g. HKEY_LOCAL_MACHINE
        /// </summary>
        public RegistryHiveName Hive
        {
            get { return _hive; }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(RegistryHiveName), "value");

                // PropertyChanged is raised only on a real change; assigning the same hive again
                // is silent.
                if (_hive != value)
                {
                    _hive = value;
                    OnPropertyChanged(HiveProperty);
                }
            }
        }
        /// <summary>
        /// The registry value to be created under entry <see cref="RegistryEntry.KeyPath"/>
        /// </summary>
        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the registry data type of the value to be created.
        /// </summary>
        public RegistryValueKind ValueKind
        {
            get { return _kind; }
        }

        /// <summary>
        /// Gets/Sets the path for the registry key where a value is to be created.
        /// </summary>
        public string KeyPath
        {
            get
            {
                return _registryPath;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_registryPath != value)
                {
                    _registryPath = value;
                    OnPropertyChanged(PathProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the name of the value to be created.
        /// </summary>
        public string ValueName
        {
            get
            {
                return _valueName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_valueName != value)
                {
                    _valueName = value;
                    OnPropertyChanged(ValueNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets if creation of a particular registry value or key should be unlocked on the end machine. The end user could choose this option to unlock the registry entry in that case we create a windows service to do this on restart.
        /// </summary>
        public bool IsUnlockRegistryKey
        {
            get { return _isUnlockRegistryKey; }
            set
            {
                // The permission check runs for both turning the flag on and turning it off. If it
                // fails, the assignment is silently ignored and no exception is thrown, so callers
                // should read the property back to see whether it took.
                if (_isUnlockRegistryKey != value)
                {
                    if (GetCanUnlockRegistry())
                    {
                        _isUnlockRegistryKey = value;
                        OnPropertyChanged(IsUnlockRegistryKeyProperty);
                    }
                }
            }
        }
        #endregion

        #region Fucntions
        /// <summary>
        /// Sets the specified registry <paramref name="value"/>, to be created for the chosen <paramref name="valueKind"/>.
        /// </summary>
        /// <param name="valueKind">Specifies the data type of the <paramref name="value"/> to be created.</param>
        /// <param name="value">Value to be created.</param>
        public void SetValue(RegistryValueKind valueKind, object value)
        {
            // Kind and value are validated as a pair before either field changes. A mismatched
            // pair throws and leaves the previous kind and value in place.
            Validator.ThrowIfInvalidEnum(valueKind, typeof(RegistryValueKind), "value");
            Validator.ThrowIfNullArgument(value, "value");
            Validator.ThrowIfInvalidValueType(value, valueKind, "(valueKind, value) pair");
            _kind = valueKind;
            // Unlike the property setters, both notifications are raised even when the kind and
            // value are unchanged.
            OnPropertyChanged(ValueKindProperty);
            _value = value;
            OnPropertyChanged(ValueProperty);
        }

        /// <summary>
        /// Loads the XML node for this RegistryEntry object.
        /// </summary>
        /// <param name="node">The <see cref="System.Xml.XmlNode"/> object representing the node in the installer project XML file.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                // A missing KeyPath node yields "", which the KeyPath setter rejects, so loading
                // throws rather than producing an entry with an empty path.
                Hive = (RegistryHiveName)ProjectFileReader.GetEnumValue(node, XmlNodeNameHive, typeof(RegistryHiveName), RegistryHiveName.LocalMachine);
                KeyPath = ProjectFileReader.GetPropertyString(node, XmlNodeNamePath, "");
                ValueName = ProjectFileReader.GetPropertyString(node, XmlNodeNameValueName, "");
                RegistryValueKind valueType = (RegistryValueKind)ProjectFileReader.GetEnumValue(node, XmlNodeNameValueKind, typeof(RegistryValueKind), RegistryValueKind.Unknown);
                object value = null;
                // Only String, ExpandString and DWord values are read. Any other kind, including
                // the Unknown default for a missing node, leaves value null, and SetValue then
                // throws.
                if (valueType == RegistryValueKind.String || valueType == RegistryValueKind.ExpandString)
                {
                    value = ProjectFileReader.GetPropertyString(node, XmlNodeNameValue, "");
                }
                else if (valueType == RegistryValueKind.DWord)
                {
                    value = ProjectFileReader.GetDWord(node, XmlNodeNameValue);
                }
                SetValue(valueType, value);
                // Read last, after the hive, path and value are loaded, because the permission
                // check behind this setter receives the whole entry.
                IsUnlockRegistryKey = ProjectFileReader.GetBoolean(node, XmlNodeNameIsUnlockRegistryKey, false);
            }
        }
        #endregion

        #region Internal Constants

        /// <summary>
        /// These strings are passed to OnPropertyChanged and must match the property names, or
        /// bound listeners will not refresh.
        /// </summary>
        private const string HiveProperty = "Hive";
        private const string PathProperty = "KeyPath";
        private const string ValueNameProperty = "ValueName";
        private const string ValueKindProperty = "ValueKind";
        private const string ValueProperty = "Value";
        private const string IsUnlockRegistryKeyProperty = "IsUnlockRegistryKey";

        /// <summary>
        /// These are the element names in saved project files; renaming one stops existing projects
        /// from loading that field.
        /// </summary>
        private const string XmlNodeNameHive = "Hive";
        private const string XmlNodeNamePath = "KeyPath";
        private const string XmlNodeNameValueName = "ValueName";
        private const string XmlNodeNameValueKind = "ValueKind";
        private const string XmlNodeNameValue = "Value";
        private const string XmlNodeNameIsUnlockRegistryKey = "IsUnlockRegistryKey";

        internal const string ClassesRootRegistryName = "HKEY_CLASSES_ROOT";
        internal const string ClassesRoot64BitRegistryName = "HKEY_CLASSES_ROOT_64BIT";
        internal const string CurrentUserRegistryName = "HKEY_CURRENT_USER";
        internal const string LocalMachineRegistryName = "HKEY_LOCAL_MACHINE";
        internal const string LocalMachine64BitRegistryName = "HKEY_LOCAL_MACHINE_64BIT";

        #endregion

        #region Internal Functions

        /// <summary>
        /// Maps a hive to the name used in registry paths, e.g. LocalMachine64 -&gt;
        /// "HKEY_LOCAL_MACHINE_64BIT". A value outside the five listed cases returns "".
        /// </summary>
        internal static string GetHiveName(RegistryHiveName hive)
        {
            string registryHive = "";
            switch (hive)
            {
                case RegistryHiveName.ClassesRoot:
                    registryHive = ClassesRootRegistryName;
                    break;
                case RegistryHiveName.ClassesRoot64:
                    registryHive = ClassesRoot64BitRegistryName;
                    break;
                case RegistryHiveName.CurrentUser:
                    registryHive = CurrentUserRegistryName;
                    break;
                case RegistryHiveName.LocalMachine:
                    registryHive = LocalMachineRegistryName;
                    break;
                case RegistryHiveName.LocalMachine64:
                    registryHive = LocalMachine64BitRegistryName;
                    break;
            }
            return registryHive;
        }

        internal bool GetCanUnlockRegistry()
        {
            return NativeCallsSequencer.Sequencer.ValidateRegistryPermissions(this);
        }
        #endregion
    }
}
