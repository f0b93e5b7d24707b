/*
 * Produces the Visual Basic parts of the generated driver that are written as text. These are a
 * P/Invoke function declaration, assembled line by line and wrapped as a CodeDom snippet, and a
 * Finalize override built as a CodeDom method. A VBCodeProvider escapes identifiers and renders
 * type names so the output follows VB rules.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class VBGenerator : ILanguageSpecificGenerator
    {
        private CodeDomProvider _innerGenerator;
        private CommentGenerator _commentGenerator;

        public VBGenerator()
        {
            _innerGenerator = new VBCodeProvider();
            _commentGenerator = new CommentGenerator();
        }

        public CommentGenerator CommentGenerator
        {
            get { return _commentGenerator; }
        }

        private static void GenerateDllImport(DriverFunction function, TextWriter writer, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(function, "function");
            ParameterCheck.ValidateNotNull(writer, "writer");
            ParameterCheck.ValidateNotNull(options, "options");

            // The line ends in " _", VB's line continuation, so the attribute attaches to the
            // Function line written next. For Dll "drv.dll" and FullName "drv_init" it starts
            // <DllImport ("drv.dll", EntryPoint:="drv_init". The entry point is FullName, while
            // the declared function takes Name.
            writer.WriteLine("<DllImport (\"{0}\", EntryPoint:=\"{1}\", CallingConvention:=CallingConvention.{2})> _", options.Dll,
                             function.FullName, options.CallingConvention);
        }

        private static void GenerateDirection(Parameter p, TextWriter writer)
        {
            ParameterCheck.ValidateNotNull(p, "p");
            ParameterCheck.ValidateNotNull(writer, "writer");
                        
            // In parameters become ByVal and other non-array ones ByRef. Non-In arrays stay by
            // value but carry <[In], Out>, so the marshaller copies their contents back. In is
            // bracketed because it is a VB keyword.
            if (p.Direction == ParameterDirection.In)
            {
                writer.Write("ByVal ");
            }
            else if (p.Type.IsArray)
            {
                writer.Write("<[In], Out> ");
            }
            else
            {
                writer.Write("ByRef ");
            }
        }

        private string ProcessName(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");

            // VBCodeProvider brackets names that clash with VB keywords, so a parameter named End
            // is written [End].
            return _innerGenerator.CreateEscapedIdentifier(name);
        }

        private string GenerateType(Type type, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(type, "type");
            ParameterCheck.ValidateNotNull(options, "options");

            // Boolean parameters are declared as UInt16 before the type reference is built; return
            // types do not pass through here.
            if (type == typeof(bool))
            {
                type = typeof(UInt16);
            }
            return _innerGenerator.GetTypeOutput(CodeDomGenerator.GetCodeTypeReference(type, options));
        }

        private void GeneratePInvokeDeclaration(DriverFunction method, TextWriter writer, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(method, "method");
            ParameterCheck.ValidateNotNull(writer, "writer");
            ParameterCheck.ValidateNotNull(options, "options");

            GenerateDllImport(method, writer, options);

            writer.Write("Public Shared Function {0} (", ProcessName(method.Name));

            // A comma follows each parameter but the last; with no parameters the line reads
            // "Public Shared Function name ()".
            for (int i = 0, count = method.Parameters.Count, last = count - 1; i < count; i++)
            {
                Parameter parameter = method.Parameters[i];

                GenerateDirection(parameter, writer);
                writer.Write("{0} As {1}", ProcessName(parameter.Name), GenerateType(parameter.Type, options));

                if (i != last)
                {
                    writer.Write(", ");
                }
            }

            // A void return writes no As clause. Other return types are rendered straight from
            // ReturnType, without the Boolean-to-UInt16 change or the options used for parameters.
            if (method.ReturnType == typeof(void))
            {
                writer.WriteLine(")");
            }
            else
            {
                writer.WriteLine(") As {0}", _innerGenerator.GetTypeOutput(new System.CodeDom.CodeTypeReference(method.ReturnType)));
            }
            writer.WriteLine("End Function");
        }

        public CodeSnippetTypeMember GeneratePInvokeDeclaration(DriverFunction method, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(method, "method");
            ParameterCheck.ValidateNotNull(options, "options");

            using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                GeneratePInvokeDeclaration(method, writer, options);

                // CodeSnippetTypeMember makes the CodeDom writer emit the text verbatim inside the
                // generated class.
                return new CodeSnippetTypeMember(writer.ToString());
            }
        }

        public System.CodeDom.CodeTypeMember GenerateDisposingFinalizer(string className)
        {
            ParameterCheck.ValidateNotEmpty(className, "className");

            CodeMemberMethod method = new CodeMemberMethod();
            method.Name = "Finalize";
            // Family with Override renders as Protected Overrides, giving a Finalize whose only
            // statement is Me.Dispose(False).
            method.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            method.Statements.Add
            (
                new CodeMethodInvokeExpression
                (
                    new CodeThisReferenceExpression(),
                    "Dispose",
                    new CodeExpression[] {new CodePrimitiveExpression(false)}
                )
            );

            return method;
        }
    }
}
