namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal partial class PropertiesControl
    {
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            this.label = new System.Windows.Forms.Label();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.label.Dock = System.Windows.Forms.DockStyle.Top;
            this.label.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label.Location = new System.Drawing.Point(0, 0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(148, 16);
            this.label.TabIndex = 0;
            this.label.Text = "Properties";
            this.label.Click += new System.EventHandler(this.label_Click);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(0, 16);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid.Size = new System.Drawing.Size(148, 132);
            this.propertyGrid.TabIndex = 1;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.Enter += new System.EventHandler(this.propertyGrid_Enter);
            this.propertyGrid.Leave += new System.EventHandler(this.propertyGrid_Leave);
            // 
            // PropertiesControl
            // 
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoSize = true;
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.label);
            this.Name = "PropertiesControl";
            this.Size = new System.Drawing.Size(148, 148);
            this.ResumeLayout(false);
        }
    }
}
