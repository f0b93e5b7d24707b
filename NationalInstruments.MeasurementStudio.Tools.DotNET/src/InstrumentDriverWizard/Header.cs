using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Represents the header information from a function panel "fp" file.
	/// </summary>
	internal class Header
	{
		private string _prefix;
		private string _name;
		private string _qualifier;

		private int _windowOffset;
		private int _windowTotalBytes;

		private int _typeDataOffset;
		private int _numTypeData;

		private int _majorVersion;

		#region Private Constructors
 
		internal Header(Reader reader) : this()
		{
			ParameterCheck.ValidateNotNull(reader, "reader");

			// The first 4 bytes must match the fixed file signature, otherwise the file is
			// rejected.
			if (reader.ReadUInt32() != 0x73FE01BA)
				throw new InvalidFunctionPanelException();
			MajorVersion = reader.ReadInt32();

			// Only major versions 4, 5 and 9 are accepted; any other version throws.
			if (MajorVersion == 4)
				ReadFromVersion4(reader);
			else if (MajorVersion == 5 || MajorVersion == 9)
				ReadFromVersion5Or9(reader);
			else
				throw new InvalidFunctionPanelVersionException(MajorVersion);
		}

		private Header()
		{
			Prefix = "prefix";
			Qualifier = string.Empty;
			Name = "prefix instrument driver";

			WindowOffset = -1;
			WindowTotalBytes = 0;

			TypeDataOffset = -1;
			NumberTypeData = 0;
		}
	   
		#endregion
		#region Instance Methods

		/// <summary>
		/// An internal method which reads the header's offset information, 
		/// prefix, and name.
		/// </summary>
		private void ReadFromVersion4(Reader reader)
		{
			ParameterCheck.ValidateNotNull(reader, "reader");

			// In version 4 the prefix and name fields are each followed by 3 pad bytes, so the
			// fields are 12 and 44 bytes wide.
			int maxPrefixLength = 9;
			int maxNameLength = 41;
			reader.SkipBytes(12); // Format, Flags, Version

			// Offsets
			WindowOffset = reader.ReadInt32();
			WindowTotalBytes = reader.ReadInt32();

			TypeDataOffset = reader.ReadInt32();
			NumberTypeData = reader.ReadInt32();

			reader.SkipBytes(36); // hResource, GlobalVarBase, GlobalVarTotalBytes, #Window, #GlobalVar, #StdVar

			Prefix = reader.ReadFixedSizeString(maxPrefixLength);
			reader.SkipBytes(3);
			Name = reader.ReadFixedSizeString(maxNameLength);
			reader.SkipBytes(3);
		}

		/// <summary>
		/// An internal method which reads the header's offset information, 
		/// prefix, qualifer and name.
		/// </summary>
		private void ReadFromVersion5Or9(Reader reader)
		{
			ParameterCheck.ValidateNotNull(reader, "reader");

			reader.SkipBytes(12);

			// Offsets
			WindowOffset = reader.ReadInt32();
			WindowTotalBytes = reader.ReadInt32();

			TypeDataOffset = reader.ReadInt32();
			NumberTypeData = reader.ReadInt32();

			reader.SkipBytes(36);

			// Unlike version 4, the prefix field here is 32 bytes with no padding after it.
			Prefix = reader.ReadFixedSizeString(32);
			Name = reader.ReadFixedSizeString(41);
			reader.SkipBytes(3);
			Qualifier = reader.ReadFixedSizeString(56);
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the instrument's prefix.
		/// </summary>
		/// <value><see cref="System.String"/> specifying instrument prefix.</value>
		public string Prefix
		{
			get
			{
				return _prefix;
			}
			set
			{
				// An empty prefix throws with its own message, because every function's FullName
				// is built from it.
				ParameterCheck.ValidateNotEmptyWithCustomErrorMessage(value, Resources.InstrumentPrefixMissingErrorMessage);
				_prefix = value;
			}
		}

		/// <summary>
		/// Gets the instrument's name.
		/// </summary>
		/// <value><see cref="System.String"/> specifying driver name.</value>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				ParameterCheck.ValidateNotEmpty(value, "value");
				_name = value;
			}
		}

		/// <summary>
		/// Gets the qualifier.
		/// </summary>
		/// <value><see cref="System.String"/> specifying instrument qualifier.</value>
		public string Qualifier
		{
			get
			{
				return _qualifier;
			}
			set
			{
				ParameterCheck.ValidateNotNull(value, "value");
				
				_qualifier = value;
			}
		}

		/// <summary>
		/// Gets the "Window" section offset.
		/// </summary>
		/// <value><see cref="System.Int32"/>  specifying "Window" section offset.</value>
		public int WindowOffset
		{
			get
			{
				return _windowOffset;
			}
			set
			{
				ParameterCheck.ValidateRange(value, int.MinValue, int.MaxValue, "value");

				_windowOffset = value;
			}
		}

		/// <summary>
		/// Gets the "Window" section total bytes.
		/// </summary>
		/// <value><see cref="System.Int32"/>  specifying "Window" section total bytes.</value>
		public int WindowTotalBytes
		{
			get
			{
				return _windowTotalBytes;
			}
			set
			{
				ParameterCheck.ValidateRange(value, int.MinValue, int.MaxValue, "value");
				
				_windowTotalBytes = value;
			}
		}

		/// <summary>
		/// Gets the offset to type data.
		/// </summary>
		/// <value><see cref="System.Int32"/>  specifying offset to type data.</value>
		public int TypeDataOffset
		{
			get
			{
				return _typeDataOffset;
			}
			set
			{
				ParameterCheck.ValidateRange(value, int.MinValue, int.MaxValue, "value");

				_typeDataOffset = value;
			}
		}

		/// <summary>
		/// Gets the number of type data entries.
		/// </summary>
		/// <value><see cref="System.Int32"/>  specifying the number of type data entries.</value>
		public int NumberTypeData
		{
			get
			{
				return _numTypeData;
			}
			set
			{
				ParameterCheck.ValidateRange(value, int.MinValue, int.MaxValue, "value");

				_numTypeData = value;
			}
		}

		/// <summary>
		/// Gets the file's major version.
		/// </summary>
		/// <value><see cref="System.Int32"/> specifying the file version.</value>
		public int MajorVersion
		{
			get
			{
				return _majorVersion;
			}
			set
			{
				ParameterCheck.ValidateRange(value, int.MinValue, int.MaxValue, "value");

				_majorVersion = value;
			}
		}

		#endregion
	}
}
