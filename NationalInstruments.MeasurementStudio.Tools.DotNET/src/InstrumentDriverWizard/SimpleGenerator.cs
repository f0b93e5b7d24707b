using System.CodeDom;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Text;
using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Provides methods to generate the source code of various classes.
    /// </summary>
    internal sealed class SimpleGenerator
    {
        private SimpleGenerator()
        {
        }

        /// <summary>
        /// Returns a CodeDomProvider instance, which can be used to generate source code based on the options given.
        /// </summary>
        /// <param name="options">The options to influence the code generation process.</param>
        /// <returns>A code generator that matches the desired options.</returns>
        public static CodeDomProvider GetCodeWriter(GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(options, "options");

            // Any language other than Visual Basic gets the C# provider.
            if (options.Language == GeneratorOptions.SupportedLanguage.VisualBasic)
            {
                return new VBCodeProvider();
            }
            else
            {
                return new CSharpCodeProvider();
            }
        }

        /// <summary>
        /// Generates the Plug n Play wrapper class.
        /// </summary>
        /// <param name="driver">Encapsulates the driver structure.</param>
        /// <param name="options">Supplies specific options which tailors the creation of the class.</param>
        internal static string Generate(Driver driver, GeneratorOptions options)
        {
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(options, "options");

            StringBuilder s = new StringBuilder();

            // Invariant culture keeps the generated source free of locale-specific number and date
            // formatting.
            using (StringWriter writer = new StringWriter(s, System.Globalization.CultureInfo.InvariantCulture))
            {
                CodeDomGeneratorBase generator = new CodeDomGeneratorBase(driver);
                CodeCompileUnit code = generator.Generate(options);

                CodeDomProvider writerProvider = SimpleGenerator.GetCodeWriter(options);
                CodeGeneratorOptions generatorOptions = new CodeGeneratorOptions();
                generatorOptions.BracingStyle = "C";
                writerProvider.GenerateCodeFromCompileUnit(code, writer, generatorOptions);
            }

            // The replacement runs on the whole generated text after the writer is disposed, so
            // every occurrence of the original text is replaced.
            return s.Replace(Constants.ByAToolOriginalText, Constants.ByAToolMStudioText).ToString();
        }
    }
}
