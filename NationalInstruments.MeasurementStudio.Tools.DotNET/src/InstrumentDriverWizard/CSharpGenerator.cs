/*
 * Produces C# source text for two things the shared CodeDom pipeline cannot express directly: a
 * P/Invoke declaration for a driver function, and a finalizer that calls Dispose(false). Both are
 * returned as snippet members that hold raw text, so the C# is formatted here by hand. Type names
 * and identifier escaping are delegated to a CSharpCodeProvider. GeneratePInvokeDeclaration drives
 * the work: it writes the DllImport attribute line, then a signature built from GenerateType,
 * ProcessName and GenerateDirection for the return value and for each parameter in order. The
 * class also exposes a CommentGenerator created with an empty prefix.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.CodeDom;
using Microsoft.CSharp;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    class CSharpGenerator : ILanguageSpecificGenerator
    {
        /// <summary>
        /// Used for two jobs: GetTypeOutput, which spells type names, and CreateEscapedIdentifier,
        /// which escapes keywords.
        /// </summary>
        CodeDomProvider _innerGenerator;
        CommentGenerator _commentGenerator;

        public CSharpGenerator()
        {
            _innerGenerator = new CSharpCodeProvider();
            _commentGenerator = new CommentGenerator();
        }

        public CommentGenerator CommentGenerator
        {
            get 
            { 
                return _commentGenerator; 
            }
        }

        /// <summary>
        /// Writes count copies of four spaces, so zero or a negative count writes nothing. Callers
        /// pass 3, which starts the following text at 12 spaces.
        /// </summary>
        private static void Indent(TextWriter writer, int count)
        {
            ParameterCheck.ValidateNotNull(writer, "writer");
            ParameterCheck.ValidateRange(count, int.MinValue, int.MaxValue, "count");
            for (int i = 0; i < count; i++)
                writer.Write("    ");
        }

        private static void GenerateDllImport(DriverFunction function, TextWriter writer, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(function, "function");
            ParameterCheck.ValidateNotNull(writer, "writer");
            ParameterCheck.ValidateNotNull(options, "options");

            // The library and calling convention come from options, and the native entry point
            // comes from FullName. The managed method is named from Name, so the two names may
            // differ. A newline and a 12-space indent follow, so the signature starts on its own
            // indented line.
            writer.WriteLine("[DllImport(\"{0}\",EntryPoint=\"{1}\",CallingConvention=CallingConvention.{2})]",
                options.Dll, function.FullName, options.CallingConvention);
            Indent(writer, 3);
        }

        /// <summary>
        /// Maps a managed type to its C# spelling through CodeDomGenerator's type reference. It is
        /// used for the return type and for every parameter, so the Boolean substitution below
        /// applies to both.
        /// </summary>
        private string GenerateType(Type type, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(type, "type");
            ParameterCheck.ValidateNotNull(options, "options");

            // We'll use unsigned short for VT_BOOL as it is most likely the representation
            if (type == typeof(Boolean))
                 type = typeof(UInt16);

            return _innerGenerator.GetTypeOutput(CodeDomGenerator.GetCodeTypeReference(type, options));
        }

        /// <summary>
        /// Writes nothing for In parameters. Any other direction gets "[In, Out] " on array types,
        /// so the buffer is marshalled both ways, and "out " on everything else.
        /// </summary>
        private static void GenerateDirection(Parameter p, TextWriter writer)
        {
            ParameterCheck.ValidateNotNull(p, "p");
            ParameterCheck.ValidateNotNull(writer, "writer");
            if (p.Direction == ParameterDirection.In)
                return;

            if (p.Type.IsArray)
                writer.Write("[In, Out] ");
            else
                writer.Write("out ");
        }

        private string ProcessName(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            return _innerGenerator.CreateEscapedIdentifier(name);
        }

        /// <summary>
        /// Example: for a function Foo with return type R and parameters (In A a, Out B b), the
        /// text is the DllImport line, 12 spaces, "public static extern R Foo (A a, out B b);", a
        /// newline and 12 more spaces. With no parameters the loop is skipped and the list is "()".
        /// The separator ", " goes only between parameters because index is compared with last.
        /// </summary>
        private string GeneratePInvokeSnippet(DriverFunction method, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(method, "method");
            ParameterCheck.ValidateNotNull(options, "options");
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                GenerateDllImport(method, writer, options);
                writer.Write("public static extern {0} {1} (",
                    GenerateType(method.ReturnType, options),
                    ProcessName(method.Name));
                int index = 0;
                int count = method.Parameters.Count;
                int last = count - 1;
                while (index < count)
                {
                    Parameter p = method.Parameters[index];
                    GenerateDirection(p, writer);
                    writer.Write("{0} {1}",
                        GenerateType(p.Type, options),
                        ProcessName(p.Name));
                    if (index != last)
                        writer.Write(", ");
                    ++index;
                }
                writer.WriteLine(");");
                Indent(writer, 3);
                return writer.ToString();
            }
        }

        public CodeSnippetTypeMember GeneratePInvokeDeclaration(DriverFunction method, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(method, "method");
            ParameterCheck.ValidateNotNull(options, "options");

            return new CodeSnippetTypeMember(GeneratePInvokeSnippet(method, options));
        }

        /// <summary>
        /// The doubled braces in the format string are escapes, so className "Foo" yields
        /// "~Foo(){Dispose(false);}". The generated class must define Dispose(bool) itself for this
        /// to compile.
        /// </summary>
        public CodeTypeMember GenerateDisposingFinalizer(string className)
        {
            ParameterCheck.ValidateNotEmpty(className, "className");
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                CodeSnippetTypeMember snippet = new CodeSnippetTypeMember();
                writer.WriteLine("~{0}(){{Dispose(false);}}", className);
                snippet.Text = writer.ToString();
                return snippet;
            }
        }
    }
}
