using System;
using System.IO;
using EnvDTE;
using NationalInstruments.MeasurementStudio.IO;
using NationalInstruments.MeasurementStudio.Text;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Handles the .NET specifc .NET file modifications.
    /// </summary>
    internal class DotNETLicxUpdater : LicxUpdater
    {
        #region Constants

        private const string PropertiesDirectory = @"Properties\";
        private const string MyProjectDirectory = @"My Project\";
        private const string DirectoryFormat = "{0}{1}";

        #endregion

        #region Fields
        
        private string _path;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNETLicxUpdater"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider used to create this class.</param>
        /// <param name="project">The <seealso cref="Project"/> to update.</param>
        public DotNETLicxUpdater(IServiceProvider serviceProvider, Project project)
            : base(serviceProvider, project)
        {
            // The path is resolved once, so a licx file created later in another folder is not
            // picked up by this instance.
            _path = GetPath();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the project with the <see cref="IMSDotNetClassLibrary"/> object.
        /// </summary>
        public override void Update(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            // Without a licensed library nothing is created or changed, so projects without
            // licensed components never get a licx file.
            if (HasLicensedClassLibraries(classLibraries))
            {
                if (!File.Exists(_path))
                {
                    File.Create(_path).Close();
                }

                // A read-only file is reported to the user and left as is instead of failing when
                // it is opened for writing.
                if (IOUtility.IsReadOnly(_path))
                {
                    VsMessageBox.Show(_serviceProvider, Resources.LicxFileReadOnly);
                    return;
                }

                using (FileStream file = File.Open(_path, FileMode.Open, FileAccess.ReadWrite))
                {
                    if (file == null)
                    {
                        return;
                    }

                    if (!(file.CanRead && file.CanSeek && file.CanWrite))
                    {
                        return;
                    }

                    // The file is added to the project before the entries are written, so an empty
                    // new file can be added; a permission failure is ignored and the entries are
                    // still written.
                    if (_project != null && !ContainsLicxFile)
                    {
                        try
                        {
                            _project.ProjectItems.AddFromFile(_path);
                        }
                        catch (AccessViolationException)
                        {
                            // We get this exception when we do not have permission 
                            // to add the file to the project.
                        }
                    }

                    // Reading, updating and rewriting share one open stream, so the file is
                    // truncated and rewritten in place under the same handle.
                    List<string> licxFileEntries = ReadLicxFile(file);
                    Update(classLibraries, licxFileEntries);
                    WriteLicxFile(file, licxFileEntries);
                }
            }
        }

        /// <summary>
        /// Removes all the licensed types from the project element.
        /// </summary>
        public override void RemoveAll()
        {
            // A missing or read-only file makes this a silent no-op, without the message that
            // Update shows.
            if (!File.Exists(_path))
            {
                return;
            }

            if (IOUtility.IsReadOnly(_path))
            {
                return;
            }

            using (FileStream file = File.Open(_path, FileMode.Open, FileAccess.ReadWrite))
            {
                if (file == null)
                {
                    return;
                }

                if (!(file.CanRead && file.CanSeek && file.CanWrite))
                {
                    return;
                }

                List<string> licxFileEntries = ReadLicxFile(file);
                RemoveAll(licxFileEntries);
                WriteLicxFile(file, licxFileEntries);
            }
        }

        /// <summary>
        /// Removes the licensed types with the specified name from the project element.
        /// </summary>
        /// <param name="name">The assembly name of the licensed types to remove.</param>
        public void Remove(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");

            if (!File.Exists(_path))
            {
                return;
            }

            if (IOUtility.IsReadOnly(_path))
            {
                return;
            }

            using (FileStream file = File.Open(_path, FileMode.Open, FileAccess.ReadWrite))
            {
                if (file == null)
                {
                    return;
                }

                if (!(file.CanRead && file.CanSeek && file.CanWrite))
                {
                    return;
                }

                List<string> licxFileEntries = ReadLicxFile(file);
                Remove(name, licxFileEntries);
                WriteLicxFile(file, licxFileEntries);
            }
        }

        /// <summary>
        /// Determine if an entry with the specified name is in the project.
        /// </summary>
        /// <param name="name">The assembly name of the licensed types to search for.</param>
        /// <returns>A value indicating whether an entry with the specified name
        /// is in the project.</returns>
        public bool IsInFile(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");

            // Read file
            if (!File.Exists(_path))
            {
                return false;
            }

            // Open file
            using (FileStream file = File.Open(_path, FileMode.Open, FileAccess.Read))
            {
                if (file == null)
                {
                    return false;
                }

                if (!(file.CanRead && file.CanSeek))
                {
                    return false;
                }

                // Only entries with at least five comma-separated parts have a name; comments and
                // blank lines give an empty name and are skipped.
                List<string> licxFileEntries = ReadLicxFile(file);

                // Check to see if one of the types with the specified name is not licensed
                foreach (string type in licxFileEntries)
                {
                    string assemblyName = GetName(type);
                    if (assemblyName != string.Empty)
                    {
                        if (StringUtility.CompareNoCase(name, assemblyName))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determine if any entry has a version that does not match
        /// the version of the specified <see cref="ClassLibrary"/>
        /// </summary>
        /// <param name="classLibraries">A list of class libraries that determines if the licx file 
        /// is outofdate.</param> 
        /// <returns>Returns true if the licx file is out of date.</returns>
        public bool IsOutOfDate(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            // It cannot be out of date if it does not exist or has nothing in it
            if (classLibraries.Count == 0)
            {
                return false;
            }

            if (!File.Exists(_path))
            {
                return false;
            }

            // Open file
            using (FileStream file = File.Open(_path, FileMode.Open, FileAccess.Read))
            {
                if (file == null)
                {
                    return false;
                }

                if (!(file.CanRead && file.CanSeek))
                {
                    return false;
                }

                List<string> licxFileEntries = ReadLicxFile(file);


                // Check all the licensed class libraries
                foreach (IMsDotNETClassLibrary classLibrary in classLibraries)
                {
                    if (classLibrary.Licensed)
                    {
                        // The cast assumes every licensed library is a ClassLibrary; any other
                        // implementation causes a NullReferenceException here.
                        List<string> classTypes = (classLibrary as ClassLibrary).LicensedTypes;
                        if (classTypes != null)
                        {
                            foreach (string classType in classTypes)
                            {
                                List<string> foundLicxEntries = FindTypes(classType, licxFileEntries);

                                // Incorrect count indicates out of date (new .lcx entries).
                                if (foundLicxEntries.Count != 1)
                                {
                                    return true;
                                }

                                // Check to see if version is correct
                                if (!StringUtility.CompareNoCase(GetVersion(classType), GetVersion(foundLicxEntries[0])))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        private List<string> ReadLicxFile(FileStream file)
        {
            ParameterCheck.ValidateNotNull(file, "file");

            // Our elements are either empty strings or contain a class which we want to save.
            List<string> licxFileEntries = new List<string>();

            // Read any existing licensed classes.
            StreamReader sr = new StreamReader(file);
            if (sr != null)
            {
                string s = sr.ReadLine();
                while (s != null)
                {
                    licxFileEntries.Add(s.Trim());
                    s = sr.ReadLine();
                }
            }

            return licxFileEntries;
        }

        private void WriteLicxFile(FileStream file, List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotNull(file, "file");
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            // Truncating first keeps old text from being left after a shorter rewrite.
            file.SetLength(0);

            // Write all of our elements back out to the file
            StreamWriter sw = new StreamWriter(file);
            foreach (string licxFileEntry in licxFileEntries)
            {
                sw.WriteLine(licxFileEntry);
            }
            // Closing the writer flushes it and also closes the underlying stream, so no stream
            // operation can follow WriteLicxFile.
            sw.Close();
        }

        /// <summary>
        /// Returns the full path to the Licx file.
        /// </summary>
        /// <returns>The full path to the Licx file.</returns>
        private string GetPath()
        {
            string path = string.Empty;

            if (_project != null)
            {
                string projectDirectory = StringUtility.EnsureTrailingBackslash(Path.GetDirectoryName(_project.FileName));
                string propertiesPath = string.Format(DirectoryFormat, projectDirectory, PropertiesDirectory);
                string myProjectPath = string.Format(DirectoryFormat, projectDirectory, MyProjectDirectory);

                // An existing licx file in the project folder wins; otherwise it goes under
                // Properties (C#) or My Project (VB), and failing both, the project folder.
                path = string.Format(DirectoryFormat, projectDirectory, LicxFileName);

                if (!File.Exists(path))
                {
                    if (Directory.Exists(propertiesPath))
                    {
                        path = string.Format(DirectoryFormat, propertiesPath, LicxFileName);
                    }
                    else if (Directory.Exists(myProjectPath))
                    {
                        path = string.Format(DirectoryFormat, myProjectPath, LicxFileName);
                    }
                }
            }
            return path;
        }

        #endregion
    }
}
