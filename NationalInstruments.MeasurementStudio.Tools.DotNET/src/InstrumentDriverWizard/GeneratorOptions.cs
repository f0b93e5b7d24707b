/*
 * Holds code-generation settings that a wizard edits in a property grid: target language, class
 * name, DLL name, calling convention, two comment flags and namespace. Each setter checks its
 * value before storing it. ICustomTypeDescriptor is implemented by deferring to TypeDescriptor's
 * reflection and then wrapping each property descriptor. Dll gets a file-browse editor that stores
 * only the file name, and every other property gets a FriendlyPropertyNameDescriptor.
 * UpdateFromDriver fills Dll and Namespace from a loaded driver and records them as the baseline
 * that the ShouldSerialize and Reset methods for those two properties compare against, so it
 * should run before the grid edits the object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using NationalInstruments.MeasurementStudio.Internal;
using NationalInstruments.MeasurementStudio.ComponentModel;
using System.IO;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Options for controlling the output of the <see cref="Generator"/>.
    /// </summary>
    internal sealed class GeneratorOptions : ICustomTypeDescriptor
    {
        #region Resource Keys

        /// <summary>
        /// Keys that the Localizable attributes look up in Resources to get category, description
        /// and display name text.
        /// </summary>
        private const string Category = "GeneratorOptions_Category";
        private const string ClassNameDescription = "GeneratorOptions_ClassNameDescription";
        private const string ClassNameFriendlyName = "GeneratorOptions_ClassNameFriendlyName";
        private const string DllDescription = "GeneratorOptions_DllDescription";
        private const string DllFriendlyName = "GeneratorOptions_DllFriendlyName";
        private const string CallingConventionDescription = "GeneratorOptions_CallingConventionDescription";
        private const string CallingConventionFriendlyName = "GeneratorOptions_CallingConventionFriendlyName";
        private const string GenerateCommentsDescription = "GeneratorOptions_GenerateCommentsDescription";
        private const string GenerateCommentsFriendlyName = "GeneratorOptions_GenerateCommentsFriendlyName";
        private const string RemoveHtmlTagsFromCommentsDescription = "GeneratorOptions_RemoveHtmlTagsFromCommentsDescription";
        private const string RemoveHtmlTagsFromCommentsFriendlyName = "GeneratorOptions_RemoveHtmlTagsFromCommentsFriendlyName";
        /// <summary>
        /// These two are literal text placed straight on the DLL browse dialog; the filter uses the
        /// dialog's description|pattern form.
        /// </summary>
        private const string DllFileNameEditorTitle = "Browse to the instrument driver's DLL.";
        private const string DllFileNameEditorFilter = "DLL (*.dll)|*.dll";

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes the settings to friendly default values.
        /// </summary>
        public GeneratorOptions()
        {
        }

        #endregion


        #region Target Language

        /// <summary>
        /// The language to generate.
        /// </summary>
        #region Nested Types
        public enum SupportedLanguage
        {
            /// <summary>
            /// Generates C# code.
            /// </summary>
            CSharp,

            /// <summary>
            /// Generates Visual Basic code.
            /// </summary>
            VisualBasic
        }
        #endregion

        /// <summary>
        /// There is no initializer, so the language starts as CSharp, the enum's first member and
        /// default value.
        /// </summary>
        private SupportedLanguage _language;

        /// <summary>
        /// Gets or sets the language to generate.  
        /// <see cref="Generator"/> requires one of the <see cref="SupportedLanguage"/> values.
        /// </summary>
        [Browsable(false)]
        public SupportedLanguage Language
        {
            get
            {
                return _language;
            }
            set
            {
                // The value is checked before it is stored, so a rejected value leaves the
                // previous language in place.
                ParameterCheck.ValidateEnum(value, "value");
                _language = value;
            }
        }

        #endregion


        #region Class Name

        /// <summary>
        /// Hidden from the property grid by Browsable(false), so only code can change it.
        /// </summary>
        private string _className = "prefix";

        /// <summary>
        /// Gets or sets the name of the generated class.
        /// </summary>
        /// <value>
        /// <para>The default is "prefix".</para>
        /// </value>
        [Browsable(false)]
        public string ClassName
        {
            get 
            {
                return _className;
            }
            set 
            {
                // Checked before storing, so a rejected name leaves the previous one in place.
                ParameterCheck.ValidateNotEmpty(value, "value");

                _className = value;
            }
        }

        #endregion


        #region Dll

        /// <summary>
        /// UpdateFromDriver replaces this and records the replacement as the baseline used by
        /// ShouldSerializeDll and ResetDll.
        /// </summary>
        private string _dll = "prefix_32.dll";

        /// <summary>
        /// Gets or sets the name of the driver DLL to use in generated code.
        /// </summary>
        /// <value>
        /// <para>The default is "prefix_32.dll"; <see cref="UpdateFromDriver"/> derives it from the
        /// driver prefix. The string is added to the DllImportAttribute.Value in the generated
        /// source code.</para>
        /// </value>
        [LocalizableCategory(Category, typeof(Resources))]
        [LocalizableDescription(DllDescription, typeof(Resources))]
        [LocalizableFriendlyPropertyName(DllFriendlyName, typeof(Resources))]
        public string Dll
        {
            get
            {
                return _dll;
            }
            set 
            {
                // Reached from the grid through DllPropertyDescriptor.SetValue after the directory
                // has been stripped, and from UpdateFromDriver.
                ParameterCheck.ValidateNotEmpty(value, "value");

                _dll = value;
            }
        }

        #endregion


        #region Calling Convention

        /// <summary>
        /// The initializer matches the DefaultValue attribute on the property; the grid compares
        /// against that attribute to mark and reset the value, so both must change together.
        /// </summary>
        private CallingConvention _callingConvention = CallingConvention.StdCall;

        /// <summary>
        /// Gets or sets the calling convention of the instrument driver.
        /// </summary>
        /// <value>
        /// <para>The default is <see cref="CallingConvention"/> <see cref="CallingConvention.StdCall"/>
        /// (which is the default for TellaVio instrument drivers).</para>
        /// </value>
        /// <exception cref="ArgumentException">
        /// The specified <see cref="CallingConvention"/> is not supported by <see cref="Generator"/>
        /// (only <see cref="CallingConvention.Cdecl"/> and <see cref="CallingConvention.StdCall"/>
        /// are supported).
        /// </exception>
        [LocalizableCategory(Category, typeof(Resources))]
        [LocalizableDescription(CallingConventionDescription, typeof(Resources))]
        [LocalizableFriendlyPropertyName(CallingConventionFriendlyName, typeof(Resources))]
        [DefaultValue(CallingConvention.StdCall)]
        public CallingConvention CallingConvention
        {
            get
            {
                return _callingConvention;
            }
            set
            {
                ParameterCheck.ValidateEnum(value, "value");
                // Any other CallingConvention member, such as ThisCall, throws here, and the
                // stored value stays unchanged.
                if (value != CallingConvention.Cdecl && value != CallingConvention.StdCall)
                {
                    throw new ArgumentException("Calling convention not supported.");
                }

                _callingConvention = value;
            }
        }

        #endregion

        #region Generate Comments

        /// <summary>
        /// Must stay equal to DefaultValue(true) on the property, because the grid uses the
        /// attribute, not this field, to decide what counts as changed and what Reset restores.
        /// </summary>
        private bool _generateComments = true;

        /// <summary>
        /// Gets or sets a value specifying whether comments should be generated for the source code.
        /// </summary>
        /// <remarks>
        /// <para>The default is <c>true</c>.</para>
        /// </remarks>
        [LocalizableCategory(Category, typeof(Resources))]
        [LocalizableDescription(GenerateCommentsDescription, typeof(Resources))]
        [LocalizableFriendlyPropertyName(GenerateCommentsFriendlyName, typeof(Resources))]
        [DefaultValue(true)]
        public bool GenerateComments
        {
            get
            {
                return _generateComments;
            }
            set
            {
                // Checked before storing, in the same way as the other setters.
                ParameterCheck.ValidateBool(value, "value");

                _generateComments = value;
            }
        }

        #endregion

        #region Remove Html Tags From Comments

        /// <summary>
        /// Must stay equal to DefaultValue(false) on the property for the same reason as the
        /// comments flag above.
        /// </summary>
        private bool _removeHtmlTagsFromComments = false;

        /// <summary>
        /// Gets or sets a value specifying whether html tags should be removed from comments for the source code.
        /// </summary>
        /// <remarks>
        /// <para>The default is <c>false</c>.</para>
        /// </remarks>
        [LocalizableCategory(Category, typeof(Resources))]
        [LocalizableDescription(RemoveHtmlTagsFromCommentsDescription, typeof(Resources))]
        [LocalizableFriendlyPropertyName(RemoveHtmlTagsFromCommentsFriendlyName, typeof(Resources))]
        [DefaultValue(false)]
        public bool RemoveHtmlTagsFromComments
        {
            get
            {
                return _removeHtmlTagsFromComments;
            }
            set
            {
                ParameterCheck.ValidateBool(value, "value");

                _removeHtmlTagsFromComments = value;
            }
        }

        #endregion

        #region Namespace

        /// <summary>
        /// UpdateFromDriver overwrites this with one of two namespaces, depending on whether the
        /// driver looks like an IVI driver.
        /// </summary>
        private string _namespace = "InstrumentDriverInterop";

        /// <summary>
        /// Gets or sets the namespace to place the generated class within.
        /// </summary>
        /// <value>
        /// <para>The default is "InstrumentDriverInterop".</para>
        /// </value>
        [Browsable(false)]
        public string Namespace
        {
            get
            {
                return _namespace;
            }
            set
            {
                ParameterCheck.NoValidation(value, "value");

                _namespace = value;
            }
        }

        #endregion


        #region Attribute Defaults

        /// <summary>
        /// FilterProperties compares descriptor names against this constant, so it must stay equal
        /// to the Dll property's name.
        /// </summary>
        private const string DllPropertyName = "Dll";        

        /// <summary>
        /// Wraps the reflected Dll descriptor. GetEditor supplies a browse dialog, SetValue keeps
        /// only the file name, and every other member forwards to the wrapped descriptor.
        /// </summary>
        private class DllPropertyDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// Wraps the specified property descriptor to provide
            /// DLL related logic.
            /// </summary>
            public DllPropertyDescriptor(PropertyDescriptor pd) : base(pd)
            {
                ParameterCheck.ValidateNotNull(pd, "pd");

                // base(pd) copies the name and attributes, but value access still has to go
                // through the wrapped descriptor, so it is kept here.
                _baseDescriptor = pd;
            }

            public override object GetEditor(Type editorBaseType)
            {
                ParameterCheck.ValidateNotNull(editorBaseType, "editorBaseType");

                // The file dialog editor is returned whatever editor base type is asked for.
                return new DllFileNameEditor();
            }

            #region Nested Types

            /// <summary>
            /// Adjusts the open dialog shown by the standard file-name editor.
            /// </summary>
            private class DllFileNameEditor : FileNameEditor
            {
                protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog dlg)
                {
                    ParameterCheck.ValidateNotNull(dlg, "dlg");

                    // The base call runs first so the settings below override its defaults.
                    base.InitializeDialog(dlg);
                    if (dlg != null)
                    {
                        // Only one file may be picked, and the filter lists DLL files.
                        dlg.Multiselect = false;
                        dlg.Title = DllFileNameEditorTitle;
                        dlg.Filter = DllFileNameEditorFilter;
                    }
                }
            }

            #endregion

            #region Rest of the PropertyDescriptor

            /// <summary>
            /// These members forward to the wrapped reflected descriptor, so reset and
            /// serialization decisions still come from it, including the ShouldSerializeDll and
            /// ResetDll methods it finds by name.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                ParameterCheck.ValidateNotNull(component, "component");

                return BaseDescriptor.CanResetValue(component);
            }

            public override Type ComponentType
            {
                get
                {
                    return BaseDescriptor.ComponentType;
                }
            }

            public override object GetValue(object component)
            {
                ParameterCheck.ValidateNotNull(component, "component");

                return BaseDescriptor.GetValue(component);
            }

            public override bool IsReadOnly
            {
                get
                {
                    return BaseDescriptor.IsReadOnly;
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return BaseDescriptor.PropertyType;
                }
            }

            public override void ResetValue(object component)
            {
                ParameterCheck.ValidateNotNull(component, "component");

                BaseDescriptor.ResetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                ParameterCheck.ValidateNotNull(component, "component");
                ParameterCheck.ValidateNotNull(value, "value");

                string name = value as string;
                // Only the file name is kept: a value picked in the dialog, such as
                // dir\abc_32.dll, is stored as abc_32.dll, and the Dll setter's check then runs on
                // that name.
                BaseDescriptor.SetValue(component, Path.GetFileName(name));
            }

            public override bool ShouldSerializeValue(object component)
            {
                ParameterCheck.ValidateNotNull(component, "component");

                return BaseDescriptor.ShouldSerializeValue(component);
            }

            #endregion

            private PropertyDescriptor BaseDescriptor
            {
                get { return _baseDescriptor; }
            }

            private PropertyDescriptor _baseDescriptor;
        }

        #endregion

        #region Update From Driver

        /// <summary>
        /// Updates the default settings to reasonable defaults for the specified driver.
        /// </summary>
        /// <remarks>
        /// This method is also consulted by the .NET Instrument Driver Wizard whenever it creates
        /// a new <see cref="GeneratorOptions"/> to populate its default values.
        /// </remarks>
        /// <param name="driver"></param>
        public void UpdateFromDriver(Driver driver)
        {
            // The driver must be non-null because its Prefix and LooksLikeIviDriver are read
            // below.
            ParameterCheck.ValidateNotNull(driver, "driver");

            // For a driver whose prefix is abc, Dll becomes abc_32.dll; the assignment goes
            // through the setter, so its check applies.
            Dll = driver.Prefix + "_32.dll";

			// An IVI-looking driver gets the .Ivi sub-namespace; any other driver gets the same
			// value as the field's initializer.
			if (driver.LooksLikeIviDriver)
				Namespace = "InstrumentDriverInterop.Ivi";
			else
			Namespace = "InstrumentDriverInterop";

            // Save off original values for use with ResetXXX() methods.
            _orignalDllName = Dll;
            // This runs after both assignments so the baselines equal the derived values; right
            // after the call, ShouldSerializeDll and ShouldSerializeNamespace return false until
            // the user edits a value.
            _oiginalNamespace = Namespace;
        }

        /// <summary>
        /// The reflected Dll descriptor finds this method by name. string.Compare is case-sensitive
        /// here, so abc_32.dll and ABC_32.dll count as different. Before UpdateFromDriver runs, the
        /// baseline is null and any stored name counts as changed.
        /// </summary>
        public bool ShouldSerializeDll()
        {
            if (string.Compare(_dll, _orignalDllName) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter's check, to restore the value recorded
        /// by UpdateFromDriver.
        /// </summary>
        public void ResetDll()
        {
            _dll = _orignalDllName;
        }
        /// <summary>
        /// Same rule as ShouldSerializeDll, applied to the namespace against its recorded baseline.
        /// </summary>
        public bool ShouldSerializeNamespace()
        {
            if (string.Compare(_namespace, _oiginalNamespace) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter, to restore the namespace recorded by
        /// UpdateFromDriver.
        /// </summary>
        public void ResetNamespace()
        {
            _namespace = _oiginalNamespace;
        }
        #endregion

        #region Misc Helpers

        /// <summary>
        /// The ICustomTypeDescriptor members pass true for noCustomTypeDesc, so TypeDescriptor
        /// describes the class from reflection instead of calling back into this object, which
        /// would otherwise recurse.
        /// </summary>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            ParameterCheck.NoValidation(attributes, "attributes");

            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Every descriptor handed out, wrapped ones included, reads and writes on this instance.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            ParameterCheck.NoValidation(pd, "pd");

            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Both GetProperties overloads pass the reflected descriptors through FilterProperties, so
        /// a grid gets the Dll editor whichever overload it calls.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ParameterCheck.ValidateNotNull(attributes, "attributes");

            return FilterProperties(TypeDescriptor.GetProperties(this, attributes, true));
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return FilterProperties(TypeDescriptor.GetProperties(this, true));
        }

        public object GetEditor(Type editorBaseType)
        {
            ParameterCheck.ValidateNotNull(editorBaseType, "editorBaseType");

            // This is the editor for the object as a whole; the Dll editor comes from
            // DllPropertyDescriptor.GetEditor instead.
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Baselines are set only by UpdateFromDriver and stay null until it runs.
        /// </summary>
        private string _orignalDllName;
        private string _oiginalNamespace;
  
        /// <summary>
        /// Returns a new collection with the same count and order, where every entry is replaced by
        /// a wrapper. For example, a collection holding Dll, CallingConvention and GenerateComments
        /// yields one DllPropertyDescriptor followed by two FriendlyPropertyNameDescriptor entries.
        /// </summary>
        private static PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection properties)
        {
            ParameterCheck.ValidateNotNull(properties, "properties");

            int count = properties.Count;
            PropertyDescriptor[] propertyDescriptors = new PropertyDescriptor[count];
            for (int i = 0; i < count; i++)
            {
                PropertyDescriptor pd = properties[i];
                if (pd != null && pd.Name == DllPropertyName)
                {
                    propertyDescriptors[i] = new DllPropertyDescriptor(pd);
                }
                else
                {
                    propertyDescriptors[i] = new FriendlyPropertyNameDescriptor(pd);
                }
            }
            return new PropertyDescriptorCollection(propertyDescriptors);
        }

        #endregion


    }
}
