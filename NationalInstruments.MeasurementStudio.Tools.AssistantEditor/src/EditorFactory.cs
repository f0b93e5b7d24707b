using System;
using System.Runtime.InteropServices;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor
{
    /// <summary>
    /// Implements the factory for creating MAX Task editors.
    /// </summary>
    [Guid("50bd1ac0-ca63-4439-b49f-332dca220183")]
    internal class EditorFactory : NationalInstruments.MeasurementStudio.VisualStudio.Shell.EditorFactory
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EditorFactory class.
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        public EditorFactory(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        #endregion Constructor
        #region Methods

        /// <summary>
        /// Template method to ask the derived class for an editor object.
        /// </summary>
        /// <returns>
        /// An editor object that can be used in this editor factory.
        /// </returns>
        protected override NationalInstruments.MeasurementStudio.VisualStudio.Shell.EditorControl CreateEditorControl()
        {
            // Passes itself as service provider, so every editor resolves services through this
            // factory.
            return new EditorControl(this);
        }

        #endregion Methods
        #region Properties

        /// <summary>
        /// A short name to help identify the editor.  
        /// For example, "Run Time Task Editor."  Does not include the 
        /// element name.  This will be used in the save prompts.
        /// </summary> 
        protected override string Name
        {
            // Localized name shown in save prompts.
            get { return Resources.AssistantEditorFactoryName; }
        }

        #endregion Properties
    }
}
