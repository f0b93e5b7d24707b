/*
 * Turns an in-memory instrument driver description into a CodeDom compile unit that a C# or Visual
 * Basic code provider can render as a wrapper class. Generate is the single entry point. It picks
 * a language generator, builds the wrapper class and a nested P/Invoke class, then fills them from
 * the driver's constructors, session and non-session functions, close, error and attribute
 * functions. It also adds a constants class, an optional WfmInfo struct and IVI attribute code.
 * Generate stores the options, the language generator and the nested P/Invoke class in fields, and
 * every later helper reads them, so no helper may run before Generate has set them.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Holds the driver, its header file and the per-run state used while one call to Generate
    /// builds a compile unit. Each call replaces _languageGenerator, _generatorOptions and
    /// _pInvoke, so one instance should not run Generate on two threads at once.
    /// </summary>
    class CodeDomGeneratorBase : ICodeDomGenerator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeDomGeneratorBase"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        public CodeDomGeneratorBase(Driver driver)
        {
            // Checked before the header is read, so a null driver fails here rather than with a
            // null dereference on the next line.
            ParameterCheck.ValidateNotNull(driver, "driver");

            // The header is cached separately because version defines and constant values are
            // looked up by symbol name many times during generation.
            _header = driver.HeaderFile;
            _driver = driver;
        }

        /// <summary>
        /// Selects the appropriate CodeDom generator for the specified language.
        /// </summary>
        /// <param name="language">The language of the driver to generate.</param>
        /// <returns>The appropriate CodeDom generator for the specified language.</returns>
        private static ILanguageSpecificGenerator PickLanguageGenerator(GeneratorOptions.SupportedLanguage language)
        {
            // The enum is validated first, so the default branch below is only a fallback for a
            // value that passes validation but has no case.
            ParameterCheck.ValidateEnum(language, "language");

            switch (language)
            {
                // Each call returns a new generator instance; nothing is shared between runs.
                case GeneratorOptions.SupportedLanguage.CSharp:
                    return new CSharpGenerator();
                case GeneratorOptions.SupportedLanguage.VisualBasic:
                    return new VBGenerator();
                // Any value other than VisualBasic produces C# output.
                default:
                    return new CSharpGenerator();
            }
        }

        /// <summary>
        /// Adds a collection of aliases to the driver namespace.
        /// </para>
        /// <para><b>Warning: </b>This function will modify the namespace parameters, if this is undesirable, do not use this method.
        /// </para>
        /// </summary>
        /// <param name="driverNamespace">The namespace you wish to add aliases to.</param>
        private void AddAliases(CodeNamespace driverNamespace)
        {
            // the aliases map to type Int32
            foreach (String driverType in _driver.UnresolvedTypes)
                driverNamespace.Imports.Add(new CodeNamespaceImport(driverType + " = System.Int32"));
        }

        /// <summary>
        /// Transforms the in-memory driver into a CodeDom.
        /// </summary>
        /// <param name="generatorOptions"></param>
        /// <returns></returns>
        public CodeCompileUnit Generate(GeneratorOptions generatorOptions)
        {
            // All options are validated up front because almost every later step reads them.
            ParameterCheck.ValidateNotNull(generatorOptions, "generatorOptions");

            // The language generator and options go into fields before any P/Invoke declaration is
            // added, because AddPInvokeMethodDefinition reads both through _languageGenerator and
            // the GeneratorOptions property.
            _languageGenerator = PickLanguageGenerator(generatorOptions.Language);
            _generatorOptions = generatorOptions;

            // Cached once and used for all member method comments below.
            var commentGenerator = _languageGenerator.CommentGenerator;

            // Create the Driver class and add it to a namespace
            var driverClass = new CodeTypeDeclaration(GeneratorOptions.ClassName);

            // The nested P/Invoke class takes its name from the type that generated calls refer
            // to, so the extern declarations added later resolve from the wrapper's methods.
            _pInvoke = new CodeTypeDeclaration(CodeDomGenerator.PInvokeReference.Type.BaseType);
            // NestedPrivate keeps the native declarations out of the wrapper's public surface.
            _pInvoke.TypeAttributes = TypeAttributes.NestedPrivate;
            // TestForError and ThrowError are added first. The wrapper's methods route failing
            // status codes through them, and ThrowError's body depends on which error functions
            // the driver has.
            _pInvoke.Members.Add(CodeDomGenerator.CreateTestForError());
            _pInvoke.Members.Add(CreateThrowError());

            // Create compile unit and namespace (for using directive)
            var unit = new CodeCompileUnit();
            // The namespace choice depends on the language, so it is declared here and assigned in
            // one of the two branches.
            CodeNamespace driverNamespace;
            if (generatorOptions.Language == GeneratorOptions.SupportedLanguage.VisualBasic)
            {
                // We don't add a default namespace for VB, this avoid the spurious dependency
                // on the Windows Forms assmbly.
                driverNamespace = new CodeNamespace();
            }
            else
            {
                // For C# the wrapper class goes inside the user-chosen namespace; the VB branch
                // above uses an unnamed one.
                driverNamespace = new CodeNamespace(generatorOptions.Namespace);
            }

            // add default imports
            driverNamespace.Imports.Add(new CodeNamespaceImport("System"));
            // InteropServices is imported because the generated code uses DllImport, StringBuilder
            // marshalling and ExternalException.
            driverNamespace.Imports.Add(new CodeNamespaceImport("System.Runtime.InteropServices"));
            // Type aliases are added after the default imports, so each unresolved driver type
            // name compiles as an alias of Int32.
            AddAliases(driverNamespace);

            // The class is attached to the namespace before its members are filled. CodeDom holds
            // it by reference, so later additions still appear in the output.
            driverNamespace.Types.Add(driverClass);
            unit.Namespaces.Add(driverNamespace);


            // The explicit object base comes first, so IDisposable, added later when a close
            // function exists, appears as an interface after it.
            driverClass.BaseTypes.Add(new CodeTypeReference(typeof(object)));

            // Create a constant version string based on driver version defines if they exist.
            var majorVersionString = _generatorOptions.ClassName.ToUpper() + "_MAJOR_VERSION";
            // Example: with class name "Dmm" the header must define both DMM_MAJOR_VERSION and
            // DMM_MINOR_VERSION. If they hold 3 and 1, the version string becomes "Dmm 3.1".
            var minorVersionString = _generatorOptions.ClassName.ToUpper() + "_MINOR_VERSION";
            // Both symbols must exist; if only one does, the string falls back to "version
            // unknown".
            if (_header.SymbolExists(majorVersionString) && _header.SymbolExists(minorVersionString))
            {
                // This writes a static shared value, so the string set by the latest Generate call
                // is what any later reader sees.
                Constants.DriverVersionString = _generatorOptions.ClassName + " " +
                                                _header.GetIntValue(majorVersionString)
                                                + "." +
                                                _header.GetIntValue(minorVersionString);
            }
            else
            {
                // For example "Dmm, version unknown". The separator differs from the known-version
                // form.
                Constants.DriverVersionString = _generatorOptions.ClassName + ", version unknown";
            }

            // Only create the session if we have constructors
            if (_driver.Constructors.Count > 0)
            {
                // The Handle property and the session field are emitted only when there is at
                // least one constructor function to set the session.
                GenerateHandleProperty(driverClass, generatorOptions);

                // Add a private member that stores the session
                var sessionVariable = new CodeMemberField(TypeManager.SessionType, CodeDomGenerator.HandleReference.FieldName);
                // The field name comes from HandleReference, so generated member methods that
                // reference the handle bind to this field.
                sessionVariable.Attributes = MemberAttributes.Private;
                driverClass.Members.Add(sessionVariable);
            }

            // When two constructor functions differ only in the session parameter, overloaded
            // constructors would clash. In that case static creation methods are emitted instead,
            // and a non-fatal failure is reported.
            if (ConstructorArgsConflict())
            {
                // A soft failure reports the conflict without stopping generation.
                SoftFailure.OnFailure(new DuplicateConstructorArgsFailure(_driver));
                // In this branch the session parameters keep their original type, because only
                // GenerateConstructors changes them.
                GenerateStaticCreationMethods(driverClass, generatorOptions);
            }
            else
            {
                // GenerateConstructors changes the session parameter type of each constructor
                // function to IntPtr before emitting its P/Invoke declaration.
                GenerateConstructors(driverClass, generatorOptions);
            }


            // Generate PInvoke wrappers and populate the Driver class
            foreach (DriverFunction f in _driver.SessionFunctions)
            {
                // Each wrapper method gets a matching extern declaration in the nested class,
                // which the generated method body calls.
                AddPInvokeMethodDefinition(f);

                // Member methods for session functions are instance methods over the stored
                // handle; the generator decides the exact shape from the function and options.
                var memberMethod = CodeDomGenerator.CreateMemberMethod(f, generatorOptions);
                driverClass.Members.Add(memberMethod);

                // Comments are attached after the method exists, so each doc comment goes onto the
                // method it describes.
                if (generatorOptions.GenerateComments)
                {
                    commentGenerator.PopulateMethodComments(memberMethod.Comments, f, generatorOptions.RemoveHtmlTagsFromComments);
                }
            }

            // Non-session functions follow the same steps: a P/Invoke declaration, a wrapper
            // method and optional comments.
            foreach (DriverFunction f in _driver.NoSessionFunctions)
            {
                AddPInvokeMethodDefinition(f);

                CodeMemberMethod method = CodeDomGenerator.CreateMemberMethod(f, generatorOptions);
                driverClass.Members.Add(method);

                if (generatorOptions.GenerateComments)
                {
                    commentGenerator.PopulateMethodComments(method.Comments, f, generatorOptions.RemoveHtmlTagsFromComments);
                }
            }

            // Check for Close.  If we have just one session function and no close
            // we don't need to implement IDispose
            if (_driver.Close != null)
            {
                // Close has no public wrapper of its own here. Only its extern declaration is
                // added, for use by the Dispose members below.
                AddPInvokeMethodDefinition(_driver.Close);
                // IDisposable is added only when a close function exists; without one the class
                // has no dispose pattern and no finalizer.
                driverClass.BaseTypes.Add(new CodeTypeReference(typeof(IDisposable)));

                driverClass.Members.Add(CodeDomGenerator.GenerateDisposeNoArguments());
                driverClass.Members.Add(CodeDomGenerator.GenerateDisposeWithBoolArgument());
                // The finalizer syntax differs between C# and VB, so it comes from the language
                // generator rather than the shared CodeDomGenerator.
                driverClass.Members.Add(_languageGenerator.GenerateDisposingFinalizer(driverClass.Name));

                // Its name comes from DisposedReference, so the generated Dispose and constructor
                // code that reads or writes the flag binds to this field.
                var disposedVariable = new CodeMemberField(typeof(bool), CodeDomGenerator.DisposedReference.FieldName);
                // The flag starts as true when the object is created.
                disposedVariable.InitExpression = new CodePrimitiveExpression(true);
                disposedVariable.Attributes = MemberAttributes.Private;
                driverClass.Members.Add(disposedVariable);
            }
            // Error functions get extern declarations only. They are called from the ThrowError
            // body built at construction of _pInvoke, so their declarations must exist in the same
            // nested class.
            if (_driver.ErrorMessage != null)
            {
                AddPInvokeMethodDefinition(_driver.ErrorMessage);
            }
            // Get and set attribute functions have no wrapper methods here. Their extern
            // declarations support the attribute accessors produced elsewhere, such as by the IVI
            // generator below.
            foreach (DriverFunction f in _driver.GetAttributeFunctions)
            {
                AddPInvokeMethodDefinition(f);
            }
            foreach (DriverFunction f in _driver.SetAttributeFunctions)
            {
                AddPInvokeMethodDefinition(f);
            }
            // GetError and GetErrorInfo are declared when present, matching the branch
            // CreateThrowError chose.
            if (_driver.GetError != null)
            {
                AddPInvokeMethodDefinition(_driver.GetError);
            }
            if (_driver.GetErrorInfo != null)
            {
                AddPInvokeMethodDefinition(_driver.GetErrorInfo);
            }
            // The P/Invoke class is attached last among the class members, after every extern
            // declaration has been added to it.
            driverClass.Members.Add(_pInvoke);

            // Create a separate class with constants in it
            AddConstants(driverNamespace);

            // Create the WfmInfo structure if needed
            if (_driver.UsesWfmInfo)
            {
                // The struct is named from the class name so that each generated driver gets its
                // own WfmInfo type.
                driverNamespace.Types.Add(CodeDomGenerator.CreateWfmInfoStruct(generatorOptions.ClassName));
            }

            // Add generated code for IVI AttributeId properties
            if (_driver.LooksLikeIviDriver)
            {
                var codeGenerator = new IviCodeDomGenerator(_driver, _generatorOptions, _languageGenerator);
                codeGenerator.GenerateAttributes(driverNamespace, driverClass);
            }

            // The unit holds one namespace containing the wrapper class, plus the constants class,
            // WfmInfo struct and IVI types when they were added.
            return unit;
        }

        /// <summary>
        /// Returns the parameters without a session for a given function.
        /// </summary>
        /// <param name="function">Function.</param>
        /// <returns>A list of all the parameters in the driver function, not including Session.</returns>
        private static List<Parameter> GetNonSessionParameters(DriverFunction function)
        {
            // Parameters are compared by reference against SessionParameter, so only that exact
            // object is dropped.
            ParameterCheck.ValidateNotNull(function, "function");

            // Sized to the full count because at most one parameter, the session, is removed.
            var nonSessionParameters = new List<Parameter>(function.Parameters.Count);
            foreach (Parameter parameter in function.Parameters)
            {
                // When a function has no session parameter, SessionParameter cannot match any
                // parameter and the whole list is returned.
                if (parameter != function.SessionParameter)
                {
                    nonSessionParameters.Add(parameter);
                }
            }

            return nonSessionParameters;
        }

        /// <summary>
        /// Determines whether the two lists of parameters are the same.
        /// </summary>
        /// <param name="a">Parameter 1.</param>
        /// <param name="b">Parameter 2.</param>
        /// <returns>True if the two lists of parameters are the same.</returns>
        private static bool IdenticalArguments(List<Parameter> a, List<Parameter> b)
        {
            // Both lists must be non-null.
            ParameterCheck.ValidateNotNull<Parameter>(a, "a");
            ParameterCheck.ValidateNotNull<Parameter>(b, "b");

            // Lists of different lengths can never produce identical signatures, so the loop is
            // skipped.
            if (a.Count != b.Count)
            {
                return false;
            }

            // Comparison is positional. (int in, string in) and (string in, int in) differ even
            // though they hold the same types.
            for (int i = 0; i < a.Count; i++)
            {
                // Ignore modifiers, array flag, default value.
                if ((a[i].Type != b[i].Type) ||
                    (a[i].Direction != b[i].Direction))
                {
                    // The first mismatch in type or direction ends the comparison.
                    return false;
                }
            }

            // Two empty lists count as identical, so two constructor functions that take only a
            // session parameter conflict.
            return true;
        }

        /// <summary>
        /// Returns true if two constructors' method signatures are identical after ignoring the session parameters.
        /// </summary>
        private bool ConstructorArgsConflict()
        {
            // Holds the non-session parameter list of each constructor seen so far. Each new list
            // is compared against all of them, which takes quadratic time in the number of
            // constructors.
            var parameterLists = new ArrayList(_driver.Constructors.Count);

            // Example: Init(session, string resource) and InitWithReset(session, string name) both
            // reduce to (string in), so the second one returns true.
            foreach (DriverFunction constructorFunction in _driver.Constructors)
            {
                var argumentList = GetNonSessionParameters(constructorFunction);
                foreach (List<Parameter> otherParameterList in parameterLists)
                {
                    // Returns on the first match; later constructors are not examined.
                    if (IdenticalArguments(otherParameterList, argumentList))
                    {
                        // Found some identical constructor arg lists
                        return true;
                    }
                }
                // A list is recorded only after it has been compared with the earlier ones, so a
                // list is never compared with itself.
                parameterLists.Add(argumentList);
            }
            // With zero or one constructor this is always false.
            return false;
        }

        /// <summary>
        /// Generates the static creation methods for session creation methods with the same parameters.
        /// </summary>
        private void GenerateStaticCreationMethods(CodeTypeDeclaration driverClass, GeneratorOptions generatorOptions)
        {
            // Both arguments are validated before anything is added to the class.
            ParameterCheck.ValidateNotNull(driverClass, "driverClass");
            ParameterCheck.ValidateNotNull(generatorOptions, "generatorOptions");

            // Unlike GenerateConstructors, this path always emits the handle constructor, because
            // it is only reached through the conflict check in Generate.
            GenerateDefaultConstructor(driverClass, generatorOptions);
            // Generate a static constructor for each session constructor
            foreach (DriverFunction f in _driver.Constructors)
            {
                // The extern declaration is emitted before the creation method, and the session
                // parameter keeps its original type on this path.
                AddPInvokeMethodDefinition(f);

                // A static method returning a new instance avoids the overload clash that
                // identical constructor signatures would cause.
                CodeMemberMethod constructor = CodeDomGenerator.CreateStaticCreationMethod(f, generatorOptions);
                if (generatorOptions.GenerateComments)
                {
                    // Constructor-style comments are used because the method plays the role of a
                    // constructor.
                    _languageGenerator.CommentGenerator.PopulateConstructorComments(constructor.Comments, f, generatorOptions.RemoveHtmlTagsFromComments);
                }
                driverClass.Members.Add(constructor);
            }
        }

        /// <summary>
        /// Generates the constructor methods.
        /// </para>
        /// <para><b>Warning: </b>This function will modify driverClass, if this is undesirable, do not use this method.</para>
        /// <para>This function will also modify any parameter passed in with a type of ViSession within the Constructor methods.</para>
        /// </summary>
        /// <param name="driverClass">The driver class to add constructors to.</param>
        /// <param name="generatorOptions">Various code generation options.</param>
        private void GenerateConstructors(CodeTypeDeclaration driverClass, GeneratorOptions generatorOptions)
        {
            // Both arguments are validated before anything is added to the class.
            ParameterCheck.ValidateNotNull(driverClass, "driverClass");
            ParameterCheck.ValidateNotNull(generatorOptions, "generatorOptions");

            // The handle constructor is added only when there is at least one constructor
            // function.
            if (_driver.Constructors.Count > 0)
            {
                GenerateDefaultConstructor(driverClass, generatorOptions);
            }

            // Generate a constructor for each driver constructor
            foreach (DriverFunction f in _driver.Constructors)
            {
                // The session parameter becomes IntPtr before AddPInvokeMethodDefinition and
                // CreateConstructor run, so both see the new type. The driver model itself is
                // changed, and any code that later reads these parameters sees IntPtr too.
                foreach (Parameter parm in f.Parameters)
                {
                    // Matched by reference, the same rule as in GetNonSessionParameters.
                    if (parm == f.SessionParameter)
                    {
                        // IntPtrType comes from TypeManager, the same source as the session
                        // field's type.
                        parm.Type = TypeManager.IntPtrType;
                    }
                }

                // Declared after the type change, so the native signature uses IntPtr for the
                // session.
                AddPInvokeMethodDefinition(f);

                // Create the constructor method
                var constructor = CodeDomGenerator.CreateConstructor(f, generatorOptions);

                // Comments are built from the same function object, so they describe the
                // constructor's final parameters.
                if (generatorOptions.GenerateComments)
                {
                    _languageGenerator.CommentGenerator.PopulateConstructorComments(constructor.Comments, f, generatorOptions.RemoveHtmlTagsFromComments);
                }

                driverClass.Members.Add(constructor);
            }
        }

        /// <summary>
        /// Generates a public constructor which takes the session handle.
        /// </para>
        /// <para><b>Warning: </b>This function will modify driverClass, if this is undesirable, do not use this method.</para>
        /// </summary>
        /// <param name="driverClass">The driver class to add constructor to.</param>
        /// <param name="generatorOptions">Various code generation options.</param>
        private void GenerateDefaultConstructor(CodeTypeDeclaration driverClass, GeneratorOptions generatorOptions)
        {
            // The handle constructor wraps an existing session handle; its parameter name
            // "Instrument_Handle" is repeated in the comment call below.
            var constructor = CodeDomGenerator.CreateHandleConstructor();

            if (generatorOptions.GenerateComments)
            {
                // The parameter name passed here must match the one CreateHandleConstructor
                // declares, or the parameter doc comment will not line up.
                _languageGenerator.CommentGenerator.PopulateDefaultConstructorComments(constructor.Comments, Resources.InstrumentDriverHandleConstructorSummary, "Instrument_Handle",
                                                    Resources.InstrumentDriverHandleConstructorParameterSummary, generatorOptions.RemoveHtmlTagsFromComments);
            }

            driverClass.Members.Add(constructor);
        }

        /// <summary>
        /// Adds the public Handle property, with optional comments. It is called only when the
        /// driver has constructors, alongside the private session field it exposes.
        /// </summary>
        private void GenerateHandleProperty(CodeTypeDeclaration driverClass, GeneratorOptions generationOptions)
        {
            // The property shape comes from the shared generator; only the comments are
            // language-specific.
            CodeMemberProperty handleProperty = CodeDomGenerator.CreateHandleProperty();

            if (generationOptions.GenerateComments)
            {
                _languageGenerator.CommentGenerator.PopulatePropertyComments(handleProperty.Comments, Resources.HandlePropertySummary, Resources.HandlePropertyValue, generationOptions.RemoveHtmlTagsFromComments);
            }

            driverClass.Members.Add(handleProperty);
        }

        #region ConstantDefinitions
        /// <summary>
        /// Looks up an integer define in the header. It returns null when the header has no integer
        /// for the id, and callers treat that as "no value".
        /// </summary>
        internal int? GetIntValue(string id)
        {
            // An empty id is rejected before the header lookup.
            ParameterCheck.ValidateNotEmpty(id, "id");

            return _header.GetIntValue(id);
        }

        /// <summary>
        /// Same contract as GetIntValue, for a floating-point define.
        /// </summary>
        internal double? GetDoubleValue(string id)
        {
            ParameterCheck.ValidateNotEmpty(id, "id");

            return _header.GetDoubleValue(id);
        }

        /// <summary>
        /// Same contract, for a string define. A null return means absent, so callers can tell it
        /// apart from an empty string.
        /// </summary>
        internal string GetStringValue(string id)
        {
            ParameterCheck.ValidateNotEmpty(id, "id");

            return _header.GetStringValue(id);
        }

        /// <summary>
        /// Builds one public constants class per driver. For each constant, a header define takes
        /// precedence, and the value stored in the driver model is the fallback.
        /// </summary>
        private void AddConstants(CodeNamespace driverNamespace)
        {
            ParameterCheck.ValidateNotNull(driverNamespace, "driverNamespace");

            // The class is named from the class name plus "Constants", for example "DmmConstants".
            var constClass = new CodeTypeDeclaration(GeneratorOptions.ClassName + "Constants");
            constClass.Attributes = MemberAttributes.Public | MemberAttributes.Final;

            foreach (ConstantValue constant in _driver.GetConstants())
            {
                CodeMemberField field = null;
                // The header is tried first. If the symbol exists but has no value of the expected
                // type, field stays null and the model value below is used.
                if (_header.SymbolExists(constant.Name))
                {
                    field = GetConstantDeclarationFromHeader(constant);
                }
                // A constant with neither a header value nor a model value produces no field and
                // is left out.
                if (field == null && constant.Value != null)
                {
                    field = GetConstantDeclarationFromConstantValue(constant);
                }
                if (field != null)
                {
                    constClass.Members.Add(field);
                }
            }

            // An empty constants class is never emitted; the soft failure reports that no constant
            // could be resolved.
            if (constClass.Members.Count > 0)
            {
                driverNamespace.Types.Add(constClass);
            }
            else
            {
                SoftFailure.OnFailure(new NoConstantsFailure());
            }
        }

        /// <summary>
        /// Builds a public const field from the value stored in the driver model, typed by the
        /// constant's ValueType.
        /// </summary>
        private CodeMemberField GetConstantDeclarationFromConstantValue(ConstantValue constant)
        {
            ParameterCheck.ValidateNotNull(constant, "constant");

            CodeMemberField constantField;

            // The name is passed through SafeName with the driver prefix, the same rule used for
            // header constants, so both sources give the same field names.
            constantField = new CodeMemberField(constant.ValueType, SafeName.Constant(constant.Name, _driver.Prefix));
            constantField.Attributes = MemberAttributes.Const | MemberAttributes.Public;
            // CodePrimitiveExpression renders the value as a literal, so Value must be a primitive
            // or string that the code provider can emit.
            constantField.InitExpression = new CodePrimitiveExpression(constant.Value);

            return constantField;
        }

        /// <summary>
        /// Builds a public const field whose value is read from the header with the lookup that
        /// matches the constant's declared type. It returns null when the header has no such value,
        /// which makes AddConstants fall back to the model value.
        /// </summary>
        private CodeMemberField GetConstantDeclarationFromHeader(ConstantValue constant)
        {
            ParameterCheck.ValidateNotNull(constant, "constant");

            CodeMemberField constantField;

            constantField = new CodeMemberField
            {
                Type = new CodeTypeReference(constant.ValueType),
                Name = SafeName.Constant(constant.Name, _driver.Prefix),
                Attributes = MemberAttributes.Const | MemberAttributes.Public
            };

            // Type selection: double and string have their own lookups, and every other ValueType
            // is read as an int.
            if (constant.ValueType == typeof(double))
            {
                var value = GetDoubleValue(constant.Name);
                if (value == null)
                {
                    // Returning null here, not a field without a value, is what allows the caller
                    // to fall back.
                    return null;
                }
                constantField.InitExpression = new CodePrimitiveExpression(value.Value);
            }
            else if (constant.ValueType == typeof(string))
            {
                var value = GetStringValue(constant.Name);
                if (value == null)
                {
                    return null;
                }
                constantField.InitExpression = new CodePrimitiveExpression(value);
            }
            else
            {
                // For example, a bool or enum-typed ValueType is also read through GetIntValue,
                // and the int literal is emitted as its value.
                int? value = GetIntValue(constant.Name);
                if (value == null)
                {
                    return null;
                }
                constantField.InitExpression = new CodePrimitiveExpression(value.Value);
            }

            return constantField;
        }
        #endregion

        /// <summary>
        /// Appends one extern declaration to the nested P/Invoke class. _pInvoke and
        /// _languageGenerator must already be set by Generate, and the options come from the
        /// GeneratorOptions property.
        /// </summary>
        private void AddPInvokeMethodDefinition(DriverFunction method)
        {
            ParameterCheck.ValidateNotNull(method, "method");

            // The declaration syntax, such as DllImport and marshalling attributes, is
            // language-specific, so the language generator builds it.
            _pInvoke.Members.Add(_languageGenerator.GeneratePInvokeDeclaration(method, GeneratorOptions));
        }

        /// <summary>
        /// Builds the static ThrowError(handle, code) helper for the nested P/Invoke class. Its
        /// body depends on which error functions the driver has, and the generated method always
        /// ends by throwing ExternalException.
        /// </summary>
        private CodeMemberMethod CreateThrowError()
        {
            var ThrowError = new CodeMemberMethod();
            ThrowError.Name = "ThrowError";
            ThrowError.Attributes = MemberAttributes.Static | MemberAttributes.Public;
            ThrowError.ReturnType = new CodeTypeReference(typeof(int));
            // The handle is typed as the session type, the same type as the wrapper's session
            // field.
            ThrowError.Parameters.Add(new CodeParameterDeclarationExpression(TypeManager.SessionType, "handle"));
            ThrowError.Parameters.Add(new CodeParameterDeclarationExpression(typeof(int), "code"));

            var handleParam = new CodeArgumentReferenceExpression("handle");

            // Priority order: GetError first, then GetErrorInfo with an error-message function,
            // then the error-message function alone, then an empty message. Example: with only
            // ErrorMessage present, the third branch is taken.
            if (_driver.GetError != null)
            {
                PopulateThrowErrorWithGetError(ThrowError, handleParam);
            }
            else if (_driver.GetErrorInfo != null &&
                     _driver.ErrorMessage != null)
            {
                PopulateThrowErrorWithGetErrorInfo(ThrowError, handleParam);
            }
            else if (_driver.ErrorMessage != null)
            {
                PopulateThrowErrorWithErrorMessage(ThrowError, handleParam);
            }
            else
            {
                PopulateThrowErrorWithEmptyString(ThrowError);
            }

            // The method declares an int return type, but each body ends with a throw.
            return ThrowError;
        }

        /// <summary>
        /// Builds a body that reads primary and secondary codes and an elaboration string via
        /// GetErrorInfo, looks up the text for each nonzero code, and joins them into one message.
        /// It then throws ExternalException with that message and the primary code.
        /// </summary>
        private static void PopulateThrowErrorWithGetErrorInfo(CodeMemberMethod ThrowError, CodeArgumentReferenceExpression handleParam)
        {
            ParameterCheck.ValidateNotNull(ThrowError, "ThrowError");
            ParameterCheck.ValidateNotNull(handleParam, "handleParam");

            // The generated conditions compare each code, and the elaboration length, against zero
            // with inequality.
            const CodeBinaryOperatorType inequality = CodeBinaryOperatorType.IdentityInequality;
            var zero = new CodePrimitiveExpression(0);
            const string primaryErrorString = "primary";
            const string secondaryErrorString = "secondary";
            const string elaborationString = "elab";
            const string totalString = "total";
            const string msgString = "msg";

            // The error-message function is referenced here by the fixed name "error_message".
            CodeMethodReferenceExpression getErrorMessageRef = CodeDomGenerator.PInvokeMethodReferenceExpression("error_message");
            CodeMethodReferenceExpression getErrorInfoRef = CodeDomGenerator.PInvokeMethodReferenceExpression("GetErrorInfo");

            var primaryErrorCode = new CodeVariableDeclarationStatement(typeof(int), primaryErrorString, zero);
            var secondaryErrorCode = new CodeVariableDeclarationStatement(typeof(int), secondaryErrorString, zero);
            var elabString = new CodeVariableDeclarationStatement(typeof(StringBuilder), elaborationString);
            // The elaboration buffer is allocated with capacity 256 before GetErrorInfo writes
            // into it.
            elabString.InitExpression = new CodeObjectCreateExpression(typeof(StringBuilder), new CodePrimitiveExpression(256));
            var msgStringBuilder = new CodeVariableDeclarationStatement(typeof(StringBuilder), msgString);
            // A 256-capacity message buffer is declared inside each code branch that needs it.
            msgStringBuilder.InitExpression = new CodeObjectCreateExpression(typeof(StringBuilder), new CodePrimitiveExpression(256));
            var totalErrorString = new CodeVariableDeclarationStatement(typeof(StringBuilder), totalString);
            // The total message starts empty; each branch below appends its own line.
            totalErrorString.InitExpression = new CodeObjectCreateExpression(typeof(StringBuilder));

            var primaryErrorCodeReference = new CodeVariableReferenceExpression(primaryErrorString);
            var secondaryErrorCodeReference = new CodeVariableReferenceExpression(secondaryErrorString);
            var elabStringReference = new CodeVariableReferenceExpression(elaborationString);
            var totalStringReference = new CodeVariableReferenceExpression(totalString);
            var msgStringBuilderReference = new CodeVariableReferenceExpression(msgString);

            var totalErrorMessageInvoke = new CodeMethodInvokeExpression(totalStringReference, "ToString");
            // Primary and secondary are handled independently: both can add a line, or neither
            // can.
            var primaryIfCondition =
                new CodeConditionStatement(
                    new CodeBinaryOperatorExpression(primaryErrorCodeReference, inequality, zero));
            var secondaryIfCondition =
                new CodeConditionStatement(
                    new CodeBinaryOperatorExpression(secondaryErrorCodeReference, inequality, zero));
            // Elaboration is appended only when the buffer is non-empty after GetErrorInfo.
            var elabStringNullOrEmptyCondition =
                new CodeConditionStatement(
                    new CodeBinaryOperatorExpression(
                        new CodePropertyReferenceExpression(elabStringReference, "Length"), inequality, zero));

            // The exception carries the primary code from GetErrorInfo, not the code argument
            // passed to ThrowError.
            var throwException = new CodeThrowExceptionStatement(
                new CodeObjectCreateExpression(typeof(ExternalException), totalErrorMessageInvoke,
                    primaryErrorCodeReference));

            // The same msg declaration object is placed in both branches. Each branch is its own
            // block, so the generated code declares msg once per block.
            primaryIfCondition.TrueStatements.Add(msgStringBuilder);
            primaryIfCondition.TrueStatements.Add(new CodeMethodInvokeExpression(getErrorMessageRef, handleParam,
                primaryErrorCodeReference, msgStringBuilderReference));
            // Example: primary code 16 with message "Timeout" appends "Primary Error: 10 Timeout"
            // and a newline, because {0:x} formats the code in hexadecimal.
            primaryIfCondition.TrueStatements.Add(new CodeMethodInvokeExpression(totalStringReference, "AppendFormat",
                new CodePrimitiveExpression("Primary Error: {0:x} {1}\n"), primaryErrorCodeReference,
                msgStringBuilderReference));

            secondaryIfCondition.TrueStatements.Add(msgStringBuilder);
            secondaryIfCondition.TrueStatements.Add(new CodeMethodInvokeExpression(getErrorMessageRef, handleParam,
                secondaryErrorCodeReference, msgStringBuilderReference));
            secondaryIfCondition.TrueStatements.Add(new CodeMethodInvokeExpression(totalStringReference, "AppendFormat",
                new CodePrimitiveExpression("Secondary Error: {0:x} {1}\n"), secondaryErrorCodeReference,
                msgStringBuilderReference));

            // No newline is added after the elaboration, so it is the last line of the message.
            elabStringNullOrEmptyCondition.TrueStatements.Add(new CodeMethodInvokeExpression(totalStringReference,
                "AppendFormat", new CodePrimitiveExpression("Elaboration: {0}"), elabStringReference));

            // Locals are declared before the GetErrorInfo call, which fills the two codes through
            // out arguments and the elaboration through the StringBuilder.
            ThrowError.Statements.Add(primaryErrorCode);
            ThrowError.Statements.Add(secondaryErrorCode);
            ThrowError.Statements.Add(elabString);
            ThrowError.Statements.Add(totalErrorString);
            // GetErrorInfo must run before the conditions below, since they read the values it
            // writes.
            ThrowError.Statements.Add(new CodeMethodInvokeExpression(getErrorInfoRef, handleParam,
                new CodeDirectionExpression(FieldDirection.Out, primaryErrorCodeReference),
                new CodeDirectionExpression(FieldDirection.Out, secondaryErrorCodeReference),
                elabStringReference));
            ThrowError.Statements.Add(primaryIfCondition);
            ThrowError.Statements.Add(secondaryIfCondition);
            ThrowError.Statements.Add(elabStringNullOrEmptyCondition);
            ThrowError.Statements.Add(throwException);

        }

        /// <summary>
        /// Builds a body that queries the error text with GetError in two calls: one to learn the
        /// buffer size, one to fill the buffer. It then throws ExternalException with that text and
        /// the code argument.
        /// </summary>
        private static void PopulateThrowErrorWithGetError(CodeMemberMethod ThrowError, CodeArgumentReferenceExpression handleParam)
        {
            ParameterCheck.ValidateNotNull(ThrowError, "ThrowError");
            ParameterCheck.ValidateNotNull(handleParam, "handleParam");

            const CodeBinaryOperatorType greaterThanOrEqual = CodeBinaryOperatorType.GreaterThanOrEqual;
            var zero = new CodePrimitiveExpression(0);
            var nullReference = new CodePrimitiveExpression(null);

            var msgStringBuilderReference = new CodeVariableReferenceExpression("msg");
            var statusReference = new CodeVariableReferenceExpression("status");
            var sizeReference = new CodeVariableReferenceExpression("size");

            CodeMethodReferenceExpression getErrorRef = CodeDomGenerator.PInvokeMethodReferenceExpression("GetError");

            // The same out-status expression is used in both calls, so status is overwritten by
            // the second call.
            var statusAsOutputParameter = new CodeDirectionExpression(FieldDirection.Out, statusReference);

            // First call: a size of 0 and a null buffer make GetError return the needed size
            // rather than write text.
            var getErrorSize = new CodeMethodInvokeExpression(getErrorRef, handleParam, statusAsOutputParameter, zero, nullReference);
            var getErrorString = new CodeMethodInvokeExpression(getErrorRef, handleParam, statusAsOutputParameter, sizeReference, msgStringBuilderReference);

            var statusDeclaration = new CodeVariableDeclarationStatement(typeof(int), statusReference.VariableName);
            // size is initialized from the first call, so the query runs as part of the
            // declaration.
            var sizeDeclaration = new CodeVariableDeclarationStatement(typeof(int), sizeReference.VariableName, getErrorSize);

            var newStringBuilder = new CodeObjectCreateExpression(typeof(StringBuilder));
            var msgDeclaration = new CodeVariableDeclarationStatement(typeof(StringBuilder), msgStringBuilderReference.VariableName, newStringBuilder);

            // The second call is made only when the size query returned zero or more; a negative
            // result leaves msg empty.
            var condition = new CodeBinaryOperatorExpression(sizeReference, greaterThanOrEqual, zero);
            // Example: a returned size of 40 sets Capacity to 40, then GetError is called again
            // with size 40 to fill msg.
            var assign = new CodeAssignStatement(new CodePropertyReferenceExpression(msgStringBuilderReference, "Capacity"), sizeReference);

            var ifStatement = new CodeConditionStatement(condition, assign, new CodeExpressionStatement(getErrorString));

            var toStringInvoke = new CodeMethodInvokeExpression(msgStringBuilderReference, "ToString");
            // The thrown code is the original code argument; the status from GetError is not used
            // in the exception.
            var throwException = new CodeThrowExceptionStatement(new CodeObjectCreateExpression(typeof(ExternalException), toStringInvoke, new CodeArgumentReferenceExpression("code")));

            // Order matters: status must be declared before the size query, because that query
            // writes status through an out argument.
            ThrowError.Statements.Add(statusDeclaration);
            ThrowError.Statements.Add(sizeDeclaration);
            ThrowError.Statements.Add(msgDeclaration);
            ThrowError.Statements.Add(ifStatement);
            ThrowError.Statements.Add(throwException);
        }

        /// <summary>
        /// Builds a body that fills a 256-capacity buffer with the error-message function's text
        /// for the given code, then throws ExternalException with that text and the code.
        /// </summary>
        private void PopulateThrowErrorWithErrorMessage(CodeMemberMethod ThrowError, CodeArgumentReferenceExpression handleParam)
        {
            ParameterCheck.ValidateNotNull(ThrowError, "ThrowError");
            ParameterCheck.ValidateNotNull(handleParam, "handleParam");

            // Unlike the GetErrorInfo body, this one references the function by the driver's own
            // name for it.
            CodeMethodReferenceExpression getErrorMessageRef = CodeDomGenerator.PInvokeMethodReferenceExpression(_driver.ErrorMessage.Name);

            var msgStringBufferReference = new CodeVariableReferenceExpression("msg");
            var codeReference = new CodeArgumentReferenceExpression("code");

            // accesses the msg output param from the error_message invocation
            var getErrorString = new CodeMethodInvokeExpression(getErrorMessageRef, handleParam, codeReference, msgStringBufferReference);

            // The buffer has capacity 256, and the native function writes the message into it.
            var newStringBuilder = new CodeObjectCreateExpression(typeof(StringBuilder), new CodePrimitiveExpression(256));
            var msgDeclaration = new CodeVariableDeclarationStatement(typeof(StringBuilder), msgStringBufferReference.VariableName, newStringBuilder);

            var toStringInvoke = new CodeMethodInvokeExpression(msgStringBufferReference, "ToString");
            var throwException = new CodeThrowExceptionStatement(new CodeObjectCreateExpression(typeof(ExternalException), toStringInvoke, new CodeArgumentReferenceExpression("code")));

            // The buffer must be declared before the call that fills it, and the throw comes last.
            ThrowError.Statements.Add(msgDeclaration);
            ThrowError.Statements.Add(getErrorString);
            ThrowError.Statements.Add(throwException);
        }

        /// <summary>
        /// Fallback body used when the driver has no error functions: it throws ExternalException
        /// with an empty message and the original code.
        /// </summary>
        private static void PopulateThrowErrorWithEmptyString(CodeMemberMethod throwError)
        {
            ParameterCheck.ValidateNotNull(throwError, "throwError");

            var codeReference = new CodeArgumentReferenceExpression("code");
            var emptyString = new CodePrimitiveExpression(string.Empty);

            var throwException = new CodeThrowExceptionStatement(new CodeObjectCreateExpression(typeof(ExternalException), emptyString, codeReference));
            throwError.Statements.Add(throwException);
        }

        // Data members
        GeneratorOptions _generatorOptions;
        /// <summary>
        /// Chosen per Generate call by PickLanguageGenerator and used for P/Invoke declarations,
        /// comments and the finalizer.
        /// </summary>
        ILanguageSpecificGenerator _languageGenerator;
        /// <summary>
        /// The nested P/Invoke class under construction. It is created in Generate before any
        /// AddPInvokeMethodDefinition call and added to the wrapper class once all declarations are
        /// in.
        /// </summary>
        CodeTypeDeclaration _pInvoke;
        /// <summary>
        /// The driver model is read throughout, and GenerateConstructors changes the session
        /// parameter types of its constructor functions.
        /// </summary>
        Driver _driver;
        /// <summary>
        /// Taken from the driver in the constructor and used for version defines and constant
        /// lookups.
        /// </summary>
        HeaderFile _header;


        /// <summary>
        /// Exposes the options stored by the latest Generate call; it is null until Generate has
        /// run.
        /// </summary>
        protected GeneratorOptions GeneratorOptions
        {
            get
            {
                return _generatorOptions;
            }
        }
    }
}
