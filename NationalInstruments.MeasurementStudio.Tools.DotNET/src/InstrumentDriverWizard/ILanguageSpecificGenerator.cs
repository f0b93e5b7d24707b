/*
 * Declares the language-dependent parts of code generation: a P/Invoke snippet member for one
 * driver function, a finalizer member for a named class, and a comment generator.
 */
using System.CodeDom;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Summary description for ILanguageSpecificGenerator.
    /// </summary>
    internal interface ILanguageSpecificGenerator
    {
        CodeSnippetTypeMember GeneratePInvokeDeclaration(DriverFunction method, GeneratorOptions options);
        CodeTypeMember GenerateDisposingFinalizer(string className);
        CommentGenerator CommentGenerator
        {
            get;
        }
    }
}
