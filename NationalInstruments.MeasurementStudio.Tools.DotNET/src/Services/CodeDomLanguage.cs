using System;
using System.CodeDom.Compiler;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// A language service backed by the language's CodeDom provider: its name, its file extension
    /// and its rule for class names.
    /// </summary>
    internal abstract class CodeDomLanguage : ServiceProvider, IMsLanguage
    {
        private readonly string _name;
        private readonly string _dottedDefaultExtension;

        protected CodeDomLanguage(IServiceProvider serviceProvider, string name, string dottedDefaultExtension)
            : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            _name = name;
            _dottedDefaultExtension = dottedDefaultExtension;
        }

        public string Name
        {
            get { return _name; }
        }

        public string DottedDefaultExtension
        {
            get { return _dottedDefaultExtension; }
        }

        /// <summary>
        /// A class name is any non-empty identifier the language accepts (keywords excluded).
        /// </summary>
        public bool IsValidClassName(string name)
        {
            using (CodeDomProvider provider = CreateProvider())
            {
                return !string.IsNullOrEmpty(name) && provider.IsValidIdentifier(name);
            }
        }

        protected abstract CodeDomProvider CreateProvider();
    }
}
