using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using EnvDTE;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Keeps a web project's license.licx file in step through the open editor window, and not by
    /// writing to disk directly.
    /// </summary>
    internal class AspLicxUpdater : LicxUpdater
    {
        #region Global Constants

        /// <summary>
        /// The document Kind of EnvDTE.TextDocument specifies a text-based document
        /// </summary>
        const string TextDocumentModel = "TextDocument";

        /// <summary>
        /// Relative path to the NewFileItems subdirectory in MS's installation directory.
        /// </summary>
        const string NewTextFileSubDir = @"NewFileItems\TextFile.txt";

        #endregion

        /// <summary>
        /// Both arguments go straight to the base class, which keeps them as _serviceProvider and
        /// _project.
        /// </summary>
        public AspLicxUpdater(IServiceProvider serviceProvider, Project project)
            :base(serviceProvider, project)
        { }

        /// <summary>
        /// Updates a licx file item in Visual Studio to contains the licensed controls in the project.
        /// </summary>
        /// <param name="classLibraries"></param>
        public override void Update(List<IMsDotNETClassLibrary> classLibraries)
        {
            // A null list is an error, while a list without licensed controls just makes this a
            // no-op.
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            // Do not do any work if the classLibraries (controls) have no licensed controls in it.
            if (!HasLicensedClassLibraries(classLibraries))
                return;

            #region create the license.licx file if it doesn't exist
            // The file is created only when licensed controls exist, so a project with none never
            // gains an empty licx file.
            if (!ContainsLicxFile)
            {
                // Add a new text item to the project.
                IMsDirectories directories = _serviceProvider.GetService(typeof(IMsDirectories)) as IMsDirectories;
                // Creating the file needs the install directory, so a missing service is raised as
                // an error and not skipped.
                if (directories == null)
                    throw new ServiceException(typeof(IMsDirectories), PublicResources.RepairOrReinstallMeasurementStudio);
                string msNewTextFileItem = Path.Combine(directories.VisualStudioEnvironmentDirectory, NewTextFileSubDir);

                // The new item is named after the licx file and based on the plain text file
                // template, so the lookup below finds it by that name.
                _project.ProjectItems.AddFromTemplate(msNewTextFileItem, LicxFileName);
            }
            #endregion

            #region Retrieve information from the licx file item.
            // The license.licx file may have been created but then deleted from the project. 
            // Make sure it is present before trying to open it.
            ProjectItem licxItem = null;
            try
            {
                // A failed lookup counts the same as a missing item, so this update gives up
                // quietly instead of throwing.
                licxItem = FindProjectItemInternal(_project.ProjectItems, LicxFileName);
            }
            catch { }

            if (licxItem == null)
                return;

            // get the current state of the document
            bool wasOpen = licxItem.get_IsOpen(Constants.vsViewKindPrimary);

            // open the licx file as a Text Document.
            // for information on how to "Open With an Editor", see: http://msdn.microsoft.com/en-us/library/ms228772.aspx
            Window licxTextWindow = licxItem.Open(Constants.vsViewKindPrimary);
            // Returning here leaves no window to close, so a window that could not be opened never
            // needs restoring.
            if (licxTextWindow == null) // unable to open window... return;
                return;
            if (licxTextWindow.Document == null) // unable to open window... return;
                return;
            // Every exit from here on, including the read-only warning and a failed cast, still
            // passes through the finally block, so a window opened only for this edit is closed
            // again.
            try
            {
                // A read-only file is warned about and left untouched instead of being edited.
                if (licxTextWindow.Document.ReadOnly) // document is read only. warn the user and cancel.
                {
                    VsMessageBox.Show(_serviceProvider, Resources.LicxFileReadOnly);
                    return;
                }
            
                TextDocument licxTextDocument = licxTextWindow.Document.Object(TextDocumentModel) as TextDocument;
                // Without a text model the entries cannot be read or written, so nothing is
                // changed.
                if (licxTextDocument == null)
                    return; // this can occur if the TextDocumentModel is not suppored by Visual Studio.
                #endregion

                #region Update the Licx Text
                // read the existing licx file entries.
                List<string> licxFileEntries = ReadLicxFile(licxTextDocument);

                // update the licx file entries.
                Update(classLibraries, licxFileEntries);

                // write the entries back to the licx file.
                WriteLicxFile(licxTextDocument, licxFileEntries);

                #endregion

            }
            finally
            {
                // restore the document to its previous state
                if (!wasOpen)
                    licxTextWindow.Close(vsSaveChanges.vsSaveChangesYes);
            }
        }

        /// <summary>
        /// Clears every entry the base class's RemoveAll removes from the licx file, keeping the
        /// file's prior open or closed state.
        /// </summary>
        public override void RemoveAll()
        {
            // Removing entries never creates the file; with no licx file there is nothing to
            // clear.
            if (!ContainsLicxFile)
                return;

            #region Retrieve information from the licx file item.
            // The license.licx file may have been created but then deleted from the project. 
            // Make sure it is present before trying to open it.
            ProjectItem licxItem = null;
            try
            {
                licxItem = FindProjectItemInternal(_project.ProjectItems, LicxFileName);
            }
            catch { }

            if (licxItem == null)
                return;

            // get the current state of the document
            bool wasOpen = licxItem.get_IsOpen(Constants.vsViewKindPrimary);

            // open the licx file as a Text Document.
            // for information on how to "Open With an Editor", see: http://msdn.microsoft.com/en-us/library/ms228772.aspx
            Window licxTextWindow = licxItem.Open(Constants.vsViewKindPrimary);
            if (licxTextWindow == null) // unable to open window... return;
                return;

            // Once we've opened the file, we need to make sure that we're not messing with the "source safe file" if
            // the project is under Source Safe control, we need to check the user out first.
            // we'll let Visual Studio handle this step.
            
            try
            {
                // Focusing the window makes it the active document, and the read-only check and
                // text lookup below go through ActiveDocument.
                licxTextWindow.SetFocus();
                DTE dte = _serviceProvider.GetService(typeof(DTE)) as DTE;
                if (dte == null)
                    throw new ServiceException(typeof(DTE), PublicResources.RepairOrReinstallMeasurementStudio);
                // This reads the read-only flag from whatever document is active, which relies on
                // SetFocus above having made the licx window active.
                if (dte.ActiveDocument.ReadOnly)
                    return;
                TextDocument licxTextDocument = licxTextWindow.DTE.ActiveDocument.Object(TextDocumentModel) as TextDocument;
                if (licxTextDocument == null)
                    return; // this can occur if the TextDocumentModel is not suppored by Visual Studio.

                #endregion

                #region Update the Licx Text
                // read the existing licx file entries.
                List<string> licxFileEntries = ReadLicxFile(licxTextDocument);

                // update the licx file entries.
                RemoveAll(licxFileEntries);

                // write the entries back to the licx file.
                WriteLicxFile(licxTextDocument, licxFileEntries);

                #endregion

            }
            finally
            {
                // restore the document to its previous state
                if (!wasOpen)
                    licxTextWindow.Close(vsSaveChanges.vsSaveChangesYes);
            }
        }

        /// <summary>
        /// reads the information from the license.licx file
        /// </summary>
        /// <param name="licxTextDocument"></param>
        /// <returns></returns>
        private List<string> ReadLicxFile(TextDocument licxTextDocument)
        {
            ParameterCheck.ValidateNotNull(licxTextDocument, "licxTextDocument");
            EditPoint editPoint = licxTextDocument.StartPoint.CreateEditPoint() as EditPoint;
            // A missing edit point is taken as nothing to read, so the base update begins from no
            // entries.
            if (editPoint == null) // the file is empty... nothing to do.
                return new List<string>();
            // Splitting on all three separators with RemoveEmptyEntries drops blank lines, so
            // "A\r\n\r\nB" yields exactly two entries, "A" and "B", whatever line ending the file
            // uses.
            return new List<string>(editPoint.GetText(licxTextDocument.EndPoint).Split(new[] { "\r", "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Writes text to the EnvDTE.TextDocument(.licx)
        /// </summary>
        /// <param name="licxTextDocument"></param>
        /// <param name="licxFileEntries"></param>
        private void WriteLicxFile(TextDocument licxTextDocument, List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotNull(licxTextDocument, "licxTextDocument");
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");
            EditPoint ep = licxTextDocument.StartPoint.CreateEditPoint() as EditPoint;
            // Without an edit point the document is left exactly as it was.
            if (ep == null) // no edit point available... nothing to do.
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string licxEntry in licxFileEntries)
            {
                sb.AppendLine(licxEntry);
            }
            // The whole old text is deleted before the rebuilt text goes in, so the file ends up
            // holding only the given entries, each followed by a newline; an empty list leaves the
            // file empty.
            ep.Delete(licxTextDocument.EndPoint);
            ep.Insert(sb.ToString());
        }

    }
}
