/*
 * Plugs Visual Basic into CodeDomLanguage as "VisualBasic" with extension ".vb", checking class
 * names with the Visual Basic CodeDom provider.
 */
using System;
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// The Visual Basic language service.
    /// </summary>
    internal class VisualBasicLanguage : CodeDomLanguage, IMsVisualBasicLanguage
    {
        public VisualBasicLanguage(IServiceProvider serviceProvider)
            : base(serviceProvider, "VisualBasic", ".vb")
        {
        }

        protected override CodeDomProvider CreateProvider()
        {
            // A new provider is created on each call, and IsValidClassName disposes it after its
            // check.
            return new VBCodeProvider();
        }
    }
}
