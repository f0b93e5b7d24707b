/*
 * Holds one attribute record in a layout the native sub-file parser can fill: five strings
 * marshalled as fixed 256-character inline buffers, then two flags, in declaration order. Equality
 * compares every readable value. InherentType turns the Vi type name into the .NET type used for
 * constants built from the attribute's value set.
 */
using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Sequential layout keeps the fields in declaration order for the native side. CharSet.Auto
    /// picks the platform's character width, which is Unicode on Windows NT-family systems.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    internal struct AttributeDescription
    {
        /// <summary>
        /// ByValTStr with SizeConst 256 embeds a fixed 256-character buffer in the struct, one
        /// character of which is the terminating null, so a longer string is cut to 255 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        private string _niceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        private string _codeName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        private string _typeName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        private string _valueSetName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        private string _valueSetDataType;
        /// <summary>
        /// Without a MarshalAs attribute, a bool field in a struct is marshalled as a 4-byte Win32
        /// BOOL.
        /// </summary>
        private bool _canSet;
        private bool _canGet;

        #region Equals

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Only a boxed AttributeDescription can compare equal. Any other object gives false after
        /// obj passes ParameterCheck.ValidateNotNull.
        /// </summary>
        public override bool Equals(object obj)
        {
            ParameterCheck.ValidateNotNull(obj, "obj");

            if (obj is AttributeDescription)
            {
                AttributeDescription description = (AttributeDescription)obj;
                return (Equals(description));
            }
            return false;
        }

        public bool Equals(AttributeDescription description)
        {
            ParameterCheck.NoValidation(description, "description");

            // Strings are compared by value with ordinal ==. InherentType is derived from
            // TypeName, so it matches whenever TypeName does.
            return (description.CodeName == this.CodeName &&
                    description.CanGet == this.CanGet &&
                    description.CanSet == this.CanSet &&
                    description.NiceName == this.NiceName &&
                    description.InherentType == this.InherentType &&
                    description.TypeName == this.TypeName &&
                    description.ValueSetDataType == this.ValueSetDataType &&
                    description.ValueSetName == this.ValueSetName);
        }

        public static bool operator ==(AttributeDescription description1, AttributeDescription description2)
        {
            ParameterCheck.NoValidation(description1, "description1");
            ParameterCheck.NoValidation(description2, "description2");

            return (description1.Equals(description2));
        }

        public static bool operator !=(AttributeDescription description1, AttributeDescription description2)
        {
            ParameterCheck.NoValidation(description1, "description1");
            ParameterCheck.NoValidation(description2, "description2");

            // Defined through ==, so the two operators always give opposite answers.
            return (!(description1 == description2));
        }

        #endregion Equals

        /// <summary>
        /// The marshaller writes the backing fields directly, so records read from a sub file skip
        /// the setters' checks. The setters only guard assignments made in managed code.
        /// </summary>
        public string NiceName
        {
            get { return this._niceName; }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._niceName = value;
            }
        }

        public string CodeName
        {
            get { return this._codeName; }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._codeName = value;
            }
        }

        public string TypeName
        {
            get { return this._typeName; }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._typeName = value;
            }
        }

        public string ValueSetName
        {
            get { return this._valueSetName; }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._valueSetName = value;
            }
        }

        public string ValueSetDataType
        {
            get { return this._valueSetDataType; }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._valueSetDataType = value;
            }
        }

        public bool CanSet
        {
            get { return this._canSet; }
            set
            {
                ParameterCheck.ValidateBool(value, "value");

                this._canSet = value;
            }
        }

        public bool CanGet
        {
            get { return this._canGet; }
            set
            {
                ParameterCheck.ValidateBool(value, "value");

                this._canGet = value;
            }
        }

        /// <summary>
        /// Maps TypeName to a .NET type: for example, "ViReal64" gives double and both string names
        /// give String. Any name not listed falls to the default branch and gives Int32, and so
        /// does the null TypeName of a default struct.
        /// </summary>
        public Type InherentType
        {
            get
            {
                switch (this.TypeName)
                {
                    case "ViInt32":
                        return typeof(Int32);
                    case "ViReal64":
                        return typeof(double);
                    case "ViString":
                        return typeof(String);
                    case "ViConstString":
                        return typeof(String);
                    case "ViBoolean":
                        return typeof(Boolean);
                    case "ViSession":
                        return typeof(IntPtr);
                    default:
                        return typeof(Int32);
                }
            }
        }
    }
}
