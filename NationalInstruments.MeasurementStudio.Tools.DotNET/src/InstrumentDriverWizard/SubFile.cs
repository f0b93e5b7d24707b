/*
 * Loads a sub file's attributes through the native parser. The file is opened for a handle, and
 * the attribute count and records are read. Attributes with a repeated code name are dropped and
 * reported as soft failures, and each distinct value set is read once, its values stored in Values
 * and added to the driver as constants. Negative native return codes become ExternalException, and
 * the handle is closed even when reading fails.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Collections;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class SubFile : IDisposable
    {
        private bool _disposed;
        private readonly List<AttributeDescription> _attributes;
        private readonly Hashtable _values;

        /// <summary>
        /// This constructor creates only Values; Attributes stays null unless the file-reading
        /// constructor runs.
        /// </summary>
        public SubFile()
        {
            _values = new Hashtable();
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public SubFile(Driver driver, string fileName)
            : this()
        {
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(fileName, "fileName");

            int handle = 0;
            ArrayList valueSets = new ArrayList();
            // A failed open throws here, before the try, so wCloseSubfile only runs for a handle
            // that was opened.
            Attempt(NativeMethods.wOpenSubfile(fileName, out handle));

            try
            {
                int numAttributes = 0;
                Attempt(NativeMethods.wGetNumAttributes(handle, out numAttributes));

                // The array is sized from the reported count so the native call fills exactly that
                // many records.
                AttributeDescription[] attributes = new AttributeDescription[numAttributes];
                Attempt(NativeMethods.wGetListOfAttributes(handle, attributes, numAttributes));

                _attributes = new List<AttributeDescription>(numAttributes);
                _attributes.AddRange(attributes);
                _attributes = MakeUnique(_attributes);

                foreach (AttributeDescription attr in Attributes)
                {
                    GetValues(handle, driver, valueSets, attr);
                }
            }
            finally
            {
                NativeMethods.wCloseSubfile(handle);
            }
        }

        /// <summary>
        /// Keeps the first record for each code name, compared case-sensitively, and reports each
        /// later repeat. For example, codes A, B, A give A, B and one DuplicateAttributeFailure for
        /// A.
        /// </summary>
        private static List<AttributeDescription> MakeUnique(List<AttributeDescription> attrs)
        {
            ParameterCheck.ValidateNotNull(attrs, "attrs");

            List<AttributeDescription> newList = new List<AttributeDescription>();
            List<string> nameList = new List<string>();

            foreach (AttributeDescription attr in attrs)
            {
                if (nameList.Contains(attr.CodeName))
                {
                    SoftFailure.OnFailure(new DuplicateAttributeFailure(attr.CodeName));
                }
                else
                {
                    nameList.Add(attr.CodeName);
                    newList.Add(attr);
                }
            }
            return newList;
        }

        private void GetValues(int handle, Driver driver, ArrayList valueSets, AttributeDescription attr)
        {
            ParameterCheck.ValidateRange(handle, int.MinValue, int.MaxValue, "handle");
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(valueSets, "valueSets");
            ParameterCheck.NoValidation(attr, "attr");

            // valueSets holds the set names already read during this load, so a set shared by
            // several attributes is read only once. An empty set name means the attribute has no
            // values.
            if (attr.ValueSetName.Length != 0 && !(valueSets.Contains(attr.ValueSetName)))
            {
                int numValues = 0;
                Attempt(NativeMethods.wGetNumValues(handle, attr.ValueSetName, out numValues));

                ValueDescription[] values = new ValueDescription[numValues];
                Attempt(NativeMethods.wGetListOfValues(handle, attr.ValueSetName, values, values.Length));

                foreach (ValueDescription value in values)
                {
                    // A value name that appears in two sets is overwritten in Values, so the later
                    // set wins, while the driver is still handed a constant for each.
                    Values[value.Name] = value.ActualValue;
                    // Constants take the type of the attribute that first named the set. If
                    // ViInt32 attribute X and ViReal64 attribute Y share set S, and X comes first,
                    // S's values become Int32 constants.
                    driver.AddConstant(new ConstantValue(value.Name, attr.InherentType, value.ActualValue));
                }
                valueSets.Add(attr.ValueSetName);
            }
        }

        private static void Attempt(int code)
        {
            ParameterCheck.ValidateRange(code, int.MinValue, int.MaxValue, "code");

            // Zero and positive codes pass. A negative code throws ExternalException with the code
            // as ErrorCode, for example -2 with the cannot-open-file message.
            if (code < 0)
            {
                throw new System.Runtime.InteropServices.ExternalException(GetMessage(code), code);
            }
        }

        private static string GetMessage(int code)
        {
            ParameterCheck.ValidateRange(code, int.MinValue, int.MaxValue, "code");

            switch (code)
            {
                case -1:
                    return Resources.OutOfMemoryError;
                case -2:
                    return Resources.CannotOpenFileError;
                case -3:
                    return Resources.CannotReadSubFileError;
                case -4:
                    return Resources.CorrupSubFileError;
                case -5:
                    return Resources.CannotFindValueSetError;
                case -6:
                    return Resources.InvalidHandleError;
                case -7:
                    return Resources.CorruptDataError;
                // Any negative code outside -1 to -7 gets the generic unknown-error text.
                default:
                    return Resources.UnknownError;
            }
        }

        public List<AttributeDescription> Attributes
        {
            get { return _attributes; }
        }

        public Hashtable Values
        {
            get { return _values; }
        }

        #region IDisposable Methods

        /// <summary>
        /// Frees unmanaged resources before garbage collection.
        /// </summary>
        ~SubFile()
        {
            Dispose(false);
        }

        /// <summary> 
        /// Called to free resources.
        /// </summary> 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The parser library is unloaded only on an explicit Dispose; a finalizer run just marks
        /// the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    NativeMethods.UnloadSubFileParserDll();
                }
                _disposed = true;
            }
        }

        protected void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.ToString());
            }
        }

        #endregion IDisposable Methods
    }
}
