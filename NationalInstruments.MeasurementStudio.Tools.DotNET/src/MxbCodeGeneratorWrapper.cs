/*
 * Subclass of MxbCodeGenerator that re-exposes its members and adds write-only InputFilePath and
 * DefaultNamespace setters assigning backing fields directly. Each member is declared with new, so
 * it hides rather than overrides: calls through a MxbCodeGenerator or SingleFileGenerator
 * reference still reach the base implementations.
 */
using System;
using System.Runtime.InteropServices;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    class MxbCodeGeneratorWrapper : MxbCodeGenerator
    {
        protected new string Name
        {
            get { return base.Name; }
        }

        protected new void HandleException(Exception exception, string suggestion, ErrorType errorType)
        {
            base.HandleException(exception, suggestion, errorType);
        }

        protected new string DefaultExtension
        {
            get { return base.DefaultExtension; }
        }

        protected new string Generate()
        {
            return base.Generate();
        }

        protected new Guid GetAssistantGuid(ProjectType projectType)
        {
            return base.GetAssistantGuid(projectType);
        }

        protected new string InputFilePath
        {
            set { _inputFilePath = value; }
        }

        protected new string DefaultNamespace
        {
            set { _defaultNamespace = value; }
        }
    }
}
