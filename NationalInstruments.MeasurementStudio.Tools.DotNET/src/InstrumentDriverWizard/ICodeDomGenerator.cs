/*
 * Declares a generator that builds a CodeDOM compile unit from generator options.
 */
using System.CodeDom;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal interface ICodeDomGenerator
    {
        CodeCompileUnit Generate(GeneratorOptions options);
    }
}
