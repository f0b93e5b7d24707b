/*
 * Maps the numeric type ids in an instrument driver's type records to .NET types. ReadType parses
 * one record, and Add matches its lowercased name against an ordered regex table where the first
 * match wins; matches also record session ids and raise FoundWfmInfoType. A name that nothing
 * matches gets an empty type built at run time, listed in UnresolvedTypes and reported through
 * SoftFailure. Find and TypeIsSession answer lookups afterward, with Find caching int for ids it
 * has never seen. The constructor preloads a fixed set of ids that records read later can
 * overwrite.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// This class will keep track of all the types in the driver.
    /// </summary>
    internal class TypeManager
    {
        /// <summary>
        /// Translate a base type into a pattern that will recognize the base type as an array only
        /// </summary>
        private static String ArrayPattern(string baseName)
        {
            ParameterCheck.ValidateNotEmpty(baseName, "baseName");
            // For base char the pattern is (char\s*\[)|(achar), matching char[, char [ or any name
            // containing achar. The base is inserted unescaped, so it is read as regex text; the
            // bases in the table contain no regex metacharacters.
            return String.Format(CultureInfo.InvariantCulture, @"({0}\s*\[)|(a{0})", baseName);
        }

        /// <summary>
        /// Pairs a regular expression with the .NET type that a matching name maps to.
        /// </summary>
        private class TypeNamePattern
        {
            public TypeNamePattern(String pattern, Type type)
            {
                ParameterCheck.ValidateNotEmpty(pattern, "pattern");
                ParameterCheck.ValidateNotNull(type, "type");

                _pattern = pattern;
                _type = type;
            }
            
            public Type Match(String name)
            {
                ParameterCheck.ValidateNotEmpty(name, "name");

                // Regex.Match searches anywhere in the name because no pattern is anchored, so
                // int32 also matches viint32.
                if (!Regex.Match(name, _pattern).Success)
                {
                    return null;
                }
                return _type;
            }

            private Type _type;
            private String _pattern;
        }

        /// <summary>
        /// Maps type ids to .NET types; the constructor fills it, Add overwrites or extends it, and
        /// Find adds int for ids it cannot find.
        /// </summary>
        private Dictionary<UInt16, Type> _types;

        /// <summary>
        /// The type of a session.  HandleRef is needed for marshalling COM-callable wrapper objects.
        /// </summary>
        public static Type SessionType
        {
            get { return typeof(HandleRef); }
        }

        /// <summary>
        /// The type of untyped pointers.
        /// </summary>
        public static Type IntPtrType
        {
            get { return typeof(System.IntPtr); }
        }

        public static Type WfmInfoType
        {
            get { return typeof(System.Activator); }
        }

        public static Type WfmInfoArrayType
        {
            get { return typeof(System.Activator[]); }
        }

        /// <summary>
        /// Names of the placeholder types built at run time, each listed once.
        /// </summary>
        private List<string> unresolvedTypes = new List<string>();

        /// <summary>
        /// Kept as fields so that Add can tell by reference which of these two entries matched and
        /// record the id.
        /// </summary>
        private static readonly TypeNamePattern _sessionMatch = new TypeNamePattern("session", SessionType);
        private static readonly TypeNamePattern _pointerToSessionMatch = new TypeNamePattern("psession", SessionType);

        /// <summary>
        /// Order matters because the first matching entry wins and patterns are unanchored. Array
        /// entries come before scalars, so int32[] is not taken as Int32. The uint entries precede
        /// the int ones, so uint32 is not caught by int32. psession precedes session, which it
        /// contains. Example: viint32[] fails every earlier array entry and first matches
        /// int32\s*\[, giving Int32[].
        /// </summary>
        private static readonly TypeNamePattern[] _nameMatches = new TypeNamePattern[]
        {
            new TypeNamePattern(ArrayPattern("struct niscope_wfminfo"), WfmInfoArrayType),
            new TypeNamePattern(ArrayPattern("char"), typeof(System.String)),
            new TypeNamePattern(ArrayPattern("ubyte"), typeof(byte[])),
            new TypeNamePattern(ArrayPattern("byte"), typeof(byte[])),
            new TypeNamePattern(ArrayPattern("uint8"), typeof(byte[])),
            new TypeNamePattern(ArrayPattern("uint16"), typeof(UInt16[])),
            new TypeNamePattern(ArrayPattern("uint32"), typeof(UInt32[])),
            new TypeNamePattern(ArrayPattern("uint64"), typeof(UInt64[])),
            new TypeNamePattern(ArrayPattern("int8"), typeof(SByte[])),
            new TypeNamePattern(ArrayPattern("int16"), typeof(Int16[])),
            new TypeNamePattern(ArrayPattern("int32"), typeof(Int32[])),
            new TypeNamePattern(ArrayPattern("int64"), typeof(Int64[])),
            new TypeNamePattern(ArrayPattern("real32"), typeof(float[])),
            new TypeNamePattern(ArrayPattern("real64"), typeof(double[])),
            new TypeNamePattern(ArrayPattern("float32"), typeof(float[])),
            new TypeNamePattern(ArrayPattern("float64"), typeof(double[])),
            new TypeNamePattern(ArrayPattern("session"), typeof(IntPtr[])),
            new TypeNamePattern(ArrayPattern("status"), typeof(Int32[])),
            new TypeNamePattern(ArrayPattern("boolean"), typeof(UInt16[])),
            new TypeNamePattern(ArrayPattern("u8"), typeof(byte[])),
            new TypeNamePattern(ArrayPattern("s8"), typeof(SByte[])),
            new TypeNamePattern(ArrayPattern("i8"), typeof(SByte[])),
            new TypeNamePattern(ArrayPattern("u16"), typeof(UInt16[])),
            new TypeNamePattern(ArrayPattern("s16"), typeof(Int16[])),
            new TypeNamePattern(ArrayPattern("i16"), typeof(Int16[])),
            new TypeNamePattern(ArrayPattern("u32"), typeof(UInt32[])),
            new TypeNamePattern(ArrayPattern("s32"), typeof(Int32[])),
            new TypeNamePattern(ArrayPattern("i32"), typeof(Int32[])),
            new TypeNamePattern(ArrayPattern("f32"), typeof(float[])),
            new TypeNamePattern(ArrayPattern("f64"), typeof(double[])),
            new TypeNamePattern("struct niscope_wfminfo", WfmInfoType),
            new TypeNamePattern("char", typeof(Char)),
            new TypeNamePattern("ubyte", typeof(byte)),
            new TypeNamePattern("byte", typeof(byte)),
            new TypeNamePattern("uint8", typeof(byte)),
            new TypeNamePattern("uint16", typeof(UInt16)),
            new TypeNamePattern("uint32", typeof(UInt32)),
            new TypeNamePattern("uint64", typeof(UInt64)),
            new TypeNamePattern("int8", typeof(SByte)),
            new TypeNamePattern("int16", typeof(Int16)),
            new TypeNamePattern("int32", typeof(Int32)),
            new TypeNamePattern("int64", typeof(Int64)),
            new TypeNamePattern("real32", typeof(float)),
            new TypeNamePattern("real64", typeof(double)),
            new TypeNamePattern("float32", typeof(float)),
            new TypeNamePattern("float64", typeof(double)),
            new TypeNamePattern("rsrc", typeof(System.String)),
           _pointerToSessionMatch,
           _sessionMatch,
            new TypeNamePattern(@"string", typeof(System.String)),
            new TypeNamePattern(@"status", typeof(System.Int32)),
            new TypeNamePattern("boolean", typeof(bool)), // VB
            new TypeNamePattern("u8", typeof(byte)),
            new TypeNamePattern("s8", typeof(SByte)),  // .Net won't let you have a variable called ISByte
            new TypeNamePattern("i8", typeof(SByte)),  // .Net won't let you have a variable called ISByte
            new TypeNamePattern("u16", typeof(UInt16)),
            new TypeNamePattern("s16", typeof(Int16)),
            new TypeNamePattern("i16", typeof(Int16)),
            new TypeNamePattern("u32", typeof(UInt32)),
            new TypeNamePattern("s32", typeof(Int32)),
            new TypeNamePattern("i32", typeof(Int32)),
            new TypeNamePattern("f32", typeof(float)),
            new TypeNamePattern("f64", typeof(double)),
            new TypeNamePattern("vibuf", typeof(System.String)),	
		    new TypeNamePattern("vipaddr", typeof(IntPtr)),  
		    new TypeNamePattern("viaddr", typeof(IntPtr)),  
		    new TypeNamePattern("vibus", typeof(UInt32)),	   
		    new TypeNamePattern("viattr", typeof(Int32)),			 
		    new TypeNamePattern("viaccess", typeof(UInt32)),	       
        };

        /// <summary>
        /// A fixed culture for lowercasing names, so matching does not depend on the user's locale.
        /// </summary>
        private static readonly CultureInfo culture = new CultureInfo(string.Empty);

        /// <summary>
        /// Constructs a TypeManager with the base types available.
        /// </summary>
        public TypeManager()
        {
            // Preloads ids 0 to 22 and 27 to 30; 23 to 26 are absent until a record defines them,
            // and Find falls back to int for them.
            _types = new Dictionary<UInt16, Type>();

            _types.Add(0, typeof(Int32));
            _types.Add(1, typeof(Int32));
            _types.Add(2, typeof(Int16));
            _types.Add(3, typeof(SByte));
            _types.Add(4, typeof(UInt32));
            _types.Add(5, typeof(UInt32));
            _types.Add(6, typeof(UInt16));
            _types.Add(7, typeof(byte));
            _types.Add(8, typeof(Int32[]));
            _types.Add(9, typeof(Int32[]));
            _types.Add(10, typeof(Int16[]));
            _types.Add(11, typeof(System.String));

            _types.Add(12, typeof(UInt32[]));
            _types.Add(13, typeof(UInt32[]));
            _types.Add(14, typeof(UInt16[]));
            _types.Add(15, typeof(System.String));

            _types.Add(16, typeof(double));
            _types.Add(17, typeof(System.Single));
            _types.Add(18, typeof(System.Double[]));
            _types.Add(19, typeof(System.Single[]));
            _types.Add(20, typeof(System.String));

            _types.Add(21, typeof(System.IntPtr)); // We don't remap any sessions yet.
            _types.Add(22, typeof(System.IntPtr)); // We don't remap any sessions yet.

            _types.Add(27, typeof(Int64));
            _types.Add(28, typeof(UInt64));
            _types.Add(29, typeof(Int64[]));
            _types.Add(30, typeof(UInt64[]));
        }

        /// <summary>
        /// Contains all the unresolvedTypes created by the TypeManager
        /// </summary>
        public List<string> UnresolvedTypes
        {
            get { return unresolvedTypes; }
        }

        /// <summary>
        /// Reads all of the types from the specified type list.
        /// </summary>
        ///
        /// <param name="reader">The reader to read the types from.</param>
        internal void ReadType(Reader reader)
        {
            ParameterCheck.ValidateNotNull(reader, "reader");

            // The record fields are read in sequence: a skipped size, the name length, the id, a
            // skipped reserved block, then the name.
            reader.SkipBytes(4); // dataTypeSize
            Int16 nameLength = reader.ReadInt16();
            UInt16 id = reader.ReadUInt16();
            reader.SkipBytes(4); // reserved

            String name = reader.ReadFixedSizeString(nameLength);

            // Add replaces any entry already stored under the same id, including a preloaded one.
            Add(id, name);
        }

        private void Add(UInt16 id, String name)
        {
            ParameterCheck.ValidateRange(id, (UInt16)0, UInt16.MaxValue, "id");
            ParameterCheck.ValidateNotEmpty(name, "name");
            // Lowercased because every pattern in the table is lowercase.
            name = name.ToLower(culture);

            foreach (TypeNamePattern pattern in _nameMatches)
            {
                Type t = pattern.Match(name);

                if (t != null)
                {
                    // Raised for every matching record, so it can fire more than once while one
                    // driver's types are read.
                    if (t == WfmInfoType || t == WfmInfoArrayType)
                    {
                        OnFoundWfmInfoType(this);
                    }

                    if (pattern == _sessionMatch)
                    {
                        _sessionId = id;
                    }
                    else if (pattern == _pointerToSessionMatch)
                    {
                        _pointerToSessionId = id;
                    }

                    // Uses indexer assignment rather than Add, so a repeated id replaces the
                    // earlier type instead of throwing.
                    _types[id] = t;
                    return;
                }
            }

            // No pattern matched, so an empty public type named after the element type is built
            // and the id still maps to a Type.
            String dataType = DataTypeName(name);
            // GetModuleBuilder makes a new dynamic assembly and module on every call, so two
            // unmatched records with the same name each get their own type without a
            // duplicate-name clash in one module.
            TypeBuilder typeBuilder = GetModuleBuilder().DefineType(dataType, TypeAttributes.Public | TypeAttributes.BeforeFieldInit);
            ConstructorBuilder ctor = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, System.Type.EmptyTypes);
            ILGenerator ilGenerator = ctor.GetILGenerator();
            ilGenerator.Emit(OpCodes.Newobj);
            ilGenerator.Emit(OpCodes.Ret);

            // Each placeholder name is listed only once, even when several records produce it.
            if (!unresolvedTypes.Contains(dataType))
                unresolvedTypes.Add(dataType);

            // An array record stores the array form of the built element type and reports an array
            // failure; for mystruct[] the id maps to an array of a built type named mystruct.
            if (name.Contains("[]"))
            {
                _types[id] = typeBuilder.MakeArrayType();
                SoftFailure.OnFailure(new ArrayTypeInternFailure(id, name, dataType));
            }
            else
            {
                // A scalar record is finalized with CreateType and reported as a plain intern
                // failure.
                _types[id] = typeBuilder.CreateType();
                SoftFailure.OnFailure(new TypeInternFailure(id, name));
            }
        }

	

        private static ModuleBuilder GetModuleBuilder()
        {
            AssemblyName assemblyName = new AssemblyName("DynamicAssembly");
            AppDomain domain = AppDomain.CurrentDomain;
			// AssemblyBuilderAccess.Run keeps the assembly in memory only; it is never saved to
			// disk.
			return domain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run).DefineDynamicModule(assemblyName.Name + "Module");
		}

        // Extracts the element type name from an array declaration
        private String DataTypeName(String dataType)
        {
            dataType = dataType.Trim();

            // is it an array declaration?
            if (dataType.Contains("[]"))
            {
                // get the type name from array declaration
                String[] sArray = dataType.Split(new String[] { "[]", " " }, StringSplitOptions.RemoveEmptyEntries);
                // Splitting on both [] and spaces drops empty pieces: struct mystruct [] gives
                // struct and mystruct, so the second piece is taken, while mystruct[] gives just
                // mystruct. A name without [] comes back only trimmed.
                if (sArray.Length > 1)
                {
                    dataType =  sArray[1];    // type name at second position, after []           
                }
                else
                {
                    dataType = sArray[0];
                }
            }
            return dataType;
        }

        /// <summary>
        /// This is an event that gets trriggered when the wizard finds a type
        /// called WfmInfo or an related array type. This was added to take care
        /// of a binary compatibility issue with the scope driver. 
        /// </summary>
        public event EventHandler FoundWfmInfoType;
        
        /// <summary>
        /// This is the method used to raise the event FoundWfmInfoType. 
        /// </summary>
        public void OnFoundWfmInfoType(object sender)
        {
            ParameterCheck.ValidateNotNull(sender, "sender");

            if (FoundWfmInfoType != null)
            {
                // Raised with null event args; nothing happens when no handler is attached.
                FoundWfmInfoType(sender, null);
            }
        }

        /// <summary>
        /// Both start at 0xFFFF and change only when Add matches the session or pointer-to-session
        /// pattern; each later match overwrites the stored id.
        /// </summary>
        private UInt16 _sessionId = (UInt16)0xFFFF;
        private UInt16 _pointerToSessionId = (UInt16)0xFFFF;

        /// <summary>
        /// Returns true if the provided type ID was the ID for a session, false otherwise.
        /// </summary>
        internal bool TypeIsSession(UInt16 typeId)
        {
            ParameterCheck.ValidateRange(typeId, (UInt16)0, (UInt16)0xFFFF, "typeId");

            // An id counts as a session if it matches either the session id or the
            // pointer-to-session id.
            return (typeId == _sessionId || typeId == _pointerToSessionId);
        }

        /// <summary>
        /// Returns the type associated with a particular type ID if it can be found.
        /// </summary>
        internal Type Find(UInt16 typeId)
        {
            ParameterCheck.ValidateRange(typeId, (UInt16)0, (UInt16)0xFFFF, "typeId");

            Type t = null;
            if (_types.ContainsKey(typeId))
            {
                t = _types[typeId];
            }
            else
            {
                // An unknown id is reported once: int is cached under it, so later lookups of the
                // same id return int from the dictionary without another failure.
                SoftFailure.OnFailure(new TypeLookupFailure(typeId));
                _types[typeId] = typeof(int); // force int
                t = typeof(int);
            }

            return t;
        }
    }
}
