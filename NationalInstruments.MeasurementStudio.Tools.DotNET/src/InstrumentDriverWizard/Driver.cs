using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using NationalInstruments;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{		
	/// <summary>
	/// Represents a function panel "fp" file.
	/// </summary>
	internal class Driver : IDisposable
	{
		/// <summary>
		/// Any text added when failures (which may be different than compiler errors) occur in 
		/// the DriverWizard (e.g. the "fp" file doesn't include the "window" section we look for). 
		/// </summary>
		private StringBuilder _warnings = new StringBuilder();
		private bool _usesWfmInfo = false;	

		#region Private Constructors

		/// <summary>
		/// Starts with placeholder values so every field is set even if the header read throws
		/// before replacing them.
		/// </summary>
		private Driver()
		{
			_prefix = "prefix";
			_majorVersion = 4;
			_typeManager = new TypeManager();
			_typeManager.FoundWfmInfoType += new EventHandler(this.FoundWfmInfoType);
			_constants = new Dictionary<string, ConstantValue>();
			_allFunctionNames = new List<string>();
			_constructors = new ArrayList();
			_sessionFunctions = new ArrayList();
			_noSessionFunctions = new ArrayList();
			_getAttributeFunctions = new ArrayList();
			_setAttributeFunctions = new ArrayList();
		}

		public Driver(FileStream file)
			: this()
		{
			ParameterCheck.ValidateNotNull(file, "file");

			// Failures raised while reading are routed into the warnings text, so the handler must
			// be registered before any reading starts and removed in the finally block whatever
			// the outcome.
			SoftFailure.AddHandler(new SoftFailure.Failure(this.HandleDriverWizardFailure));
			try
			{
                Reader reader = new Reader(file);
                Header header = new Header(reader);
                _prefix = header.Prefix;
                _majorVersion = header.MajorVersion;
                // An offset of -1 means the header has no type-data section, and reading it is
                // skipped.
                if (header.TypeDataOffset != -1)
                {
                    // Offsetter puts the reader back at its earlier position on dispose, so
                    // reading the window section later starts from where the header left off.
                    using (new Offsetter(reader, header.TypeDataOffset))
                    {
                        for (int pos = 0; pos < header.NumberTypeData; pos++)
                        {
                            _typeManager.ReadType(reader);
                        }
                    }
                }
                // With no window section no functions are read, and the driver ends up with empty
                // function lists.
                if (header.WindowOffset != -1)
                {
                    using (new Offsetter(reader, header.WindowOffset))
                    {
                        // Keep reading function info until we get to the end of the window section.
                        long EndOffset = reader.Position + header.WindowTotalBytes;
                        // Each ReadFunction call reads a whole block of functions; the loop ends
                        // once the position reaches or passes the window start plus
                        // WindowTotalBytes.
                        while (reader.Position < EndOffset)
                            ReadFunction(reader);
                    }
                }
                // The header and sub files are looked up from the fp file's path after parsing is
                // done, so a missing companion file does not stop the functions from being read.
                GetHeaderFile(file.Name);
                GetSubFile(file.Name);
			}
			finally
			{
				SoftFailure.RemoveHandler(new SoftFailure.Failure(this.HandleDriverWizardFailure));
			}
		}
		
		#endregion

		#region Factory Methods

		/// <summary>
		/// Creates a new Driver object by loading function information from a function panel
		/// "fp" file.
		/// </summary>
		/// <param name="path">Path to function panel "fp" file.</param>
		/// <returns>New Driver object.</returns>
		public static Driver LoadInstrumentDriver(string path)
		{			
			// An empty path throws here, before the existence check runs.
			ParameterCheck.ValidateNotEmpty(path, "path");

			if(path == null)
				throw new ArgumentNullException("path");

			if(!File.Exists(path))
				throw new FileNotFoundException(Resources.UnableToOpenFile);
			// The stream is opened read-only and closed once the Driver has been built, so the
			// Driver keeps no open handle to the fp file.
			using(FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return new Driver(file);
			}	
		}
		#endregion

		#region Properties

		/// <summary>
		/// Warnings are set when a failure occurs which is not a compiler error (e.g. the "fp" file
		/// doesn't include the "window" section we look for in order to make a new instrument driver.
		/// </summary>
		/// <value><see cref="System.String"/> of warnings.</value>
		public string Warnings
		{
			get
			{
				return _warnings.ToString();
			}
		}

		/// <summary>
		/// Is "True" when the template wizard run determines that the driver file uses "WfmInfoType".
		/// </summary>
		/// <value>Bool constant of whether driver file uses  "WfmInfoType" or not.</value>
		public bool UsesWfmInfo
		{
			get
			{
				return _usesWfmInfo;				
			}			
		}

		/// <summary>
		/// Gets <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.SubFile"/>.
		/// </summary>
		/// <value><see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.SubFile"/>.</value>
		public SubFile SubFile
		{
			get
			{
				ThrowIfDisposed();
				return _subFile;
			}
		}	

		/// <summary>
		/// Gets <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.HeaderFile"/>.
		/// </summary>
		/// <value><see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.HeaderFile"/>.</value>
		public HeaderFile HeaderFile
		{
			get
			{
				ThrowIfDisposed();
				return _headerFile;
			}
		}

		/// <summary>
		/// Gets the prefix.
		/// </summary>
		/// <value><see cref="System.String"/> specifying the new driver's prefix.</value>
		public string Prefix
		{
			get
			{
				return _prefix;
			}
		}

		/// <summary>
		/// Is an internal method which determines whether the <see cref="System.Type"/> is Session 
		/// or not.
		/// </summary>
		/// <param name="typeId">Type ID for a function.</param>
		/// <returns>Bool indicating whether it's a session type or not.</returns>
		internal bool TypeIsSession(ushort typeId)
		{
			ParameterCheck.ValidateRange(typeId, (ushort)0, ushort.MaxValue, "typeId");
			return _typeManager.TypeIsSession(typeId);
		}

		/// <summary>
		/// Is an internal method which finds the <see cref="System.Type"/> for a given Type ID from 
		/// the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.TypeManager"/>.
		/// </summary>
		/// <param name="typeId">Type ID for a function.</param>
		/// <returns>The function's type.</returns>
		internal Type FindType(ushort typeId)
		{
			ParameterCheck.ValidateRange(typeId, (ushort)0, ushort.MaxValue, "typeId");
			return _typeManager.Find(typeId);
		}

		/// <summary>
		/// Gets the Major Version Number of the driver. 
		/// </summary>
		/// <value><see cref="System.Int32"/> indicating the driver's major version.</value>
		public int MajorVersion
		{
			get
			{
				return _majorVersion;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.ArrayList"/> of constructors.
		/// </summary>
		/// <value><see cref="System.Collections.ArrayList"/> of constructors.</value>
		public ArrayList Constructors
		{
			get
			{
				return _constructors;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.ArrayList"/> of session functions.
		/// </summary>
		/// <value><see cref="System.Collections.ArrayList"/> of session functions.</value>
		public ArrayList SessionFunctions
		{
			get
			{
				return _sessionFunctions;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.ArrayList"/> of functions w/o a session.
		/// </summary>
		/// <value><see cref="System.Collections.ArrayList"/> of functions w/o a session.</value>
		public ArrayList NoSessionFunctions
		{
			get
			{
				return _noSessionFunctions;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.ArrayList"/> of get attribute functions.
		/// </summary>
		/// <value><see cref="System.Collections.ArrayList"/> of get attribute functions.</value>
		public ArrayList GetAttributeFunctions
		{
			get
			{
				return _getAttributeFunctions;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.ArrayList"/> of set attribute functions.
		/// </summary>
		/// <value><see cref="System.Collections.ArrayList"/> of set attribute functions.</value>
		public ArrayList SetAttributeFunctions
		{
			get
			{
				return _setAttributeFunctions;
			}
		}

		/// <summary>
		/// Gets the Error Message <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>.
		/// </summary>
		/// <value>Error Message.</value>
		public DriverFunction ErrorMessage
		{
			get
			{
				return _error_message;
			}
		}

		/// <summary>
		/// Gets the Get Error Info <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>.
		/// </summary>
		/// <value>Get Error Info.</value>
		public DriverFunction GetErrorInfo
		{
			get
			{
				return _getErrorInfo;
			}
		}

		/// <summary>
		/// Gets the Get Error <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>.
		/// </summary>
		/// <value>Get Error.</value>
		public DriverFunction GetError
		{
			get
			{
				return _getError;
			}
		}

		/// <summary>
		/// Gets the Close <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>.
		/// </summary>
		/// <value>The Close.</value>
		public DriverFunction Close
		{
			get
			{
				return _close;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.Generic.List{string}"/> of unresolved type 
		/// IDs from <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.TypeManager"/>.
		/// </summary>
		/// <value><see cref="System.Collections.Generic.List{string}"/> of unresolved type IDs.</value>
		public List<string> UnresolvedTypes
		{
			get
			{
				return _typeManager.UnresolvedTypes;
			}
		}

		#endregion

        #region Instance Members

		/// <summary>
		/// Later constants with the same name replace earlier ones. Boolean constants are never
		/// stored.
		/// </summary>
		public void AddConstant(ConstantValue constant)
		{
			ParameterCheck.ValidateNotNull(constant, "constant");

			// Bool constants constants are part of the control constants.
			if (constant.ValueType != typeof(Boolean))
				_constants[constant.Name] = constant;
		}

		public Dictionary<string, ConstantValue>.ValueCollection GetConstants()
		{
			return _constants.Values;
		}
		
		private void ReadFunction(Reader reader)
        {
        	ParameterCheck.ValidateNotNull(reader, "reader");
      
			// Skips 8 bytes, then reads a 16-bit function count, then skips 2 more, for 12 bytes
			// of block header in all.
			reader.SkipBytes(8);
			int functionCount = reader.ReadInt16();
			reader.SkipBytes(2);

            for (int i = 0; i < functionCount; i++)
            {
                DriverFunction function = new DriverFunction(reader, this);
                // Functions with an empty name are read to keep the stream in step but are
                // otherwise dropped.
                if (function.Name.Length != 0)
                {
                    // The first function with a given name wins. Later duplicates only add a
                    // warning and are never classified.
                    if (!_allFunctionNames.Contains(function.Name))
                    {
                        _allFunctionNames.Add(function.Name);
                        AnalyzeFunction(function);
                    }
                    else
                    {
                        SoftFailure.OnFailure(new DuplicateFunctionFailure(function.Name));
                    }
                }
            }
        }

		private void FoundWfmInfoType(object sender, EventArgs args)
		{
			ParameterCheck.ValidateNotNull(sender, "sender");
			ParameterCheck.NoValidation(args, "args");

			_usesWfmInfo = true;
		}

		private void AnalyzeFunction(DriverFunction f)
        {
			ParameterCheck.ValidateNotNull(f, "f");

			// The order of these checks matters: the first match decides the role. Close, the
			// error functions and the last found function of each role keep only the latest one
			// read.
			if (FunctionInfo.IsConstructor(f))
                _constructors.Add(f);
            else if (FunctionInfo.IsClose(f))
                _close = f;
            else if (FunctionInfo.IsGetAttribute(f))
                _getAttributeFunctions.Add(f);
            else if (FunctionInfo.IsSetAttribute(f))
                _setAttributeFunctions.Add(f);
            else if (FunctionInfo.IsErrorMessage(f))
                _error_message = f;
            else if (FunctionInfo.IsGetError(f))
                _getError = f;
            else if (FunctionInfo.IsGetErrorInfo(f))
                _getErrorInfo = f;
            else if (FunctionInfo.IsCheckAttribute(f) ||
                FunctionInfo.IsLock(f) ||
                FunctionInfo.IsUnlock(f) ||
                FunctionInfo.IsClearError(f))
            {
                // Do nothing.
            }
            else
            {
                // Only functions that match no special role end up in the session or no-session
                // lists.
                if (FunctionInfo.UsesSession(f))
                    _sessionFunctions.Add(f);
                else
                    _noSessionFunctions.Add(f);
            }
        }

		public bool LooksLikeIviDriver
		{
			get
			{
				// Same as LooksLikeVxiPnpDriver, but at least one get or set attribute function is
				// also required.
				return (_constructors.Count > 0) &&
					(_close != null) &&
					((_getAttributeFunctions.Count > 0) || (_setAttributeFunctions.Count > 0));
			}
		}

		public bool LooksLikeVxiPnpDriver
		{
			get
			{
				return (_constructors.Count > 0) && (_close != null);
			}
		}

		private void GetSubFile(string fileName)
        {
        	// If the sub file can't be read, any exception leaves SubFile null rather than failing
        	// the load.
        	ParameterCheck.ValidateFileExists(fileName, "fileName");
        	
            try
            {
                if (_subFile != null)
                	_subFile.Dispose();
                _subFile = new SubFile(
                    this,
                    Path.ChangeExtension(fileName, "sub"));
            }
            catch
            {
                _subFile = null;
            }
        }

        private void GetHeaderFile(string fileName)
        {
        	ParameterCheck.ValidateFileExists(fileName, "fileName");

            // Default try the directory where the driver is.
            List<string> directories = IncludeDirectories.DefaultDirectories;
            directories.Insert(0, Path.GetDirectoryName(fileName));
            string[] includeDirectories = new string[directories.Count];
            directories.CopyTo(includeDirectories, 0);

			if (_headerFile != null)
				_headerFile.Dispose();
			// Only the bare file name with a .h extension is passed, and the header is looked up
			// in the listed directories.
			_headerFile = new HeaderFile(Path.ChangeExtension(Path.GetFileName(fileName), "h"), includeDirectories);
        }

		#endregion

		#region Private Methods

		private void HandleDriverWizardFailure(string severity, string description)
		{
			ParameterCheck.ValidateNotEmpty(severity, "severity");
			ParameterCheck.ValidateNotEmpty(description, "description");
			
			CultureInfo culture = CultureInfo.InvariantCulture;
			// Each warning becomes one line such as " Warning: description". The third format
			// argument is never used.
			_warnings.Append(string.Format(culture, " {0}: {1}" + Environment.NewLine, severity, description, Environment.NewLine));
		}

		#endregion
		
		#region Private Methods

		private void HandleDriverWizardFailure(IFailure failure)
		{
			ParameterCheck.ValidateNotNull(failure, "failure");

			HandleDriverWizardFailure(failure.SeverityLevel, failure.Description);
		}

		#endregion

        #region IDisposable Members

        /// <summary>
        /// Is an internal destructor for the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Driver"/> object.
        /// </summary>
        ~Driver()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Is an internal method which disposes the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Driver"/> object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Is an internal method which disposes <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.HeaderFile"/> 
        /// and <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.SubFile"/>.
        /// </summary>
        /// <param name="disposing">Indicates if the Garbage Collector is disposing this object.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose may be called more than once; only the first call does any work.
            if (_disposed)
                return;

            // When the finalizer runs, the header and sub files are left alone, since they may
            // already have been finalized.
            if (disposing)
            {
                if (_headerFile != null)
                    _headerFile.Dispose();
                if (_subFile != null)
                    _subFile.Dispose();
                _headerFile = null;
                _subFile = null;
            }

            _disposed = true;
        }

        /// <summary>
        /// Is an internal method which throws an <see cref="System.ObjectDisposedException"/> 
        /// if the disposed flag is true.
        /// </summary>
        protected void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(this.ToString());
        }       

        #endregion		
		#region Private Members

		private TypeManager _typeManager;
		private Dictionary<string,ConstantValue> _constants;
		private string _prefix;
		private int _majorVersion;

		#endregion

		#region Private Members

		private HeaderFile _headerFile;
		private SubFile _subFile;
		private List<string> _allFunctionNames;
		private ArrayList _constructors;
		private ArrayList _sessionFunctions;
		private ArrayList _noSessionFunctions;
		private ArrayList _getAttributeFunctions;
		private ArrayList _setAttributeFunctions;

		private DriverFunction _error_message;
		private DriverFunction _getErrorInfo;
		private DriverFunction _getError;
		private DriverFunction _close;
		
		private bool _disposed = false;

		#endregion
	}
}
