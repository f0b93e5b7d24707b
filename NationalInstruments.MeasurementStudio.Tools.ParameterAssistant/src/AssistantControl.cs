using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// The tool window's control: a property grid that shows the properties of the visible
    /// parameter assistant providers.
    /// </summary>
    internal class AssistantControl : UserControl
    {
        private readonly PropertyGrid _grid = new PropertyGrid();
        private readonly ParameterProvider _parameterProvider = new ParameterProvider();

        public AssistantControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ToolbarVisible = false;
            _grid.SelectedObject = _parameterProvider;
            Controls.Add(_grid);
        }

        /// <summary>Gets the grid.</summary>
        public PropertyGrid Grid
        {
            get { return _grid; }
        }

        /// <summary>Gets the object the grid shows, which holds the providers.</summary>
        public ParameterProvider ParameterProvider
        {
            get { return _parameterProvider; }
        }
    }
}
