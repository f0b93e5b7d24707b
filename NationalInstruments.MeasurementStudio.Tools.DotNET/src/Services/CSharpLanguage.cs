/*
 * Plugs C# into CodeDomLanguage as "CSharp" with extension ".cs", checking class names with the C#
 * CodeDom provider.
 */
using System;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// The C# language service.
    /// </summary>
    internal class CSharpLanguage : CodeDomLanguage, IMsCSharpLanguage
    {
        public CSharpLanguage(IServiceProvider serviceProvider)
            : base(serviceProvider, "CSharp", ".cs")
        {
        }

        protected override CodeDomProvider CreateProvider()
        {
            // A new provider is created on each call, and IsValidClassName disposes it when it is
            // done.
            return new CSharpCodeProvider();
        }
    }
}
