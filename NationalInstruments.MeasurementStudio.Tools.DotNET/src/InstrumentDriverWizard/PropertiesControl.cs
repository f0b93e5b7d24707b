/*
 * A user control that shows a header label above a property grid. It creates one GeneratorOptions
 * object and keeps reusing it: UpdateGeneratorOptions refreshes that object from a driver, shows
 * it in the grid, sets its class name and enables the grid. The label is highlighted while the
 * grid has focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal partial class PropertiesControl : UserControl
    {
        /// <summary>
        /// The same instance survives every update, so the GeneratorOptions getter always returns
        /// the object the grid is editing.
        /// </summary>
        private GeneratorOptions _generatorOptions;
        public PropertiesControl()
        {
            InitializeComponent();
            _generatorOptions = new GeneratorOptions();
        }

        public Object SelectedObject
        {
            get { return propertyGrid.SelectedObject; }
            set
            {
                ParameterCheck.NoValidation(value, "value");
                propertyGrid.SelectedObject = value;
            }
        }

        public GeneratorOptions GeneratorOptions
        {
            get { return _generatorOptions; }
        }

        public void UpdateGeneratorOptions(Driver driver, String className)
        {
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotEmpty(className, "className");
            _generatorOptions.UpdateFromDriver(driver);
            // The options object is assigned to the grid again on each update, after being
            // refreshed from the driver.
            propertyGrid.SelectedObject = _generatorOptions;
            _generatorOptions.ClassName = className;
            propertyGrid.Enabled = true;
        }

        public Label Label
        {
            get { return label; }
        }

        public PropertyGrid PropertyGrid
        {
            get { return propertyGrid; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clicking the header moves focus to the grid, which raises Enter and highlights the
        /// label.
        /// </summary>
        private void label_Click(object sender, EventArgs e)
        {
            ParameterCheck.ValidateNotNull(sender, "sender");
            ParameterCheck.ValidateNotNull(e, "e");
            propertyGrid.Select();
        }

        private void propertyGrid_Enter(object sender, EventArgs e)
        {
            ParameterCheck.ValidateNotNull(sender, "sender");
            ParameterCheck.ValidateNotNull(e, "e");
            label.BackColor = SystemColors.Highlight;
            label.ForeColor = SystemColors.HighlightText;
        }

        private void propertyGrid_Leave(object sender, EventArgs e)
        {
            ParameterCheck.ValidateNotNull(sender, "sender");
            ParameterCheck.ValidateNotNull(e, "e");
            // Restores InactiveBorder, which differs from the ActiveBorder color the label starts
            // with.
            label.BackColor = SystemColors.InactiveBorder;
            label.ForeColor = SystemColors.ControlText;
        }
    }
}
