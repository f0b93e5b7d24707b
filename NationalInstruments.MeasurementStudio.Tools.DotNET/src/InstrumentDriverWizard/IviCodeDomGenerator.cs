/*
 * Generates CodeDom for a driver class: a public enum of attribute IDs, read from the driver's sub
 * file and header file, plus typed Get/Set attribute wrapper methods that call native PInvoke
 * functions. GenerateAttributes is the entry point. It builds the enum first, and that step also
 * sets _useSession when an included attribute has the session type. Only after that are the lazily
 * built getter and setter type lists walked, so Use already sees the flag. Each type that Use
 * accepts gets two methods: one taking a repeated-capability string, which calls the PInvoke
 * through a tested expression, and an overload without it that forwards an empty string.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Handles CodeDom generation for driver-specific Pinvoke and Get/Set attribute methods.
    /// </summary>
    internal class IviCodeDomGenerator
    {
        #region Private Types
        /// <summary>
        /// Pairs a managed type with the type used for the native call and two names. NetName
        /// suffixes the generated method name (for example "GetInt32"), and VisaName suffixes the
        /// PInvoke name (for example "GetAttributeViInt32"). MarshalType differs from Type only for
        /// the boolean entries, which marshal as UInt16.
        /// </summary>
        private class TypeInfo
        {
            #region Private Member Variables

            /// <summary>
            /// When false, Use accepts this entry only if it is the session type and the driver has
            /// a session-typed attribute; in the lists built below only the session entries are
            /// created with false.
            /// </summary>
            private bool _normallyUsed;
            private string _visaName;
            private string _netName;
            private Type _type;
            private Type _marshalType;

            #endregion

            #region Public Constructors

            /// <summary>
            /// Convenience form for types that marshal as themselves; the chained constructor runs
            /// first and already applies the same checks.
            /// </summary>
            public TypeInfo(Type type, string netName, string visaName, bool normallyUsed)
                : this(type, type, netName, visaName, normallyUsed)
            {
                ParameterCheck.ValidateNotNull(type, "type");
                ParameterCheck.ValidateNotEmpty(netName, "netName");
                ParameterCheck.ValidateNotEmpty(visaName, "visaName");
                ParameterCheck.ValidateBool(normallyUsed, "normallyUsed");
            }

            public TypeInfo(Type type, Type marshalType, string netName, string visaName, bool normallyUsed)
            {
                ParameterCheck.ValidateNotNull(type, "type");
                ParameterCheck.ValidateNotNull(marshalType, "marshalType");
                ParameterCheck.ValidateNotEmpty(netName, "netName");
                ParameterCheck.ValidateNotEmpty(visaName, "visaName");
                ParameterCheck.ValidateBool(normallyUsed, "normallyUsed");

                // Assigning through the properties runs each setter's validation again.
                this.Type = type;
                this.MarshalType = marshalType;
                this.NetName = netName;
                this.VisaName = visaName;
                this.NormallyUsed = normallyUsed;
            }

            #endregion

            #region Public Properties
            /// <summary>
            /// These checks compare Type, not MarshalType, so the boolean entry whose MarshalType
            /// is UInt16 still reports IsBool.
            /// </summary>
            public bool IsInt { get { return this.Type == typeof(int); } }
            public bool IsInt64 { get { return this.Type == typeof(Int64); } }
            public bool IsDouble { get { return this.Type == typeof(double); } }
            public bool IsBool { get { return this.Type == typeof(bool); } }
            public bool IsString { get { return this.Type == typeof(string); } }
            /// <summary>
            /// Use relies on this comparison against TypeManager.SessionType to let session entries
            /// through.
            /// </summary>
            public bool IsSession { get { return this.Type == TypeManager.SessionType; } }
            public Type Type { get { return _type; } set { ParameterCheck.ValidateNotNull(value, "value"); _type = value; } }
            public Type MarshalType { get { return _marshalType; } set { ParameterCheck.ValidateNotNull(value, "value"); _marshalType = value; } }
            public string NetName { get { return _netName; } set { ParameterCheck.ValidateNotEmpty(value, "value"); _netName = value; } }
            public string VisaName { get { return _visaName; } set { ParameterCheck.ValidateNotEmpty(value, "value"); _visaName = value; } }
            public bool NormallyUsed { get { return _normallyUsed; } set { ParameterCheck.ValidateBool(value, "value"); _normallyUsed = value; } }
            #endregion
        }
        #endregion

        #region Private Member Variables

        /// <summary>
        /// Both lists stay null until the GetterTypeInfos or SetterTypeInfos property is first
        /// read; after that the cached list is reused.
        /// </summary>
        private List<TypeInfo> _getterTypeInfos;
        private List<TypeInfo> _setterTypeInfos;
        private Driver _driver;
        private ILanguageSpecificGenerator _languageGenerator;
        private GeneratorOptions _generatorOptions;
        /// <summary>
        /// Stays false until AddAttributeIdEnum includes an attribute whose inherent type is the
        /// session type; Use reads it, so the enum must be built before the methods.
        /// </summary>
        private bool _useSession;

        /// <summary>
        /// These static CodeDom objects are shared by every generated method. repCapParam refers to
        /// the declared parameter by name, and "val" serves as the setter parameter name and as the
        /// getter's local variable name, so renaming one side means renaming the other.
        /// </summary>
        private static CodeParameterDeclarationExpression repCapParamDeclare = new CodeParameterDeclarationExpression(typeof(string), "repeatedCapabilityOrChannel");
        private static CodeArgumentReferenceExpression repCapParam = new CodeArgumentReferenceExpression(repCapParamDeclare.Name);
        private static CodeArgumentReferenceExpression valParam = new CodeArgumentReferenceExpression("val");
        private static CodePrimitiveExpression emptyString = new CodePrimitiveExpression(string.Empty);
        /// <summary>
        /// Argument references to the enum-typed parameter are rebuilt from this string, so it must
        /// match the declaration made in AddGetSetAttributeMethods.
        /// </summary>
        private const string propertyParamName = "propertyId";

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IviCodeDomGenerator"/> class.
        /// </summary>
        /// <param name="driver">The selected driver.</param>
        /// <param name="generatorOptions">The generator options.</param>
        /// <param name="languageGenerator">Language generator.</param>
        public IviCodeDomGenerator(Driver driver, GeneratorOptions generatorOptions, ILanguageSpecificGenerator languageGenerator)
        {
            // The constructor only stores its arguments; nothing is generated until
            // GenerateAttributes is called.
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(generatorOptions, "generatorOptions");
            ParameterCheck.ValidateNotNull(languageGenerator, "languageGenerator");

            _generatorOptions = generatorOptions;
            _driver = driver;
            _languageGenerator = languageGenerator;
        }

        #endregion

        #region Private AttributeGeneration Methods

        /// <summary>
        /// Adds the enumeration.
        /// </summary>
        /// <param name="codeNamespace">The code namespace.</param>
        /// <param name="propertiesEnumName">Name of the properties enum.</param>
        /// <returns></returns>
        private bool AddAttributeIdEnum(CodeNamespace codeNamespace, string propertiesEnumName)
        {
            ParameterCheck.ValidateNotNull(codeNamespace, "codeNamespace");
            ParameterCheck.ValidateNotEmpty(propertiesEnumName, "propertiesEnumName");

            // No IDs can be resolved without both files. Returning false makes GenerateAttributes
            // skip the methods, and no soft failure is reported on this path.
            if (_driver.SubFile == null || _driver.HeaderFile == null)
            {
                return false;
            }

            CodeTypeDeclaration enumeration = new CodeTypeDeclaration(propertiesEnumName);
            enumeration.Attributes = MemberAttributes.Public;
            enumeration.IsEnum = true;

            foreach (AttributeDescription attribute in _driver.SubFile.Attributes)
            {
                // Attributes that can be neither read nor written get no enum member.
                if (attribute.CanGet || attribute.CanSet)
                {
                    // The ID is looked up in the header by the attribute's CodeName. Attributes
                    // the header does not resolve are left out without notice. If the name
                    // resolves to 1250003, the field gets that number as its initializer.
                    int? attributenumber = _driver.HeaderFile.GetIntValue(attribute.CodeName);
                    if (attributenumber != null)
                    {
                        // The flag is set only for attributes that actually get an enum member, so
                        // a session attribute missing from the header does not enable the session
                        // methods.
                        if (attribute.InherentType == TypeManager.SessionType)
                        {
                            _useSession = true;
                        }
                        CodeMemberField field = new CodeMemberField();
                        field.Name = SafeName.AttributeId(attribute.CodeName, _generatorOptions.ClassName);
                        field.InitExpression = new CodePrimitiveExpression(attributenumber.Value);
                        _languageGenerator.CommentGenerator.PopulatePropertyComments(field.Comments, attribute, _generatorOptions.RemoveHtmlTagsFromComments);
                        enumeration.Members.Add(field);
                    }
                }
            }

            // An empty enum is not added to the namespace. A soft failure is reported and false is
            // returned, so no Get/Set methods are generated either.
            if (enumeration.Members.Count > 0)
            {
                codeNamespace.Types.Add(enumeration);
                return true;
            }
            else
            {
                SoftFailure.OnFailure(new NoAttributesFailure());
                return false;
            }
        }

        /// <summary>
        /// Makes the set attribute expression for the given typeInfo.
        /// </summary>
        /// <param name="typeInfo">The type info.</param>
        /// <returns></returns>
        private static CodeMethodInvokeExpression MakeSetAttributePInvoke(TypeInfo typeInfo)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");

            // Builds the call "SetAttribute" + VisaName, for example SetAttributeViReal64, with
            // the arguments session handle, repeated-capability string, property ID and value, in
            // that order.
            CodeMethodInvokeExpression invokeExpr = CodeDomGenerator.PInvokeMethodInvokeExpression("SetAttribute" + typeInfo.VisaName);
            invokeExpr.Parameters.Add(CodeDomGenerator.HandleReference);
            invokeExpr.Parameters.Add(repCapParam);
            // The enum-typed parameter is cast to int for the native call.
            invokeExpr.Parameters.Add(new CodeCastExpression(typeof(int), new CodeArgumentReferenceExpression(propertyParamName)));

            // A bool value goes through Convert.ToUInt16 (true gives 1, false gives 0) to match
            // the UInt16 marshal type. Every other type is passed unchanged.
            if (typeInfo.IsBool)
            {
                invokeExpr.Parameters.Add(new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(System.Convert)), "ToUInt16", new CodeExpression[] { valParam }));
            }
            else
            {
                invokeExpr.Parameters.Add(valParam);
            }
            return invokeExpr;
        }

        /// <summary>
        /// Makes the Get Attribute method with no repcap parameter.
        /// </summary>
        /// <param name="typeInfo">The type info.</param>
        /// <param name="propertyParamDeclare">The property param declare.</param>
        /// <param name="options">The options.</param>
        /// <returns></returns>
        private static CodeMemberMethod MakeGetAttributeCallNoRepCap(TypeInfo typeInfo, CodeParameterDeclarationExpression propertyParamDeclare, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");
            ParameterCheck.ValidateNotNull(propertyParamDeclare, "propertyParamDeclare");
            ParameterCheck.ValidateNotNull(options, "options");

            // This overload has the same name as the repeated-capability getter and differs only
            // by parameter count. Its body is return this.GetX(propertyId, ""), which resolves to
            // the two-argument overload and does not call itself.
            CodeMemberMethod getAttribute = new CodeMemberMethod();
            getAttribute.Attributes = MemberAttributes.Public | MemberAttributes.Final;

            getAttribute.Name = "Get" + typeInfo.NetName;
            getAttribute.ReturnType = CodeDomGenerator.GetCodeTypeReference(typeInfo.Type, options);
            getAttribute.Parameters.Add(propertyParamDeclare);

            getAttribute.Statements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), getAttribute.Name, new CodeArgumentReferenceExpression(propertyParamName), emptyString)));

            return getAttribute;
        }

        /// <summary>
        /// Makes the Set Attribute method with no repcap parameter.
        /// </summary>
        /// <param name="typeInfo">The type info.</param>
        /// <param name="propertyParamDeclare">The property param declare.</param>
        /// <returns></returns>
        private static CodeMemberMethod MakeSetAttributeCallNoRepCap(TypeInfo typeInfo, CodeParameterDeclarationExpression propertyParamDeclare)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");
            ParameterCheck.ValidateNotNull(propertyParamDeclare, "propertyParamDeclare");

            // Builds the setter overload without a repeated-capability parameter. It forwards
            // propertyId, an empty string and val, in that order, to the three-argument SetX
            // overload.
            CodeMemberMethod getAttribute = new CodeMemberMethod();
            getAttribute.Attributes = MemberAttributes.Public | MemberAttributes.Final;

            getAttribute.Name = "Set" + typeInfo.NetName;
            getAttribute.Parameters.Add(propertyParamDeclare);
            // The value parameter uses the managed type (bool for ViBoolean); any conversion to
            // the marshal type happens in the overload this one forwards to.
            getAttribute.Parameters.Add(new CodeParameterDeclarationExpression(typeInfo.Type, valParam.ParameterName));

            getAttribute.Statements.Add(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), getAttribute.Name,
                                                                       new CodeArgumentReferenceExpression(propertyParamName), emptyString, valParam));

            return getAttribute;
        }

        /// <summary>
        /// Makes the set attribute expression for the given typeInfo.
        /// </summary>
        /// <param name="typeInfo">The type info.</param>
        /// <param name="propertyParamDeclare">The parameter delclaration expression.</param>
        /// <returns></returns>
        private static CodeMemberMethod MakeSetAttributeCall(TypeInfo typeInfo, CodeParameterDeclarationExpression propertyParamDeclare)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");
            ParameterCheck.ValidateNotNull(propertyParamDeclare, "propertyParamDeclare");

            CodeMemberMethod setAttribute = new CodeMemberMethod();
            setAttribute.Attributes = MemberAttributes.Public | MemberAttributes.Final;

            setAttribute.Name = "Set" + typeInfo.NetName;
            setAttribute.Parameters.Add(propertyParamDeclare);
            // Parameter order is propertyId, repeatedCapabilityOrChannel, val; the forwarding
            // overload passes its arguments in this same order.
            setAttribute.Parameters.Add(repCapParamDeclare);           
            setAttribute.Parameters.Add(new CodeParameterDeclarationExpression(typeInfo.Type, valParam.ParameterName));

            // The PInvoke expression is wrapped by CodeDomGenerator.MakeTestedExpression together
            // with this method, and that single statement is the whole setter body.
            setAttribute.Statements.Add(CodeDomGenerator.MakeTestedExpression(setAttribute, MakeSetAttributePInvoke(typeInfo)));

            return setAttribute;
        }

        /// <summary>
        /// Makes the get attribute expression for the given type
        /// </summary>
        /// <param name="typeInfo">The type info.</param>
        /// <param name="propertyParamDeclare">The property param declare.</param>
        /// <param name="options">The options.</param>
        /// <returns></returns>
        private static CodeMemberMethod MakeGetAttributeCall(TypeInfo typeInfo, CodeParameterDeclarationExpression propertyParamDeclare, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");
            ParameterCheck.ValidateNotNull(propertyParamDeclare, "propertyParamDeclare");
            ParameterCheck.ValidateNotNull(options, "options");

            CodeMemberMethod getAttribute = new CodeMemberMethod();

            // The return type comes from CodeDomGenerator.GetCodeTypeReference using the options,
            // so it follows the managed Type and not MarshalType.
            getAttribute.ReturnType = CodeDomGenerator.GetCodeTypeReference(typeInfo.Type, options);
            
            getAttribute.Attributes = MemberAttributes.Public | MemberAttributes.Final;

            getAttribute.Name = "Get" + typeInfo.NetName;
            getAttribute.Parameters.Add(propertyParamDeclare);
            getAttribute.Parameters.Add(repCapParamDeclare);

            // Strings use a two-call buffer protocol. Every other type uses one call with an out
            // parameter.
            if (typeInfo.IsString)
            {
                PopulateGetAttributeString(getAttribute, typeInfo);
            }
            else
            {
                // The local is declared with MarshalType, so a boolean getter declares a UInt16
                // val, fills it through the out argument, and then returns Convert.ToBoolean(val),
                // where any nonzero value gives true.
                CodeVariableDeclarationStatement val = new CodeVariableDeclarationStatement(typeInfo.MarshalType, valParam.ParameterName);
                getAttribute.Statements.Add(val);
                getAttribute.Statements.Add(CodeDomGenerator.MakeTestedExpression(getAttribute, MakeSimpleGetAttributePInvoke(typeInfo)));

                CodeExpression valToReturn;
                if (typeInfo.IsBool)
                {
                    valToReturn = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(System.Convert)), "ToBoolean", new CodeVariableReferenceExpression(val.Name));
                }
                else
                {
                    // For the other types MarshalType equals Type, so the local is returned as it
                    // is.
                    valToReturn = new CodeVariableReferenceExpression(val.Name);
                }

                getAttribute.Statements.Add(new CodeMethodReturnStatement(valToReturn));
            }

            return getAttribute;
        }

        /// <summary>
        /// The generated body creates a StringBuilder newVal with capacity 512 and stores the first
        /// call's result in size. If size is negative, ThrowError is called with the handle and
        /// size. If size is positive, Capacity is set to size and the call is made again, this time
        /// tested. The method then returns newVal.ToString(). For example, a first result of 1024
        /// grows the buffer to 1024 before the second call; a result of 0 skips the second call.
        /// </summary>
        private static void PopulateGetAttributeString(CodeMemberMethod method, TypeInfo typeInfo)
        {
            ParameterCheck.ValidateNotNull(method, "method");
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");

            // first construct a string builder of a size 512
            CodePrimitiveExpression initSize = new CodePrimitiveExpression(512);
            // The same initSize expression serves as the StringBuilder constructor argument and as
            // the first call's size argument.
            CodeObjectCreateExpression createSB = new CodeObjectCreateExpression(typeof(StringBuilder), initSize);
            CodeVariableDeclarationStatement sb = new CodeVariableDeclarationStatement(typeof(StringBuilder), "newVal", createSB);
            CodeVariableReferenceExpression sbRef = new CodeVariableReferenceExpression(sb.Name);

            // get the value and size just give it a dummy value of 512 for the first call
            CodeMethodInvokeExpression initAttribute = MakeGetAttributeStringPInvoke(typeInfo, initSize, sbRef);

            // save the result to size
            CodeVariableDeclarationStatement size = new CodeVariableDeclarationStatement(typeof(int), "size", initAttribute);
            // Refers to the generated local named "size", which is declared earlier in the
            // generated body.
            CodeVariableReferenceExpression sizeRef = new CodeVariableReferenceExpression(size.Name);

            CodeBinaryOperatorExpression isSizeLessThanZero = new CodeBinaryOperatorExpression(
                 sizeRef, CodeBinaryOperatorType.LessThan, new CodePrimitiveExpression(0));
            CodeMethodInvokeExpression getAttribute = MakeGetAttributeStringPInvoke(typeInfo, sizeRef, sbRef);
            // Only the second call is wrapped as a tested expression. The first call's return
            // value is kept as size, and a negative size is handled explicitly by the ThrowError
            // branch.
            CodeMethodInvokeExpression testedExpression = CodeDomGenerator.MakeTestedExpression(method, getAttribute);

            // use the size : if greater than 0
            CodeConditionStatement isSizeGreaterThanZeroCheck = new CodeConditionStatement(
                new CodeBinaryOperatorExpression(sizeRef, CodeBinaryOperatorType.GreaterThan, new CodePrimitiveExpression(0)));
            // set the capacity to the size
            isSizeGreaterThanZeroCheck.TrueStatements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(sbRef, "Capacity"), sizeRef));
            // call the attribute guy again
            isSizeGreaterThanZeroCheck.TrueStatements.Add(testedExpression);

            // if the size is less than 0
            CodeConditionStatement isSizeLessThanZeroCheck = new CodeConditionStatement(isSizeLessThanZero);
            // throw an error
            isSizeLessThanZeroCheck.TrueStatements.Add(CodeDomGenerator.PInvokeMethodInvokeExpression("ThrowError", CodeDomGenerator.HandleReference, sizeRef));
            // else : do the whole get algorithm again
            isSizeLessThanZeroCheck.FalseStatements.Add(isSizeGreaterThanZeroCheck);

            // return the string repr of sb
            CodeMethodReturnStatement toStringRef = new CodeMethodReturnStatement(new CodeMethodInvokeExpression(sbRef, "ToString"));
            
            // add statements to the method
            method.Statements.Add(sb);
            // The statements are added in dependency order: newVal and size are declared before
            // the condition that reads them, and the return comes last.
            method.Statements.Add(size);
            method.Statements.Add(isSizeLessThanZeroCheck);
            method.Statements.Add(toStringRef);
        }

        /// <summary>
        /// The argument order is handle, repeated-capability string, property ID cast to int,
        /// buffer size, and the StringBuilder buffer that the native call fills.
        /// </summary>
        private static CodeMethodInvokeExpression MakeGetAttributeStringPInvoke(TypeInfo typeInfo, CodeExpression size, CodeVariableReferenceExpression buffer)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");
            ParameterCheck.ValidateNotNull(size, "size");
            ParameterCheck.ValidateNotNull(buffer, "buffer");

            CodeMethodInvokeExpression getAttribute = CodeDomGenerator.PInvokeMethodInvokeExpression("GetAttribute" + typeInfo.VisaName);
            getAttribute.Parameters.Add(CodeDomGenerator.HandleReference);
            getAttribute.Parameters.Add(repCapParam);
            getAttribute.Parameters.Add(new CodeCastExpression(typeof(int), new CodeArgumentReferenceExpression(propertyParamName)));
            getAttribute.Parameters.Add(size);
            getAttribute.Parameters.Add(buffer);
            return getAttribute;
        }

        /// <summary>
        /// The last argument is "out val", so the generated method must already have declared a
        /// local named val, as MakeGetAttributeCall does just before using this.
        /// </summary>
        private static CodeMethodInvokeExpression MakeSimpleGetAttributePInvoke(TypeInfo typeInfo)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");

            CodeMethodInvokeExpression invokeExpr = CodeDomGenerator.PInvokeMethodInvokeExpression("GetAttribute" + typeInfo.VisaName);
            invokeExpr.Parameters.Add(CodeDomGenerator.HandleReference);
            invokeExpr.Parameters.Add(repCapParam);
            invokeExpr.Parameters.Add(new CodeCastExpression(typeof(int), new CodeArgumentReferenceExpression(propertyParamName)));

            CodeDirectionExpression dirExp = new CodeDirectionExpression(FieldDirection.Out, valParam);
            invokeExpr.Parameters.Add(dirExp);
            return invokeExpr;
        }

        /// <summary>
        /// Adds the get and set attribute methods.
        /// </summary>
        /// <param name="driverClass">The driver class.</param>
        /// <param name="propertiesEnumName">Name of the properties enum.</param>
        /// <param name="options">The options.</param>
        private void AddGetSetAttributeMethods(CodeTypeDeclaration driverClass, string propertiesEnumName, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(driverClass, "driverClass");
            ParameterCheck.ValidateNotEmpty(propertiesEnumName, "propertiesEnumName");
            ParameterCheck.ValidateNotNull(options, "options");

            // One parameter declaration, typed as the generated enum, is shared by all generated
            // Get/Set methods.
            CodeParameterDeclarationExpression propertyParamDeclare = new CodeParameterDeclarationExpression(new CodeTypeReference(propertiesEnumName), propertyParamName);

            // Each accepted entry adds the repeated-capability getter and its forwarding overload
            // to the driver class.
            foreach (TypeInfo typeInfo in GetterTypeInfos)
            {
                if (Use(typeInfo))
                {
                    driverClass.Members.Add(MakeGetAttributeCall(typeInfo, propertyParamDeclare, options));
                    driverClass.Members.Add(MakeGetAttributeCallNoRepCap(typeInfo, propertyParamDeclare, options));
                }
            }

            // Setters are added after all getters, from the separately cached setter list.
            foreach (TypeInfo typeInfo in SetterTypeInfos)
            {
                if (Use(typeInfo))
                {
                    driverClass.Members.Add(MakeSetAttributeCall(typeInfo, propertyParamDeclare));
                    driverClass.Members.Add(MakeSetAttributeCallNoRepCap(typeInfo, propertyParamDeclare));
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Names the enum from the class name, so ClassName "Scope" gives "ScopeProperties". The
        /// enum is built first because that step sets _useSession and decides whether any methods
        /// are generated.
        /// </summary>
        public void GenerateAttributes(CodeNamespace codeNamespace, CodeTypeDeclaration driverClass)
        {
            ParameterCheck.ValidateNotNull(codeNamespace, "codeNamespace");
            ParameterCheck.ValidateNotNull(driverClass, "driverClass");

            string propertiesName = _generatorOptions.ClassName + "Properties";
            if (AddAttributeIdEnum(codeNamespace, propertiesName))
            {
                AddGetSetAttributeMethods(driverClass, propertiesName, _generatorOptions);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Normally used types always pass. The session type passes only when the attribute enum
        /// included a session-typed attribute. For example, a driver with a ViSession get function
        /// but no such attribute gets no GetSession methods.
        /// </summary>
        private bool Use(TypeInfo typeInfo)
        {
            ParameterCheck.ValidateNotNull(typeInfo, "typeInfo");

            return typeInfo.NormallyUsed || (typeInfo.IsSession && _useSession);
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Built on first access from _driver.GetAttributeFunctions. Items that are not
        /// DriverFunction are skipped. Function names are matched by substring in a fixed order,
        /// the first match wins, and names matching none of the tokens add nothing.
        /// </summary>
        private List<TypeInfo> GetterTypeInfos
        {
            get
            {
                if (_getterTypeInfos == null)
                {
                    _getterTypeInfos = new List<TypeInfo>();
                    foreach (object item in _driver.GetAttributeFunctions)
                    {
                        DriverFunction function = item as DriverFunction;
                        if (function != null)
                        {
                            string functionName = function.Name;
                            if (functionName.Contains("ViInt32"))
                            {
                                _getterTypeInfos.Add(new TypeInfo(typeof(int), "Int32", "ViInt32", true));
                            }
                            else if (functionName.Contains("ViInt64"))
                            {
                                _getterTypeInfos.Add(new TypeInfo(typeof(Int64), "Int64", "ViInt64", true));
                            }
                            else if (functionName.Contains("ViReal64"))
                            {
                                _getterTypeInfos.Add(new TypeInfo(typeof(double), "Double", "ViReal64", true));
                            }
                            else if (functionName.Contains("ViBoolean"))
                            {
                                // The boolean entry uses the five-argument constructor so that the
                                // native call marshals it as UInt16.
                                _getterTypeInfos.Add(new TypeInfo(typeof(bool), typeof(UInt16), "Boolean", "ViBoolean", true));
                            }
                            else if (functionName.Contains("ViString"))
                            {
                                _getterTypeInfos.Add(new TypeInfo(typeof(string), "String", "ViString", true));
                            }
                            else if (functionName.Contains("ViSession"))
                            {
                                // Session entries are created with normallyUsed false, so Use
                                // admits them only when _useSession is set.
                                _getterTypeInfos.Add(new TypeInfo(TypeManager.SessionType, "Session", "ViSession", false));
                            }
                        }
                    }
                }
                return _getterTypeInfos;
            }
        }

        /// <summary>
        /// Mirrors the getter list but reads _driver.SetAttributeFunctions and is cached in its own
        /// field.
        /// </summary>
        private List<TypeInfo> SetterTypeInfos
        {
            get
            {
                if (_setterTypeInfos == null)
                {
                    _setterTypeInfos = new List<TypeInfo>();
                    foreach (object item in _driver.SetAttributeFunctions)
                    {
                        DriverFunction function = item as DriverFunction;
                        if (function != null)
                        {
                            string functionName = function.Name;
                            if (functionName.Contains("ViInt32"))
                            {
                                _setterTypeInfos.Add(new TypeInfo(typeof(int), "Int32", "ViInt32", true));
                            }
                            else if (functionName.Contains("ViInt64"))
                            {
                                _setterTypeInfos.Add(new TypeInfo(typeof(Int64), "Int64", "ViInt64", true));
                            }
                            else if (functionName.Contains("ViReal64"))
                            {
                                _setterTypeInfos.Add(new TypeInfo(typeof(double), "Double", "ViReal64", true));
                            }
                            else if (functionName.Contains("ViBoolean"))
                            {
                                // As with the getters, the boolean value is marshalled as UInt16
                                // and converted in the generated setter.
                                _setterTypeInfos.Add(new TypeInfo(typeof(bool), typeof(UInt16), "Boolean", "ViBoolean", true));
                            }
                            else if (functionName.Contains("ViString"))
                            {
                                _setterTypeInfos.Add(new TypeInfo(typeof(string), "String", "ViString", true));
                            }
                            else if (functionName.Contains("ViSession"))
                            {
                                // Session setters likewise depend on _useSession through Use.
                                _setterTypeInfos.Add(new TypeInfo(TypeManager.SessionType, "Session", "ViSession", false));
                            }
                        }
                    }
                }
                return _setterTypeInfos;
            }
        }
        #endregion
    }
}
