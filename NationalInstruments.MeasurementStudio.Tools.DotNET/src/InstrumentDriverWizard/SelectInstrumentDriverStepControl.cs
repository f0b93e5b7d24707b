/*
 * Runs the wizard step where the user names a function panel file, either by typing it or through
 * the Browse button's file dialog. Every text change, including one made by the dialog, re-checks
 * the path and turns the wizard's Next button on or off. Path hands the typed text to later steps.
 * lastBrowsedDirectory remembers where the dialog should open and is seeded from the installed IVI
 * or VXI driver folders through the IMsInstrumentDriverHelper service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    /// <summary>
    /// Summary description for SelectInstrumentDriverStepControl.
    /// </summary>
    internal partial class SelectInstrumentDriverStepControl : WizardStepControl
    {
        /// <summary>
        /// Empty means not yet seeded, and while it stays empty each Browse click asks the helper
        /// service again. After a successful browse it holds the full path of the chosen file, not
        /// its folder.
        /// </summary>
        private string lastBrowsedDirectory;
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectInstrumentDriverStepControl()
        {
            InitializeComponent();
            lastBrowsedDirectory = String.Empty;
        }

        /// <summary>
        /// Returns the path of the function panel file.
        /// </summary>
        public string Path
        {
            // Raw text box contents, which may be any text; Next is only enabled while this text
            // names an existing .fp or .lfp file.
            get { return textBox1.Text; }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ParameterCheck.ValidateNotNull(sender, "sender");
            ParameterCheck.ValidateNotNull(e, "e");

            try
            {
                if (lastBrowsedDirectory == String.Empty)
                {
                    string IVIDirectory = null;
                    string VXIDirectory = null;

                    // The as cast yields null when the service is missing or of another type. The
                    // ServiceException thrown then reaches the catch below.
                    IMsInstrumentDriverHelper helper = GetService(typeof(IMsInstrumentDriverHelper)) as IMsInstrumentDriverHelper;
                    if (helper == null)
                        throw new ServiceException(typeof(IMsInstrumentDriverHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Error);

                    if (helper.IviIsInstalled)
                        IVIDirectory = helper.IviDriverDirectory;

                    if (helper.VxiPnpIsInstalled)
                        VXIDirectory = helper.VxiPnpDirectory;

                    // The IVI folder wins when both are installed; with neither,
                    // lastBrowsedDirectory stays empty.
                    if (IVIDirectory != null)
                        lastBrowsedDirectory = IVIDirectory;
                    else if (VXIDirectory != null)
                        lastBrowsedDirectory = VXIDirectory;
                }

                using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    // The dialog starts in the text itself if it is a folder, or in the parent of
                    // an existing file (C:\Drivers for C:\Drivers\dmm.fp). Otherwise it starts in
                    // the remembered location.
                    if (textBox1.Text.Length > 0)
                    {
                        if (Directory.Exists(textBox1.Text))
                        {
                            dialog.InitialDirectory = textBox1.Text;
                        }
                        else if (File.Exists(textBox1.Text))
                        {
                            dialog.InitialDirectory = Directory.GetParent(textBox1.Text).FullName;
                        }
                        else
                        {
                            dialog.InitialDirectory = lastBrowsedDirectory;
                        }
                    }
                    else
                    {
                        dialog.InitialDirectory = lastBrowsedDirectory;
                    }
                    dialog.Filter = Resources.InstrumentDriverWizardBrowseFilter;
                    // FilterIndex is 1-based, so the first entry of the resource filter is
                    // selected.
                    dialog.FilterIndex = 1;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Setting Text raises TextChanged, which re-validates the chosen file and
                        // updates Next.
                        textBox1.Text = (lastBrowsedDirectory = dialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the helper lookup, the directory checks or the dialog are reported
                // through ExceptionHandler and do not escape the click handler.
                ExceptionHandler.HandleException(this, ex, PublicResources.ContactNationalInstruments, ErrorType.Error);
            }
        }

        /// <summary>
        /// Each time the step is shown, Next is set by the text box check, so a path kept from an
        /// earlier visit enables it again; Back and Finish stay off on this step.
        /// </summary>
        public override void BeforeShow(Dictionary<string, object> wizardSettings)
        {
            ParameterCheck.ValidateNotNull(wizardSettings, "wizardSettings");

            WizardDialog.WizardDescription.ForeColor = System.Drawing.Color.Black;
            // The handler is called directly to apply the current text. It receives textBox1 and
            // EventArgs.Empty because it checks both arguments with ValidateNotNull.
            textBox1_TextChanged(textBox1, EventArgs.Empty);
            WizardDialog.WizardFinishButton.Enabled = false;
            WizardDialog.WizardBackButton.Enabled = false;
        }

        /// <summary>
        /// Next is enabled only for an existing file whose extension is .fp or .lfp, compared
        /// case-insensitively, so "DRV.FP" passes and a folder, a missing path or text that is no
        /// path does not.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            ParameterCheck.ValidateNotNull(sender, "sender");
            ParameterCheck.ValidateNotNull(e, "e");

            if (textBox1.Text.Length > 0)
            {
                // FileInfo throws on text with characters no path may hold; such text names no file.
                FileInfo info = null;
                try
                {
                    info = new FileInfo(textBox1.Text);
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
                if (info != null && info.Exists)
                {
                    // FileInfo.Extension keeps the leading dot and only the last part, so
                    // "drv.v1.fp" gives ".fp" and passes, while "drv.fpx" gives ".fpx" and fails.
                    if (String.Compare(info.Extension, ".fp", true) == 0 || String.Compare(info.Extension, ".lfp", true) == 0)
                    {
                        WizardDialog.WizardNextButton.Enabled = true;
                    }
                    else
                    {
                        WizardDialog.WizardNextButton.Enabled = false;
                    }
                }
                else
                {
                    WizardDialog.WizardNextButton.Enabled = false;
                }
            }
            else
            {
                WizardDialog.WizardNextButton.Enabled = false;
            }
        }
    }
}
