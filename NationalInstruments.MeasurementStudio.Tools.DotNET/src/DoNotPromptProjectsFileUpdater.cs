/*
 * Records project GUIDs, one per line, in a text file beside the running assembly, and checks
 * whether a project is listed. FileContainsProject only reads the file; UpdateFileWithProjects
 * appends GUIDs and writes the whole list back.
 */
using System;
using EnvDTE;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using NationalInstruments.MeasurementStudio.IO;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Keeps the list of projects for which the user is not prompted again.
    /// </summary>
    internal class DoNotPromptProjectsFileUpdater
    {
        #region Constants

        private const string FileName = "DoNotPromptProjects.txt";

        #endregion

        #region Static Properties

        private static string FilePath
        {
            get
            {
                // The path is recomputed from the executing assembly's location on every access.
                FileInfo executingAssemblyLocationInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                return Path.Combine(executingAssemblyLocationInfo.DirectoryName, FileName);
            }
        }

        #endregion

        #region Static Methods

        public static bool FileContainsProject(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            string filePath = FilePath;

            // A missing file means no project is recorded, so no file is created here.
            if (!File.Exists(filePath))
            {
                return false;
            }

            string projectId = VsUtilities.GetProjectGuid(project).ToString();

            List<string> lines = IOUtility.ReadFile(filePath);

            // Matches whole lines exactly against the Guid's default string form.
            return lines.Contains(projectId);
        }

        public static void UpdateFileWithProjects(List<Project> projects)
        {
            ParameterCheck.ValidateNotNull(projects, "projects");

            string filePath = FilePath;

            if (!File.Exists(filePath))
            {
                // Close releases the handle so ReadFile can open the new empty file.
                File.Create(filePath).Close();
            }

            List<string> projectIds = IOUtility.ReadFile(filePath);

            foreach (Project project in projects)
            {
                Guid projectId = VsUtilities.GetProjectGuid(project);

                // Duplicates are not checked, so a listed project is appended again.
                projectIds.Add(projectId.ToString());
            }

            IOUtility.WriteFile(filePath, projectIds);
        }

        #endregion
    }
}
