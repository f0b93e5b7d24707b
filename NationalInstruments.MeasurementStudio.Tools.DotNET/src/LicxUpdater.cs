using System;
using EnvDTE;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NationalInstruments.MeasurementStudio.Text;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Provides methods that register a project's .licx files
    /// so that licensed controls can be bound at design time.
    /// </summary>
    internal abstract class LicxUpdater
    {
        #region Constants

        private const int NameIndex = 1;
        private const int VersionIndex = 2;
        private const int PublicKeyTokenIndex = 4;
        private const int NumMatches = 5;
        private const string Separator = ",";
        private const string PublicKeyTokenFormat = "PublicKeyToken={0}";
        protected const string LicxFileName = "licenses.licx";

        #endregion

        #region Fields

        // Members
        protected IServiceProvider _serviceProvider;
        protected Project _project;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LicxUpdater"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider used to create this class.</param>
        /// <param name="project">The <seealso cref="Project"/> to update.</param>
        public LicxUpdater(IServiceProvider serviceProvider, Project project)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(project, "project");

            _serviceProvider = serviceProvider;
            _project = project;
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Updates the project with the <see cref="IMSDotNetClassLibrary"/> object.
        /// </summary>
        public abstract void Update(List<IMsDotNETClassLibrary> classLibraries);

        /// <summary>
        /// Removes all the licensed types from the project element.
        /// </summary>
        public abstract void RemoveAll();

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Updates the project with the <see cref="IMSDotNetClassLibrary"/> object.
        /// </summary>
        public void Update(IMsDotNETClassLibrary classLibrary)
        {
            ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");
            Update(new List<IMsDotNETClassLibrary> { classLibrary });
        }

        /// <summary>
        /// Updates the project with the licensed classes from the collection
        /// of <see cref="IMSDotNetClassLibrary"/> objects.
        /// </summary>
        /// <param name="classLibraries">The collection of <see cref="IMsDotNETClassLibrary"/> objects.</param>
        /// <param name="licxFileEntries">The project's .licx file entries.</param>
        protected void Update(List<IMsDotNETClassLibrary> classLibraries, List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            // Insert the class entries into the list, if the don't already exist.
            int index = SetUpComments(licxFileEntries);

            foreach (IMsDotNETClassLibrary classLibrary in classLibraries)
            {
                if (classLibrary.Licensed)
                {
                    List<string> classTypes = (classLibrary as ClassLibrary).LicensedTypes;
                    if (classTypes != null)
                    {
                        foreach (string classType in classTypes)
                        {
                            if (classLibrary.Selected)
                            {
                                // The check is exact and case-sensitive, so an entry with another
                                // version is kept alongside the new one; IsOutOfDate then reports
                                // it through its count check.
                                if (!licxFileEntries.Contains(classType))
                                {
                                    licxFileEntries.Insert(index, classType);
                                }
                            }
                            else // Remove any types with a matching assembly qualified name
                            {
                                List<string> foundTypes = FindTypes(classType, licxFileEntries);

                                foreach (string foundType in foundTypes)
                                {
                                    licxFileEntries.Remove(foundType);
                                }
                            }
                        }
                    }
                }
            }
            // If no entries remain between comments three and four, the whole comment block is
            // dropped.
            CleanUpComments(licxFileEntries);
        }

        /// <summary>
        /// Removes all the licensed class library types from the project element.
        /// </summary>
        /// <param name="licxFileEntries">The project's .licx file entries.</param>
        protected void RemoveAll(List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            // This throws an exception if it does not exist.
            if (!(_serviceProvider.GetService(typeof(IMsProduct)) is IMsProduct))
            {
                throw new ServiceException(typeof(IMsProduct), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Unknown);
            }

            List<string> removeList = new List<string>();

            foreach (string entry in licxFileEntries)
            {
                // Every entry with five or more parts, meaning any full assembly-qualified name
                // including other vendors', is removed, not just this product's entries.
                if (GetPublicKeyToken(entry) != string.Empty)
                {
                    removeList.Add(entry);
                }
            }

            // Cannot be done in above loop because we are modifying the list.
            foreach (string entry in removeList)
            {
                licxFileEntries.Remove(entry);
            }
            CleanUpComments(licxFileEntries);
        }

        /// <summary>
        /// Removes all licensed types with a certain name from the project element.
        /// </summary>
        /// <param name="name">The name of the types to remove.</param>
        /// <param name="licxFileEntries">The project's .licx file entries.</param>
        protected void Remove(string name, List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            List<string> removeList = new List<string>();

            foreach (string entry in licxFileEntries)
            {
                string assemblyName = GetName(entry);
                if (assemblyName != string.Empty)
                {
                    if (StringUtility.CompareNoCase(name, assemblyName))
                    {
                        removeList.Add(entry);
                    }
                }
            }

            // Cannot be done in above loop because we are modifying the list.
            foreach (string entry in removeList)
            {
                licxFileEntries.Remove(entry);
            }
            CleanUpComments(licxFileEntries);
        }

        /// <summary>
        /// Gets a value indicating whether a .licx file exists in the project.
        /// </summary>
        /// <value>
        /// The value of this property is <see langword="true"/> if a
        /// .licx file exsists in the project items.
        /// </value>
        protected bool ContainsLicxFile
        {
            get
            {
                ProjectItem projectItem = FindProjectItem(_project.ProjectItems, LicxFileName);
                return projectItem != null;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Determine if a list contains a licensed <see cref="IMsDotNETClassLibrary"/>.
        /// </summary>
        /// <param name="classLibraries">A list of components.</param> 
        /// <returns>Returns true if the project contains a licensed component.</returns>
        protected bool HasLicensedClassLibraries(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            foreach (IMsDotNETClassLibrary classLibrary in classLibraries)
            {
                if (classLibrary.Licensed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A direct Item lookup comes first so that a top-level match wins over a nested one;
        /// EnvDTE's Item may throw instead of returning null when nothing is found, which counts as
        /// no match.
        /// </summary>
        public ProjectItem FindProjectItemInternal(ProjectItems projectItems, string fileName)
        {
            ProjectItem projectItem = null;

            if (projectItems != null)
            {
                // Look for a directly matching item first
                // This is needed to avoid looking up a .designer item of a .cs file when
                // a .cs file directly matches it first.
                // FindProjectItem() does a depth recursive search looking at child
                // item's too.
                try
                {
                    projectItem = projectItems.Item(fileName);
                }
                catch (ArgumentException)
                {
                    projectItem = null;
                }
                if (projectItem == null)
                {
                    // Look recursively
                    projectItem = FindProjectItem(projectItems, fileName);
                }
            }

            return projectItem;
        }

        /// <summary>
        /// Recursively searches the project items for the item with the specified name.
        /// Returns null if the item is not found.
        /// </summary>
        protected ProjectItem FindProjectItem(ProjectItems projectItems, string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");

            if (projectItems != null)
            {
                // Depth-first with a case-insensitive match, returning the first hit, so a nested
                // file of the same name may be found before a later top-level one.
                foreach (ProjectItem projectItem in projectItems)
                {
                    if (StringUtility.CompareNoCase(projectItem.Name, name))
                    {
                        return projectItem;
                    }

                    ProjectItem subProjectItem = FindProjectItem(projectItem.ProjectItems, name);

                    if (subProjectItem != null)
                    {
                        return subProjectItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the short name portion of the assembly qualified name of a type.
        /// </summary>
        protected string GetName(string assemblyQualifiedName)
        {
            ParameterCheck.ValidateNotNull(assemblyQualifiedName, "assemblyQualifiedName");

            string[] split = Regex.Split(assemblyQualifiedName, Separator);
            // Fewer than five parts means the line is not an assembly-qualified name (a comment or
            // blank line), and all helpers return empty for it.
            if (split.Length >= 5)
            {
                return split[NameIndex].Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the version portion of the assembly qualified name of a type.
        /// </summary>
        protected string GetVersion(string assemblyQualifiedName)
        {
            ParameterCheck.ValidateNotEmpty(assemblyQualifiedName, "assemblyQualifiedName");

            string[] split = Regex.Split(assemblyQualifiedName, Separator);
            if (split.Length >= 5)
            {
                return split[VersionIndex].Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the public key token of a type.
        /// </summary>
        protected string GetPublicKeyToken(string assemblyQualifiedName)
        {
            ParameterCheck.ValidateNotNull(assemblyQualifiedName, "assemblyQualifiedName");

            string[] split = Regex.Split(assemblyQualifiedName, Separator);
            if (split.Length >= 5)
            {
                return split[PublicKeyTokenIndex].Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the assembly qualified name of a type after removing the version information.
        /// This allows us to compare entries without worrying about the version.
        /// </summary>
        protected string RemoveVersion(string assemblyQualifiedName)
        {
            ParameterCheck.ValidateNotNull(assemblyQualifiedName, "assemblyQualifiedName");

            // For the example above, this gives "Ns.Type, Asm, Culture=neutral,
            // PublicKeyToken=abc", keeping the leading spaces so that such strings compare equal.
            string[] split = Regex.Split(assemblyQualifiedName, Separator);
            if (split.Length >= 5)
            {
                string[] newSplit = new string[split.Length - 1]; 
                int j = 0;
                for (int i = 0; i < split.Length; i++)
                {
                    if (i != VersionIndex)
                    {
                        newSplit[j++] = split[i];
                    }
                }

                return string.Join(Separator, newSplit);
            }
            return string.Empty;
        }

        /// <summary>
        /// Find the types matching a particular type over all 'class' entries.
        /// </summary>
        protected List<string> FindTypes(string type, List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotEmpty(type, "type");
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            List<string> foundEntries = new List<string>();
            string typeWithoutVersion = RemoveVersion(type);
            foreach (string entry in licxFileEntries)
            {
                string entryWithoutVersion = RemoveVersion(entry);
                if (entryWithoutVersion != string.Empty)
                {
                    if (StringUtility.CompareNoCase(typeWithoutVersion, entryWithoutVersion))
                    {
                        foundEntries.Add(entry);
                    }
                }
            }
            return foundEntries;
        }

        /// <summary>
        /// Inserts comments into a list of licensed types.
        /// </summary>
        /// <param name="licxFileEntries">The collection of licensed types.</param>
        private int SetUpComments(List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            // Add comments as necessary.
            if (!licxFileEntries.Contains(Resources.LicxFile_Comments3))
            {
                licxFileEntries.Add(Resources.LicxFile_Comments1);
                licxFileEntries.Add(Resources.LicxFile_Comments2);
                licxFileEntries.Add(Resources.LicxFile_Comments3);
                licxFileEntries.Add(Resources.LicxFile_Comments4);
            }

            return licxFileEntries.IndexOf(Resources.LicxFile_Comments3) + 1;
        }

        /// <summary>
        /// Remove the comments from a list of licensed types.
        /// </summary>
        /// <param name="licxFileEntries">The collection of licensed types.</param>
        private void CleanUpComments(List<string> licxFileEntries)
        {
            ParameterCheck.ValidateNotNull(licxFileEntries, "licxFileEntries");

            // Remove comments if no .NET controls or components are installed
            int index = licxFileEntries.IndexOf(Resources.LicxFile_Comments3);
            int index2 = licxFileEntries.IndexOf(Resources.LicxFile_Comments4);

            // Comments three and four being adjacent means no entries sit between them; if either
            // is missing the index test fails, except when only comment four is at index 0.
            if ((index + 1) == index2)
            {
                licxFileEntries.Remove(Resources.LicxFile_Comments1);
                licxFileEntries.Remove(Resources.LicxFile_Comments2);
                licxFileEntries.Remove(Resources.LicxFile_Comments3);
                licxFileEntries.Remove(Resources.LicxFile_Comments4);
            }
        }

        #endregion
    }
}
