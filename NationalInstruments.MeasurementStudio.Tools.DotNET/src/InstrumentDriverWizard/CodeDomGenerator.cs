/*
 * Builds CodeDom trees for a generated instrument driver class: every DriverFunction becomes a
 * static creation method, a constructor or a member method that forwards its arguments to a
 * same-named method on a `PInvoke` type. The generated members share two fields of the generated
 * class, `_handle` (a HandleRef) and `_disposed`, and call a generated `TestForError` on results.
 * Boolean parameters go through ushort temporaries: PopulateBoolMarshalling supplies declarations
 * placed before the native call and assignments placed after it, and CodeArgumentReference picks
 * the matching call argument. The shared expression objects are built once in static fields and
 * exposed through the static properties.
 */
using System;
using System.CodeDom;
using System.Globalization;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Generates CodeDom from <see cref="DriverFunction"/>s.
    /// </summary>
	internal sealed class CodeDomGenerator
	{
        /// <summary>
        /// Names the `PInvoke` type in CreateTestForError and must match the string used to build
        /// _pInvokeReference, or the generated `ThrowError` call would target a different type from
        /// the other calls.
        /// </summary>
        private const string _pInvokeMemberName = "PInvoke";

        /// <summary>
        /// Every member is static, so the private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private CodeDomGenerator()
		{}

		#region CodeDom Statics

		/// <summary>
		/// The same expression instance is returned on every call, so one object appears in many
		/// generated trees.
		/// </summary>
		public static CodeTypeReferenceExpression PInvokeReference
		{
		    get { return _pInvokeReference; }
		}

		public static CodeThisReferenceExpression This
		{
		    get { return _this; }
		}

		public static CodeFieldReferenceExpression DisposedReference
		{
		    get { return _disposedReference; }
		}

		public static CodeFieldReferenceExpression HandleReference
		{
		    get { return _handleReference; }
		}

		public static CodeMethodReferenceExpression TestForErrorReference
		{
		    get { return _testForErrorReference; }
		}

		public static CodeFieldReferenceExpression IntPtrZeroReference
		{
		    get { return _intPtrZeroReference; }
		}

		#endregion

		/// <summary>
		/// Maps the two waveform-info types to the struct named by CreateWfmInfoStruct and passes
		/// every other type through. For example, ClassName "Scope" gives "ScopeWfmInfo" for the
		/// single type and "ScopeWfmInfo" with array rank 1 (ScopeWfmInfo[]) for the array type.
		/// </summary>
		public static CodeTypeReference GetCodeTypeReference(Type type, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(type, "type");
			ParameterCheck.ValidateNotNull(options, "options");

			if (type == TypeManager.WfmInfoType)
			{
				return new CodeTypeReference(options.ClassName + "WfmInfo");
			}
			else if (type == TypeManager.WfmInfoArrayType)
			{
				return new CodeTypeReference(options.ClassName + "WfmInfo", 1);
			}
			return new CodeTypeReference(type);
		}

		private static CodeMemberField PublicField(Type type, string name)
		{
			ParameterCheck.ValidateNotNull(type, "type");
			ParameterCheck.ValidateNotEmpty(name, "name");

            return new CodeMemberField(type, name)
            {
                Attributes = MemberAttributes.Public
            };
		}

		/// <summary>
		/// Declares the "&lt;className&gt;WfmInfo" struct that GetCodeTypeReference refers to. Its
		/// layout is sequential, so the fields below are laid out in the order they are listed
		/// here.
		/// </summary>
		public static CodeTypeDeclaration CreateWfmInfoStruct(string className)
		{
			ParameterCheck.ValidateNotEmpty(className, "className");

			CodeAttributeArgument attributeArgument1 = new CodeAttributeArgument(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(LayoutKind)), "Sequential"));
			CodeAttributeArgument attributeArgument2 = new CodeAttributeArgument("Pack", new CodePrimitiveExpression(8));
			// The attribute is named by its short name "StructLayout", so it resolves only where
			// the generated code imports System.Runtime.InteropServices.
			CodeAttributeDeclaration structLayout = new CodeAttributeDeclaration("StructLayout", attributeArgument1, attributeArgument2);

            return new CodeTypeDeclaration(className + "WfmInfo")
            {
                CustomAttributes = { structLayout },
                IsStruct = true,
                Members =
                {
                    PublicField(typeof(double), "AbsoluteInitialX"),
                    PublicField(typeof(double), "RelativeInitialX"),
                    PublicField(typeof(double), "XIncrement"),
                    PublicField(typeof(int), "ActualSamples"),
                    PublicField(typeof(double), "Offset"),
                    PublicField(typeof(double), "Gain"),
                    PublicField(typeof(double), "Reserved1"),
                    PublicField(typeof(double), "Reserved2")
                }
            };
		}

		/// <summary>
		/// Emits `public static int TestForError(handle, int status)`, which calls
		/// PInvoke.ThrowError(handle, status) when status &lt; 0 and otherwise returns status
		/// unchanged. For example, -1 reaches ThrowError, while 0 and 1 are returned as they are.
		/// </summary>
		public static CodeMemberMethod CreateTestForError()
		{
			const CodeBinaryOperatorType lt = CodeBinaryOperatorType.LessThan;
			CodePrimitiveExpression zero = new CodePrimitiveExpression(0);
			CodeArgumentReferenceExpression status = new CodeArgumentReferenceExpression("status");
			CodeArgumentReferenceExpression idparam = new CodeArgumentReferenceExpression("handle");

			CodeBinaryOperatorExpression test = new CodeBinaryOperatorExpression(status, lt, zero);
			CodeMethodInvokeExpression throwError =  new CodeMethodInvokeExpression(
				new CodeTypeReferenceExpression(_pInvokeMemberName), "ThrowError",
				idparam, status);
			CodeConditionStatement testForError = new CodeConditionStatement(test);
			testForError.TrueStatements.Add(throwError);

			CodeMethodReturnStatement returnStatus = new CodeMethodReturnStatement(status); 

            return new CodeMemberMethod()
            {
                Name = TestForErrorReference.MethodName,
                Attributes = MemberAttributes.Public | MemberAttributes.Static,
                ReturnType = new CodeTypeReference(typeof(int)),
                Parameters = 
            {
              new CodeParameterDeclarationExpression(TypeManager.SessionType, idparam.ParameterName),
              new CodeParameterDeclarationExpression(typeof (int), status.ParameterName)
            },
                Statements = { testForError, returnStatus }
            };
		}

		/// <summary>
		/// Emits the IDisposable.Dispose() implementation: it calls this.Dispose(true) and then
		/// GC.SuppressFinalize(this).
		/// </summary>
		public static CodeMemberMethod GenerateDisposeNoArguments()
		{
			CodeMemberMethod method = new CodeMemberMethod();
			method.ImplementationTypes.Add(new CodeTypeReference(typeof(IDisposable)));
			method.Name = "Dispose";
			method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
            method.ReturnType = new CodeTypeReference(typeof(void));
			method.Statements.Add(new CodeMethodInvokeExpression(This, "Dispose", new CodePrimitiveExpression(true)));
			method.Statements.Add(new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(GC)), "SuppressFinalize", This));
			return method;
		}

		/// <summary>
		/// Emits Dispose(bool), which closes the session only while `_disposed` is false and then
		/// sets `_disposed` to true in every case. A second call therefore skips PInvoke.close.
		/// </summary>
		public static CodeMemberMethod GenerateDisposeWithBoolArgument()
		{
			CodeMemberMethod method = new CodeMemberMethod();
			method.Name = "Dispose";
            method.ReturnType = new CodeTypeReference(typeof(void));
            method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(Boolean), "disposing"));
			
			CodeConditionStatement disposeLogic = new CodeConditionStatement();
			disposeLogic.Condition = new CodeBinaryOperatorExpression(DisposedReference, CodeBinaryOperatorType.ValueEquality, new CodePrimitiveExpression(false));

			disposeLogic.TrueStatements.Add(PInvokeMethodInvokeExpression("close", HandleReference));
			CodeObjectCreateExpression newHandleRef = new CodeObjectCreateExpression(typeof(HandleRef), new CodePrimitiveExpression(null), IntPtrZeroReference);
			// After closing, `_handle` is replaced by a HandleRef(null, IntPtr.Zero).
			disposeLogic.TrueStatements.Add(new CodeAssignStatement(HandleReference, newHandleRef));
			method.Statements.Add(disposeLogic);
			method.Statements.Add(SetDisposedStatement(true));
			return method;
		}

		/// <summary>
		/// Emits a public constructor that takes an existing IntPtr session. It wraps the session
		/// as HandleRef(this, handle) in `_handle` and clears `_disposed`.
		/// CreateStaticCreationMethod's generated code calls a one-argument constructor of the
		/// class.
		/// </summary>
		public static CodeConstructor CreateHandleConstructor()
		{
            const string handleParameterName = "Instrument_Handle";

            CodeObjectCreateExpression newHandleRef = new CodeObjectCreateExpression(typeof(HandleRef), _this, new CodeArgumentReferenceExpression(handleParameterName));
			CodeAssignStatement assignHandle = new CodeAssignStatement(HandleReference, newHandleRef);

            return new CodeConstructor()
            {
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                Parameters = { new CodeParameterDeclarationExpression(TypeManager.IntPtrType, handleParameterName) },
                Statements = { assignHandle, SetDisposedStatement(false) }
            };
		}

		/// <summary>
		/// Emits a static factory: it declares a local `handle`, calls the native function with
		/// that local in the session slot, handles bool outputs and the result test, and then
		/// returns `new ClassName(handle)`. If that construction throws, the catch calls
		/// PInvoke.close(handle) and rethrows. The native call and the result test come before the
		/// try, so the catch covers only the construction.
		/// </summary>
		public static CodeMemberMethod CreateStaticCreationMethod(DriverFunction driverFunction, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
			ParameterCheck.ValidateNotNull(options, "options");

			CodeMemberMethod method = new CodeMemberMethod();
			method.Name = driverFunction.Name;
            method.ReturnType = new CodeTypeReference(options.ClassName);
			method.Attributes = MemberAttributes.Static | MemberAttributes.Public;
			// The session parameter is left out of the caller's parameters because the local
			// `handle` fills its slot in the native call.
			PopulateMethodArguments(method.Parameters, driverFunction, options);
			
			CodeVariableDeclarationStatement declareVar = new CodeVariableDeclarationStatement(TypeManager.SessionType, "handle");
			CodeVariableReferenceExpression varReference = new CodeVariableReferenceExpression(declareVar.Name);
			method.Statements.Add(declareVar);
			
			CodeMethodInvokeExpression callPInvoke = PInvokeMethodInvokeExpression(driverFunction.Name);
			
			CodeStatementCollection boolDeclarations;
			CodeStatementCollection boolAssignments;
			PopulateBoolMarshalling(driverFunction, out boolDeclarations, out boolAssignments);
			method.Statements.AddRange(boolDeclarations);

			
			// The session slot receives the local `handle`, passed with the direction
			// GenerateFieldDirection gives for the session parameter.
			PopulatePInvokeCallArguments(callPInvoke, driverFunction, varReference); 

			if (driverFunction.ReturnType == typeof(void))
			{
				method.Statements.Add(callPInvoke);
				// Bool assignments come after the call because they read ushort temporaries that
				// the call fills.
				method.Statements.AddRange(boolAssignments);
			}
			else 
			{
				string resultName = "pInvokeResult";
				CodeVariableReferenceExpression resultReference = new CodeVariableReferenceExpression(resultName);
				method.Statements.Add(new CodeVariableDeclarationStatement(driverFunction.ReturnType, resultName, callPInvoke));
				method.Statements.AddRange(boolAssignments);
				// The factory is static, so MakeTestedExpression gives TestForError a
				// HandleRef(null, IntPtr.Zero) rather than `_handle`.
				method.Statements.Add(MakeTestedExpression(method, resultReference));
			}
			
			CodeTryCatchFinallyStatement tryCatchFinally = new CodeTryCatchFinallyStatement();
			CodeMethodReturnStatement returnStatement = new CodeMethodReturnStatement(new CodeObjectCreateExpression(new CodeTypeReference(options.ClassName), varReference));
			CodeCatchClause catchClause = new CodeCatchClause("e", new CodeTypeReference(typeof(Exception)), new CodeExpressionStatement(PInvokeMethodInvokeExpression("close", varReference)), new CodeThrowExceptionStatement(new CodeArgumentReferenceExpression("e")));
			tryCatchFinally.TryStatements.Add(returnStatement);
			tryCatchFinally.CatchClauses.Add(catchClause);
			method.Statements.Add(tryCatchFinally);
			
			return method;
		}

		private static CodeAssignStatement SetDisposedStatement(bool disposed)
		{
			ParameterCheck.ValidateBool(disposed, "disposed");
			return new CodeAssignStatement(DisposedReference, new CodePrimitiveExpression(disposed));
		}

		/// <summary>
		/// For each bool Out parameter, yields a ushort temporary declaration and an assignment
		/// that converts it back. For example, parameter "enabled" gets `ushort enabledAsUShort;`
		/// before the call and `enabled = Convert.ToBoolean(enabledAsUShort)` after it. Arrays of
		/// bool do not match typeof(bool), so they get nothing here.
		/// </summary>
		private static void PopulateBoolMarshalling(DriverFunction driverFunction, out CodeStatementCollection declarations, out CodeStatementCollection assignments)
		{
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");

			declarations = new CodeStatementCollection();
			assignments = new CodeStatementCollection();
			
			foreach (Parameter p in driverFunction.Parameters)
			{
				string paramName = p.Name;
				
				if (p.Type == typeof(bool) && p.Direction == ParameterDirection.Out)
				{
					CodeAssignStatement assign = new CodeAssignStatement(new CodeArgumentReferenceExpression(paramName), InvokeConvert("ToBoolean", RefBoolAsUShort(paramName)));
					CodeVariableDeclarationStatement declare = new CodeVariableDeclarationStatement(typeof(UInt16), BoolAsUShortName(paramName));
					declarations.Add(declare);
					assignments.Add(assign);
				}
			}
		}

		/// <summary>
		/// Builds a constructor from a driver function through the same path as member methods,
		/// then removes the trailing return and sets `_disposed` to false. PopulateMethodStatements
		/// always adds at least the native call or the result declaration, so Count - 1 is a valid
		/// index.
		/// </summary>
		public static CodeConstructor CreateConstructor(DriverFunction driverFunction, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
			ParameterCheck.ValidateNotNull(options, "options");
			
			CodeConstructor constructor = new CodeConstructor();
			constructor.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			
			PopulateMethodArguments(constructor.Parameters, driverFunction, options);
			PopulateMethodStatements(constructor, driverFunction);
			CodeStatement last = constructor.Statements[constructor.Statements.Count - 1];
			
			// remove the return statement added by PopulateMethodStatements
			if (last is CodeMethodReturnStatement)
			{
				constructor.Statements.Remove(last);
			}
			constructor.Statements.Add(SetDisposedStatement(false));
			
			return constructor;
		}

		/// <summary>
		/// Functions that use a session become instance methods that pass `_handle`; all others
		/// become static. The declared return type goes through GetCodeTypeReference, so
		/// waveform-info returns use the class-specific struct.
		/// </summary>
		public static CodeMemberMethod CreateMemberMethod(DriverFunction driverFunction, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
			ParameterCheck.ValidateNotNull(options, "options");
			
			CodeMemberMethod method = new CodeMemberMethod();
			method.Name = driverFunction.Name;
			method.ReturnType = GetCodeTypeReference(driverFunction.ReturnType, options);
			
			if (FunctionInfo.UsesSession(driverFunction))
			{
				method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			} 
			else 
			{
				method.Attributes = MemberAttributes.Static | MemberAttributes.Public;
			}
			
			PopulateMethodArguments(method.Parameters, driverFunction, options);
			PopulateMethodStatements(method, driverFunction);
			
			return method;
		}

		/// <summary>
		/// Emits a read-only `Handle` property of type IntPtr that returns `_handle.Handle`.
		/// </summary>
		public static CodeMemberProperty CreateHandleProperty()
		{
            const string handlePropertyName = "Handle";

            CodeMethodReturnStatement returnHandle = new CodeMethodReturnStatement(new CodePropertyReferenceExpression(HandleReference, handlePropertyName));

            return new CodeMemberProperty()
            {
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                Name = handlePropertyName,
                Type = new CodeTypeReference(TypeManager.IntPtrType),
                GetStatements = { returnHandle }
            };
		}

		public static void GenerateMethod(CodeTypeDeclaration driverClass, DriverFunction driverFunction, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(driverClass, "driverClass");
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
			ParameterCheck.ValidateNotNull(options, "options");
			
			driverClass.Members.Add(CreateMemberMethod(driverFunction, options));
		}		

		/// <summary>
		/// Both helpers reject an empty name and target the shared `PInvoke` type reference.
		/// </summary>
		public static CodeMethodReferenceExpression PInvokeMethodReferenceExpression(string name)
		{
			ParameterCheck.ValidateNotEmpty(name, "name");
			return new CodeMethodReferenceExpression(PInvokeReference, name);
		}

		public static CodeMethodInvokeExpression PInvokeMethodInvokeExpression(string name, params CodeExpression[] parameters)
		{
			ParameterCheck.ValidateNotEmpty(name, "name");
			ParameterCheck.ValidateNotNull(parameters, "parameters");
			return new CodeMethodInvokeExpression(PInvokeReference, name, parameters);
		}

		/// <summary>
		/// Copies every parameter except the session parameter, in declared order, into the
		/// generated signature.
		/// </summary>
		private static void PopulateMethodArguments(CodeParameterDeclarationExpressionCollection methodParams, DriverFunction driverFunction, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(methodParams, "methodParams");
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
			ParameterCheck.ValidateNotNull(options, "options");
			foreach (Parameter p in driverFunction.Parameters)
			{
				if (p != driverFunction.SessionParameter)
				{
					methodParams.Add(GenerateParameterDeclaration(p, options));
				}
			}
		}

		/// <summary>
		/// In stays In. Out becomes out only for non-array types, so arrays are declared and passed
		/// without a modifier. Any other direction value falls through to In.
		/// </summary>
		private static FieldDirection GenerateFieldDirection(Parameter p)
		{
			ParameterCheck.ValidateNotNull(p, "p");
			switch (p.Direction)
			{
				case ParameterDirection.In:
					return FieldDirection.In;
			    case ParameterDirection.Out:
			        return p.Type.IsArray ? FieldDirection.In : FieldDirection.Out;
			}
			return FieldDirection.In;
		}

		private static CodeParameterDeclarationExpression GenerateParameterDeclaration(Parameter p, GeneratorOptions options)
		{
			ParameterCheck.ValidateNotNull(p, "p");
			ParameterCheck.ValidateNotNull(options, "options");
			return new CodeParameterDeclarationExpression(GetCodeTypeReference(p.Type, options), p.Name)
			{
			    Direction = GenerateFieldDirection(p)
			};
		}
		
		/// <summary>
		/// Fills a member method or constructor body. A constructor declares a local IntPtr
		/// `instrumentHandle` for the session slot, while a member method passes `this._handle`.
		/// For a non-void function the result is stored in `pInvokeResult`, tested and returned.
		/// For a void function the result is not tested or returned.
		/// </summary>
		private static void PopulateMethodStatements(CodeMemberMethod method, DriverFunction driverFunction)
		{
			ParameterCheck.ValidateNotNull(method, "method");
			ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");

			CodeMethodInvokeExpression callPInvoke = PInvokeMethodInvokeExpression(driverFunction.Name);

			CodeStatementCollection statements = method.Statements;
			CodeStatementCollection boolDeclarations;
			CodeStatementCollection boolAssignments;
			PopulateBoolMarshalling(driverFunction, out boolDeclarations, out boolAssignments);
			statements.AddRange(boolDeclarations);
			CodeVariableReferenceExpression varReference = new CodeVariableReferenceExpression("instrumentHandle");
			
			if (method is CodeConstructor)
			{
				CodeVariableDeclarationStatement declareVar = new CodeVariableDeclarationStatement(typeof(System.IntPtr), varReference.VariableName);
				statements.Add(declareVar);
				PopulatePInvokeCallArguments(callPInvoke, driverFunction, varReference);
			}
			else
			{
				// For a member method without a session parameter, the HandleRef is never used in
				// the call.
				PopulatePInvokeCallArguments(callPInvoke, driverFunction, HandleReference);
			}

			if (driverFunction.ReturnType == typeof(void))
			{
				statements.Add(callPInvoke);
				statements.AddRange(boolAssignments);
			}
			else 
			{
				string resultName = "pInvokeResult";
				CodeVariableReferenceExpression resultReference = new CodeVariableReferenceExpression(resultName);
				// The local uses the raw ReturnType, not the GetCodeTypeReference mapping used for
				// the method's declared return type.
				statements.Add(new CodeVariableDeclarationStatement(driverFunction.ReturnType, resultName, callPInvoke));
				if (method is CodeConstructor)
				{
					// `_handle` is assigned before the test because a constructor is not static,
					// so MakeTestedExpression passes `_handle` to TestForError. Assigning it first
					// makes the test receive the new session. This assignment happens only in the
					// non-void branch.
					CodeObjectCreateExpression newHandleRef = new CodeObjectCreateExpression(typeof(HandleRef), _this, varReference);
					CodeAssignStatement assignHandle = new CodeAssignStatement(HandleReference, newHandleRef);
					statements.Add(assignHandle);
				}
				statements.AddRange(boolAssignments);
				// TestForError's returned value is discarded here; the statement runs only for its
				// throwing side effect.
				statements.Add(MakeTestedExpression(method, resultReference));
				statements.Add(new CodeMethodReturnStatement(resultReference));
			}
		}

		/// <summary>
		/// Adds every parameter to the call in declared order, including the session parameter,
		/// which is replaced by the supplied handle expression. Each argument is wrapped with the
		/// same direction its declaration gets, so out/in modifiers match the generated signature.
		/// </summary>
		private static void PopulatePInvokeCallArguments(CodeMethodInvokeExpression callPInvoke, DriverFunction driverFunction, CodeExpression handleReference)
		{
		    ParameterCheck.ValidateNotNull(callPInvoke, "callPInvoke");
		    ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
		    ParameterCheck.ValidateNotNull(handleReference, "handleReference");

		    foreach (Parameter p in driverFunction.Parameters)
		    {
		        CodeExpression expr = p == driverFunction.SessionParameter
		            ? handleReference
		            : CodeArgumentReference(p);
		        callPInvoke.Parameters.Add(new CodeDirectionExpression(GenerateFieldDirection(p), expr));
		    }
		}
		
		/// <summary>
		/// Builds `PInvoke.TestForError(instrument, code)`. The instrument argument is `_handle`
		/// for instance members and a HandleRef(null, IntPtr.Zero) for static ones.
		/// </summary>
		public static CodeMethodInvokeExpression MakeTestedExpression(CodeMemberMethod method, CodeExpression code)
		{
			ParameterCheck.ValidateNotNull(method, "method");
			ParameterCheck.ValidateNotNull(code, "code");
			CodeExpression instrumentRef;
			if ((method.Attributes & MemberAttributes.Static) == MemberAttributes.Static)
			{
				// static methods need to pass null/Zero HandleRef to test for error
				instrumentRef = new CodeObjectCreateExpression(typeof(HandleRef), new CodePrimitiveExpression(null), IntPtrZeroReference);			
			}
			else
			{
				instrumentRef = HandleReference;
			}
			return new CodeMethodInvokeExpression(TestForErrorReference, instrumentRef, code);

		}

		/// <summary>
		/// Produces `Convert.&lt;methodName&gt;(expression)`, used for bool to ushort conversion
		/// and back.
		/// </summary>
		private static CodeMethodInvokeExpression InvokeConvert(string methodName, CodeExpression convertExpression)
		{
		    ParameterCheck.ValidateNotEmpty(methodName, "methodName");
		    ParameterCheck.ValidateNotNull(convertExpression, "convertExpression");
            return new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(Convert)), methodName, convertExpression);
		}
		/// <summary>
		/// For example, "state" becomes "stateAsUShort". PopulateBoolMarshalling's declaration and
		/// CodeArgumentReference's call argument both go through here, so they name the same
		/// temporary.
		/// </summary>
		private static string BoolAsUShortName(string name)
		{
		    ParameterCheck.ValidateNotEmpty(name, "name");
		    return string.Format(CultureInfo.InvariantCulture, "{0}AsUShort", name);
 		}
		private static CodeVariableReferenceExpression RefBoolAsUShort(string name)
		{
		    ParameterCheck.ValidateNotEmpty(name, "name");
		    return new CodeVariableReferenceExpression(BoolAsUShortName(name));
 		}
		/// <summary>
		/// Chooses the call argument for a parameter. An In bool is passed as
		/// Convert.ToUInt16(arg), a non-In bool is passed as its ushort temporary, and anything
		/// else is passed as the plain argument.
		/// </summary>
		private static CodeExpression CodeArgumentReference(Parameter p)
		{
			ParameterCheck.ValidateNotNull(p, "p");
			CodeArgumentReferenceExpression arg = new CodeArgumentReferenceExpression(p.Name);
			if (p.Type == typeof(bool))
			{
				if (p.Direction == ParameterDirection.In)
				{
					return InvokeConvert("ToUInt16", arg);
				}
				return RefBoolAsUShort(p.Name);
			}
			return arg;
		}
        
        /// <summary>
        /// Static initializers run in textual order, so _this must precede the `_disposed` and
        /// `_handle` references and _pInvokeReference must precede _testForErrorReference.
        /// Reordering them would pass null into those constructors.
        /// </summary>
        private static readonly CodeTypeReferenceExpression _pInvokeReference = new CodeTypeReferenceExpression("PInvoke");
        private static readonly CodeThisReferenceExpression _this = new CodeThisReferenceExpression();
        private static readonly CodeFieldReferenceExpression _disposedReference = new CodeFieldReferenceExpression(_this, "_disposed");
        private static readonly CodeFieldReferenceExpression _handleReference = new CodeFieldReferenceExpression(_this, "_handle");
        private static readonly CodeMethodReferenceExpression _testForErrorReference = new CodeMethodReferenceExpression(_pInvokeReference, "TestForError");
        /// <summary>
        /// Refers to IntPtr.Zero through TypeManager's IntPtr type, for the null HandleRefs built
        /// in Dispose(bool) and MakeTestedExpression.
        /// </summary>
        private static readonly CodeFieldReferenceExpression _intPtrZeroReference = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(TypeManager.IntPtrType), "Zero");
	}
}
