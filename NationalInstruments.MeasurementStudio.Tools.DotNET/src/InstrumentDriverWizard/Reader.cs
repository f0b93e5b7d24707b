using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Wraps a <see cref="System.IO.FileStream"/> and reads basic data types based on machine 
	/// (Big vs. Small Endian) and driver version.
	/// </summary>
	internal class Reader
	{
		private delegate byte[] ByteSwapper(byte[] bytes);
		private readonly BinaryReader BaseReader;
		private ByteSwapper SwapBytes = null;
        
		/// <summary>
		/// Instantiates, configures the <see cref="System.IO.BinaryReader"/>, and invokes a 
		/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Reader.ByteSwapper"/> depending 
		/// on whether the underlying hardware architecture is bit-wise little-endian <see 
		/// cref="System.BitConverter.IsLittleEndian"/> or not.
		/// </summary>
		/// <param name="fstream">File stream to read from.</param>
		public Reader(FileStream fstream)
        {
			ParameterCheck.ValidateNotNull(fstream, "fstream");
        	       	
			BaseReader = new BinaryReader(fstream, Encoding.ASCII);
			// The file data is big-endian, so multi-byte values are reversed on little-endian
			// machines before BitConverter reads them.
			if (BitConverter.IsLittleEndian)
                SwapBytes = new ByteSwapper(Reorder);
            else
                SwapBytes = new ByteSwapper(DontReorder);
        }

		private byte[] DontReorder(byte[] bytes)
		{
			ParameterCheck.ValidateNotNull(bytes, "bytes");

			return bytes;
		}

		private byte[] Reorder(byte[] bytes)
		{
			ParameterCheck.ValidateNotNull(bytes, "bytes");
		
			// The bytes are reversed in place, so the array passed in is changed.
			Array.Reverse(bytes);
			return bytes;
		}

		/// <summary>
		/// Gets or sets position. 
		/// </summary>
		/// <value><see cref="System.Int64"/> specifying the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Reader"/>'s
		/// position.
		/// </value> 
		public long Position
		{
        	get
			{
				return BaseReader.BaseStream.Position;
			}
			set
			{
				ParameterCheck.ValidateRange(value, long.MinValue, long.MaxValue, "value");
				
				BaseReader.BaseStream.Position = value;
			}
		}
		
		/// <summary>
		/// Is an internal method which reads a <see cref="System.Double"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.Double"/>.</returns>
		public double ReadDouble()
		{
			byte[] bytes = BaseReader.ReadBytes(8);
		    return BitConverter.ToDouble(SwapBytes(bytes), 0);
		}

		/// <summary>
		/// Is an internal method which reads a <see cref="System.UInt32"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.UInt32"/>.</returns>
		public uint ReadUInt32()
        {
            byte[] bytes = BaseReader.ReadBytes(4);
            return BitConverter.ToUInt32(SwapBytes(bytes), 0);
        }

		/// <summary>
		/// Is an internal method which reads a <see cref="System.Int32"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.Int32"/>.</returns>
		public int ReadInt32()
		{
			byte[] bytes = BaseReader.ReadBytes(4);
			return BitConverter.ToInt32(SwapBytes(bytes), 0);
		}

		/// <summary>
		/// Is an internal method which reads a <see cref="System.UInt16"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.UInt16"/>.</returns>
		public ushort ReadUInt16()
		{
			byte[] bytes = BaseReader.ReadBytes(2);
			return BitConverter.ToUInt16(SwapBytes(bytes), 0);
		}

		/// <summary>
		/// Is an internal method which reads a <see cref="System.Int16"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.Int16"/>.</returns>
		public short ReadInt16()
        {
            byte[] bytes = BaseReader.ReadBytes(2);
            return BitConverter.ToInt16(SwapBytes(bytes), 0);
        }
		
		/// <summary>
		/// Is an internal method which reads a <see cref="System.Byte"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.Byte"/>.</returns>
		public byte ReadByte()
        {
        	return BaseReader.ReadByte();
        }
		
		/// <summary>
		/// Is an internal method which reads a <see cref="System.SByte"/> from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.SByte"/>.</returns>
		public sbyte ReadSByte()
       	{
       		return BaseReader.ReadSByte();
        }
		
		/// <summary>
		/// Is an internal method which reads a <see cref="System.Byte"/> array from the <see cref="System.IO.FileStream"/>.
		/// </summary>
		/// <returns><see cref="System.Byte"/> array.</returns>
		public byte[] ReadBytes(int count)
        {
        	ParameterCheck.NoValidation(count, "count");
			return BaseReader.ReadBytes(count);
        }

		/// <summary>
		/// Is an internal method which repositions the current virtual cursor by count in the file.
		/// </summary>
		/// <param name="count">Number of bytes to count.</param>
		public void SkipBytes(int count)
        {
        	ParameterCheck.ValidateRange(count, int.MinValue, int.MaxValue, "count");
			// This moves the stream directly without reading. Negative counts seek backwards.
			BaseReader.BaseStream.Position += count;
        }

		/// <summary>
		/// Is an internal method which repositions the current virtual cursor to the next offset in the file.
		/// </summary>
		/// <returns><see cref="System.String"/> at the next offset in the file.</returns>
		public string ReadHelpStringFromNextOffset()
        {
            int helpOffset = ReadInt32();
            // A help offset of -1 means there is no help text, and an empty string is returned.
            if(helpOffset == -1)
                return String.Empty;
            using(new Offsetter(this, helpOffset))
                return ReadHelpString();
        }

		/// <summary>
		/// Is an internal method which reads a help 
		/// <see cref="System.String"/> from the file.
		/// </summary>
		/// <returns><see cref="System.String"/> help.</returns>
		public string ReadHelpString()
        {
            int byteCount = ReadInt32();
            // After the 32-bit length come 4 bytes that are skipped before the text.
            SkipBytes(4);
			// CRLF is replaced first, then single CR, so "a\r\nb\rc" becomes "a\nb\nc" with no
			// doubled newlines.
			return
				Regex.Replace(
					Regex.Replace(ReadFixedSizeString(byteCount), "\r\n", "\n"),
					"\r", "\n");
		}

		/// <summary>
		/// Is an internal method which reads a <see cref="System.String"/> from the file using 
		/// a byte count.
		/// </summary>
		/// <returns><see cref="System.String"/>.</returns>
		public string ReadVariableSizeString()
        {
            int byteCount = ReadInt32();
            return ReadFixedSizeString(byteCount);
        }

		/// <summary>
		/// Is an internal method which reads a <see cref="System.String"/> from the file and ensures
		/// the string is null terminated.
		/// </summary>
		/// <returns><see cref="System.String"/> nulled terminated.</returns>
		public string ReadFixedSizeString(int count)
        {
        	ParameterCheck.ValidateRange(count, int.MinValue, int.MaxValue, "count");
			byte[] bytes = BaseReader.ReadBytes(count);
            byte nullstr = 0;
            // The text ends at the first null byte, but all count bytes are still read, so the
            // stream moves past the whole field.
            int end = Array.IndexOf(bytes, nullstr);
            if(end == -1)
                return Encoding.ASCII.GetString(bytes);
            return Encoding.ASCII.GetString(bytes, 0, end);
        }

		/// <summary>
		/// Is an internal method which reads a <see cref="System.String"/> array from the file and 
		/// parses up the array into a <see cref="System.String"/> array.
		/// </summary>
		/// <returns><see cref="System.String"/> array.</returns>
		public string[] ReadStringArray(int count)
        {
        	ParameterCheck.ValidateRange(count, int.MinValue, int.MaxValue, "count");
			// Splitting on null means a terminating null yields one trailing empty token.
			return Encoding.ASCII.GetString(BaseReader.ReadBytes(count)).Split('\0');			
        }
    }
}
