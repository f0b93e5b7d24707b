using System;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;

using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Stores information about a .NET Framework assembly file.
    /// </summary>
    /// <seealso cref="T:NationalInstruments.MeasurementStudio.Interfaces80.IMsDotNETAssemblyFile"/>
    [Serializable]
    [XmlType("DotNETAssembly")]  
    public class AssemblyFile : IMsDotNETAssemblyFile
    { 
        private string _version;
        private string _culture;
        private string _publicKeyToken;
        private AssemblyName _assembly;

        /// <summary>
        /// Initializes an <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AssemblyFile"/>
        /// object.
        /// </summary>
        public AssemblyFile() 
            : this(String.Empty, String.Empty, String.Empty, String.Empty)
        {

        }
      
        /// <summary>
        /// Initializes an <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AssemblyFile"/>
        /// object with the specified name.
        /// </summary>
        /// <param name="name">The name of the assembly.</param>
        public AssemblyFile(string name)
            :this(name, String.Empty, String.Empty, String.Empty)
        {
            // This check runs after the chained constructor has already assigned the name.
            ParameterCheck.ValidateNotEmpty(name, "name");
        }

        /// <summary>
        /// Initializes an <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AssemblyFile"/> 
        /// object with the specified values.
        /// </summary>
        /// <param name="name">The name of the file.</param>
        /// <param name="version">The file version.</param>
        /// <param name="culture">The culture information.</param>
        /// <param name="publicKeyToken">The public key.</param>
        public AssemblyFile(
            string name,
            string version,
            string culture,
            string publicKeyToken)
        {
            // Null is rejected, but empty strings are allowed and mean "not specified" in the
            // setters below.
            ParameterCheck.ValidateNotNull(name, "name");
            ParameterCheck.ValidateNotNull(version, "version");
            ParameterCheck.ValidateNotNull(culture, "culture");
            ParameterCheck.ValidateNotNull(publicKeyToken, "publicKeyToken");

            // The AssemblyName is created before the property setters run, because every setter
            // writes into it.
            _assembly = new AssemblyName();

            Name = name;
            Version = version;
            Culture = culture;
            PublicKeyToken = publicKeyToken;
        }

        /// <summary>
        /// Gets/Sets the name of the assembly.
        /// </summary>
        public string Name
        {
            get
            {
                return _assembly.Name;
            }

            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _assembly.Name = value;
            }
        }

        /// <summary>
        /// Gets/Sets the version of the file.
        /// </summary>
        [XmlIgnore]
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _version = value;
                // An empty version maps to a default Version; any other text must parse as a
                // version or the Version constructor throws.
                if (String.IsNullOrEmpty(value))
                {
                    _assembly.Version = new Version();
                }
                else
                {
                    _assembly.Version = new Version(value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the culture of the file.
        /// </summary>
        [XmlIgnore]
        public string Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _culture = value;
                // An empty string gives the invariant culture; an unknown culture name throws from
                // CultureInfo.
                _assembly.CultureInfo = new CultureInfo(value);
            }
        }

        /// <summary>
        /// Gets/Sets the public key token of the file.
        /// </summary>
        [XmlIgnore]
        public string PublicKeyToken
        {
            get
            {
                return _publicKeyToken;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _publicKeyToken = value;
                // An empty token clears the token on the AssemblyName; otherwise the hex text is
                // converted to bytes.
                if (String.IsNullOrEmpty(value))
                {
                    _assembly.SetPublicKeyToken(null);
                }
                else
                {
                    _assembly.SetPublicKeyToken(StringToHexEncoding(value));
                }
            }
        }

        /// <summary>
        /// Gets/Sets the <see cref="System.Reflection.AssemblyName"/>
        /// associated with this object.
        /// </summary>
        [XmlIgnore]
        public AssemblyName AssemblyName
        {
            get
            {
                return _assembly;
            }
            // A replaced AssemblyName is not synchronised with the cached Version, Culture and
            // PublicKeyToken strings, so those may then disagree with FullName.
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _assembly = value;
            }
        }

        /// <summary>
        /// Gets  the full name of the file.
        /// </summary>
        [XmlIgnore]
        public string FullName
        {            
            get
            {
                return _assembly.FullName;
            }
        }
      
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        public override string ToString()
        {
            return _assembly.Name;
        }

        /// <summary>
        /// Converts hex text two characters per byte, high nibble first. An odd length pads the
        /// last byte with a zero low nibble, so "ABC" gives 0xAB, 0xC0. A non-hex character throws
        /// from Convert.ToByte.
        /// </summary>
        private static byte[] StringToHexEncoding(string hexString)
        {
            ParameterCheck.ValidateNotEmpty(hexString, "hexString");

            // Rounding up gives the odd final character its own byte.
            byte[] retval = new byte[(int)Math.Ceiling(hexString.Length / 2.0)];
            char[] hexChars = hexString.ToCharArray();
            for (int i = 0; i < (retval.Length); i++)
            {
                UInt32 b1 = 0;
                UInt32 b2 = 0;

                b1 = Convert.ToByte(hexChars[2 * i].ToString(), 16);

                if (2 * i + 1 < hexChars.Length)
                {
                    b2 = Convert.ToByte(hexChars[2 * i + 1].ToString(), 16);
                }
                else
                {
                    b2 = 0x0;
                }

                b1 = b1 << 4;
                b1 = b1 | b2;

                retval[i] = Convert.ToByte(b1);
            }

            return retval;
        }
    }
}
