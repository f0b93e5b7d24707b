using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// MIB Document Persistance related functions
    /// </summary>
    internal static class MdfHelper
    {
        #region members

        internal const string InstallerFileExtension = "iip";
        internal const string PatchFileExtension = "ipp";

        internal const string PropertySetterValueName = "value";
        internal const string Unknown = "<Unknown>";
        internal const string DefaultApplicationDirectoryRoot = "ProgramFilesFolder";
        /// <summary>
        /// Two-digit day, month and year, then hour, minute and second, each group in brackets. The
        /// resolution is one second, so calls in the same second produce the same folder name.
        /// </summary>
        private const string DateTimeFormat = "[dd MM yy][HH mm ss]";

        #endregion members

        #region Methods

        #region Is 64bit
        /// <summary>
        /// IntPtr is 8 bytes only in a 64-bit process, so this reflects the running process, not
        /// the operating system.
        /// </summary>
        internal static readonly bool Is64BitProcess = (IntPtr.Size == 8);
        #endregion

        /// <summary>
        /// Splits the value string with value saperators.
        /// </summary>
        /// <param name="destinationList">List to containing splits.</param>
        /// <param name="value">String representing the source string with seperators.</param>
        /// <param name="separator">seperator character</param>
        internal static void SplitAndAddToList(IList<string> destinationList, string value, char separator)
        {
            // A null list, or a null or blank value, adds nothing and raises no error.
            if (destinationList == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            // Adjacent separators produce empty segments, and these are candidates too. The
            // duplicate check uses the trimmed segment, but the segment is added exactly as split.
            string[] stringValue = value.Split(separator);

            foreach (string item in stringValue)
            {
                if (!destinationList.Contains(item.Trim()))
                {
                    destinationList.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds all the elements of the source to the destinations lists.
        /// </summary>
        /// <param name="destinationList">List of source to added.</param>
        /// <param name="sourceList">List of destination to be added</param>
        /// <param name="type">type of the source object to be considered</param>
        internal static void AddToList(IList destinationList, IEnumerable sourceList, Type type)
        {
            AddToList(destinationList, sourceList, type, false);
        }

        /// <summary>
        /// Adds all the elements of the source to the destinations lists.
        /// </summary>
        /// <param name="destinationList">List to be added to.</param>
        /// <param name="sourceList">List whose elements to be added.</param>
        /// <param name="type">type of the source object to be considered</param>
        /// <param name="uniqueObjectsOnly">true to add only the unique objects, false to add all the objects</param>
        internal static void AddToList(IList destinationList, IEnumerable sourceList, Type type, bool uniqueObjectsOnly)
        {
            if (destinationList == null || sourceList == null)
            {
                return;
            }

            foreach (object item in sourceList)
            {
                if (item == null)
                {
                    continue;
                }

                //check whether the source object matches the destination object type
                if ((type != item.GetType()) &&
                    !item.GetType().IsAssignableFrom(type) &&
                    !type.IsAssignableFrom(item.GetType()))
                {
                    continue;
                }

                //add the source object to the destination collection if unique
                if (uniqueObjectsOnly == false || !destinationList.Contains(item))
                {
                    destinationList.Add(item);
                }
            }
        }
        /// <summary>
        /// Gets the merge module path.
        /// </summary>
        /// <returns>program files + merge module path</returns>
        internal static string GetMergeModulePaths()
        {
            return string.Format("{0}",
                                System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) +
                                "\\Common Files\\Merge Modules");
        }

        /// <summary>
        /// Gets the default build directory path.
        /// </summary>
        /// <returns></returns>
        internal static string GetDefaultBuildDirectoryPath()
        {
            // GetTempPath ends with a backslash. It is trimmed here so that the format's own "\\"
            // does not double it.
            return string.Format("{0}\\{1}{2}", TruncateSeparatorCharacter(Path.GetTempPath()), "National Instruments\\MIB\\Builds\\", DateTime.Now.ToString(DateTimeFormat));
        }

        /// <summary>
        /// Gets the temporary project path.
        /// </summary>
        /// <returns></returns>
        internal static string GetTempProjectPath()
        {
            // The timestamp always ends with "]", so the outer trim never changes the result.
            return TruncateSeparatorCharacter(string.Format("{0}\\{1}{2}", TruncateSeparatorCharacter(Path.GetTempPath()), "National Instruments\\MIB\\Builds\\dev-temp\\", DateTime.Now.ToString(DateTimeFormat)));
        }

        /// <summary>
        /// Gets the default log directory path.
        /// </summary>
        /// <returns></returns>
        internal static string GetDefaultLogDirectoryPath()
        {
            return GetDefaultLogDirectoryPath(TruncateSeparatorCharacter(Path.GetTempPath()), "National Instruments\\MIB\\Builds\\dev-temp", DateTime.Now.ToString(DateTimeFormat));
        }

        /// <summary>
        /// Joins the parts with single backslashes. The parts are expected to carry no leading or
        /// trailing separator.
        /// </summary>
        internal static string GetDefaultLogDirectoryPath(string tempFolder, string rootFolder, string subFolder)
        {
            return string.Format("{0}\\{1}\\{2}", tempFolder, rootFolder, subFolder);
        }

        /// <summary>
        /// Removes at most one trailing backslash. A null or blank path is returned as it came in.
        /// </summary>
        internal static string TruncateSeparatorCharacter(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            if (!path.EndsWith("\\"))
            {
                return path;
            }

            return path.Substring(0, path.Length - 1);
        }

        /// <summary>
        /// Throws if the path names an existing file or is blank. A trailing backslash already
        /// present is not checked, so it would be doubled.
        /// </summary>
        internal static string AddSeparatorCharacter(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || File.Exists(path))
            {
                Validator.ThrowException("Path is a file or path is empty or null.", null);
            }

            return path + "\\";
        }

        /// <summary>
        /// Gets the debug log file path
        /// </summary>
        /// <param name="dist">The dist.</param>
        /// <returns></returns>
        internal static string GetDefaultDebugLogFilePath(Distribution dist)
        {
            string file = "logs.txt";
            string logsPath = GetDefaultLogDirectoryPath();

            // The default log directory path ends in the timestamp's "]", so in practice the "\\"
            // branch is the one taken.
            return logsPath.EndsWith("\\") ? logsPath + file : logsPath + "\\" + file;
        }

        /// <summary>
        /// Gets the default debug log file path for caching.
        /// </summary>
        /// <returns></returns>
        internal static string GetDefaultDebugLogPathForCaching()
        {
            // Same dev-temp root as the log directory, with one file per second-resolution
            // timestamp, e.g. "...\\DataCacheLogs\\DataCacheLogs_[..][..].txt".
            return string.Format("{0}\\{1}\\DataCacheLogs_{2}.txt", TruncateSeparatorCharacter(Path.GetTempPath()), "National Instruments\\MIB\\Builds\\dev-temp\\DataCacheLogs", DateTime.Now.ToString(DateTimeFormat));
        }

        /// <summary>
        /// Splits at the last backslash. "C:\\a\\b.txt" gives fileName "b.txt" and location
        /// "C:\\a". A path with no backslash throws, and so does "\\b.txt", because the location
        /// would be empty. A trailing backslash gives an empty fileName.
        /// </summary>
        internal static void ExtractLocationAndFileName(string path, out string fileName, out string location, string parameterName)
        {
            //get the file name and folder location
            string[] names = path.Split('\\');
            if (names.Length > 1)
            {
                fileName = names[names.Length - 1];
                if (path.Length > (fileName.Length + 1))
                {
                    location = path.Substring(0, path.Length - fileName.Length - 1);
                    return;
                }
                throw new ArgumentException(parameterName);
            }
            throw new ArgumentException(parameterName);
        }

        internal static readonly Version DefaultVersion = new Version(1, 0, 0);
        internal static Language DefaultLanguage = Language.English;

        /// <summary>
        /// Gets the installation path corresponding to the data stored in the parameters.
        /// </summary>
        /// <param name="defaultValueOnError">value returned when the path type is not handled</param>
        /// <param name="type">Type of the installation directory path as string.</param>
        /// <param name="path">Path to be used.</param>
        /// <param name="root">Root path in case of first partition.</param>
        /// <returns>installation directory path</returns>
        internal static InstallationPath GetPath(InstallationPath defaultValueOnError, string type, string path, string root)
        {
            InstallationPath directory = defaultValueOnError;
            // Enum.Parse throws when type does not name a PathType member, so defaultValueOnError
            // covers only parsed members not handled below.
            PathType pathType = (PathType)Enum.Parse(typeof(PathType), type);
            if (pathType == PathType.AbsolutePathToFile)
            {
                directory = InstallationPath.CreateAbsolutePath(path);
            }
            else if (pathType == PathType.RelativeToDefaultInstallationDirectory)
            {
                // "." means the installation directory itself and is passed on as an empty
                // relative path.
                if (path == ".")
                {
                    path = "";
                }
                directory = InstallationPath.CreateRelativePathToInstallationDirectory(path);
            }
            else if (pathType == PathType.RootDirectoryOnFirstPartition)
            {
                // Only the first character of root is used as the drive letter. An empty root
                // falls back to 'C'.
                char firstPartitionName = 'C';
                if (root.Length > 0)
                {
                    firstPartitionName = root[0];
                }
                directory = InstallationPath.CreateRelativePathOnFirstPartition(path, firstPartitionName);
            }
            else if (pathType == PathType.RelativeToDirectoryTableKey)
            {
                if (path == ".")
                {
                    path = "";
                }
                directory = InstallationPath.CreateRelativePathDirectoryTableKey(path, root);
            }
            else
            {
                directory = defaultValueOnError;
            }
            return directory;
        }

        /// <summary>
        /// Save the given object instance to the file specified in the installer project file reader writer.
        /// </summary>
        /// <param name="project">Installer project file.</param>
        /// <param name="objectToPreserve">Object to be serialized to the file specified in the project instance.</param>
        /// <param name="rootObjectNodeName">Node name of the object which is the entry point in the file to be saved. It should be the name of a class that derives from Installer or implements any interface from IInstaller interface</param>
        /// <param name="unknownSerializableObjects">The unknown serializable objects refers to the Objects for which a type converter will be specified. 
        /// ie,Each entry in the dictionary qualifies a control or attribute as this qualification is required when serializing/ deserializing enum based collections .</param>
        /// <param name="writeCompletedCallback">The write completed callback is used to call the implementer of the type converter back when the file has been written.</param>
        internal static void Save(InstallerProjectFileReaderWriter project, Installer objectToPreserve, string rootObjectNodeName, Dictionary<Object, WriteXmlForUnknownTypeCallBack> unknownSerializableObjects = null, WriteXmlForUnknownTypeCallBack writeCompletedCallback = null)
        {
            // The callback runs after the properties and before the end element, so whatever it
            // writes ends up inside the root element.
            ProjectFileWriter.WriteStartElement(project.ProjectWriter.Writer, rootObjectNodeName);
            ProjectFileWriter.WriteObjectPropertiesToXML(project.ProjectWriter.Writer, objectToPreserve.GetType(), objectToPreserve, unknownSerializableObjects);
            // check if there is a callback to write anything else to the file.
            if (writeCompletedCallback != null)
            {
                writeCompletedCallback.Invoke(project.ProjectWriter.Writer, objectToPreserve, objectToPreserve);
            }

            ProjectFileWriter.WriteEndElement(project.ProjectWriter.Writer);
        }

        /// <summary>
        /// Loads the properties into the given object instance from the installer project file reader writer.
        /// </summary>
        /// <param name="project">Installer project file.</param>
        /// <param name="installerObject">The object instance to which the properties from the file 
        /// should be loaded to.</param>
        /// <param name="rootNodeName">The root node name of the serialization node</param>
        internal static void Load(InstallerProjectFileReaderWriter project, Installer installerObject, string rootNodeName)
        {
            try
            {
                // A null installerObject leaves nothing loaded. The data comes from the reader's
                // root installer node.
                if (installerObject != null)
                {
                    installerObject.LoadObjectFromXml(project.ProjectReader.RootInstallerNode);
                }
            }
            catch (Exception)
            {
                // A load asked to throw on error passes the failure on to its caller.
                if (installerObject.Distribution._throwOnError)
                {
                    throw;
                }
            }
        }

        internal static ObjectPersistanceValiditor ValidateLoad(object objectInstance, string errorMessage)
        {
            return ObjectPersistanceValiditor.Default;
        }

        internal static void UpdatePatch(Patch patch, BuildOutputConfigFileReader reader)
        {
            // The files must be trimmed against the build record before the reader is closed. The
            // reader's lists are read first and only closed at the end.
            patch.TargetInstallerVersion = reader.InstallerVersion;

            RemoveUnchangedFiles(patch, reader.ApplicationFiles);

            UpdateInstallers(patch, reader.Selections);


            // after dependencies re-evaluation close the reader.
            reader.CloseReader();
        }

        /// <summary>
        /// Keeps in the patch only the products that changed since the build record. Everything
        /// else is dropped, and the patch dependencies of dropped products are put back.
        /// </summary>
        internal static void UpdateInstallers(Patch patch, IList<ProductSelection> selectionsFromBuildRecordFile)
        {

            IList<ProductSelection> modifiedProductsInPatch = new List<ProductSelection>();

            //To calculate modifiedOnlyProducts
            foreach (ProductSelection patchProduct in patch.SelectedProducts)
            {
                // A patch product whose Id is absent from the build record never reaches the
                // modified list, so it is removed below.
                foreach (ProductSelection installedProduct in selectionsFromBuildRecordFile)
                {
                    if (patchProduct.Product.Id == installedProduct.Product.Id)
                    {
                        // For example, a record version of 1.2.3 against a patch version of 1.2.4
                        // counts as modified.
                        if (patchProduct.Product.Version > installedProduct.Product.Version)
                        {
                            modifiedProductsInPatch.Add(patchProduct);
                        }

                        //SoftDependency

                        IList<ISoftDependency> visibleSoftDependenciesInInstalledVersions = new List<ISoftDependency>();

                        // The product also counts as modified when a soft dependency recorded as
                        // visible is now installed here at a higher version than recorded.
                        foreach (ISoftDependencyInternal softDependencyOfInstalledProduct in installedProduct.SoftDependenciesToRemove) // in soft dependencies info coming from buildrecord file, SoftDependesToRemove refers to the soft dependencies that are visible for deployment only
                        {
                            IProduct productInInstalledMachine = InstallerBuilderHelper.GetInstalledProductById(softDependencyOfInstalledProduct.DependencyProduct.Id);

                            if (productInInstalledMachine != null)
                            {
                                if (productInInstalledMachine.Version > softDependencyOfInstalledProduct.Version)
                                {
                                    if (!modifiedProductsInPatch.Contains(patchProduct))
                                    {
                                        modifiedProductsInPatch.Add(patchProduct);
                                    }

                                    visibleSoftDependenciesInInstalledVersions.Add((ISoftDependency)softDependencyOfInstalledProduct);

                                }
                            }

                        }


                        // Soft dependencies of the patch flavor that are not among those newer
                        // visible ones are queued for removal.
                        foreach (ISoftDependency softDependencyInPatch in patchProduct.ProductFlavor.SoftDependecies)
                        {
                            bool isFoundInInstalledSoftDependencies = false;
                            foreach (ISoftDependency visibleSoftDependencyInInstalledVersions in visibleSoftDependenciesInInstalledVersions)
                            {
                                if (softDependencyInPatch.DependencyProduct.Id == visibleSoftDependencyInInstalledVersions.DependencyProduct.Id)
                                {
                                    isFoundInInstalledSoftDependencies = true;
                                }
                            }

                            if (isFoundInInstalledSoftDependencies == false)
                            {
                                patchProduct.SoftDependenciesToRemove.Add(softDependencyInPatch);
                            }

                        }


                        // Only the first build-record entry with a matching Id is considered.
                        break;
                    }
                }
            }


            //remove the unmodified products from the list

            //we can only modify the install status. So we need to copy the modified selected products to new list.
            //because they will be modified in the loop. So we couldnt modify them on the fly.
            List<ProductSelection> selectedproductsInPatch = new List<ProductSelection>();

            // The copy is needed because the loop below removes from patch.SelectedProducts.
            // Enumerating the live collection while removing would fail.
            AddToList(selectedproductsInPatch, patch.SelectedProducts, typeof(ProductSelection));

            List<IProductFlavor> virtualProductsToBeUpdated = new List<IProductFlavor>();

            foreach (ProductSelection selectedProductInPatch in selectedproductsInPatch)
            {
                if (!modifiedProductsInPatch.Contains(selectedProductInPatch))
                {
                    patch.SelectedProducts.Remove(selectedProductInPatch); // IMP : This line alters the original collection and hence we put a copy of it in the above line as we cannot modify the original collection while enumerating theougg the next line.
                    virtualProductsToBeUpdated.Add(selectedProductInPatch.ProductFlavor);
                }
            }

            //now we have added all the unchanged actual products to altered selected product and removed all the unchanged actual products from the original one.
            //now revert the dependencies of the removed products
            foreach (IProductFlavor selectedProductFlavor in virtualProductsToBeUpdated)
            {
                // A dependency is re-added only if it is itself a patch, was not removed above,
                // and is visible for deployment.
                foreach (IProductFlavor dependencyOfSelectedVirtualProduct in selectedProductFlavor.Dependecies)
                {
                    if (dependencyOfSelectedVirtualProduct.Product.IsPatch
                        && !virtualProductsToBeUpdated.Contains(dependencyOfSelectedVirtualProduct)
                        && dependencyOfSelectedVirtualProduct.IsVisibleForDeployment) //no need to include it if not visible for deployment, the deployment entry will be added when we indirectly included it.
                    {
                        patch.SelectedProducts.Add(new ProductSelection(dependencyOfSelectedVirtualProduct));
                    }
                }
            }
        }

        /// <summary>
        /// Unchanged files are collected first and removed afterwards, because patch.Files cannot
        /// change while it is being enumerated.
        /// </summary>
        private static void RemoveUnchangedFiles(Patch patch, IList<FileEntryInformation> list)
        {
            IList<FileEntry> temp = new List<FileEntry>();

            foreach (FileEntry fileInPatch in patch.Files)
            {
                if (!IsFileChanged(fileInPatch, list))
                {
                    temp.Add(fileInPatch);
                }
            }

            foreach (FileEntry unchangedFile in temp)
            {
                patch.Files.Remove(unchangedFile);
            }
        }

        /// <summary>
        /// A file with no entry of the same name and target path in the build record counts as
        /// unchanged, so it is removed from the patch.
        /// </summary>
        private static bool IsFileChanged(FileEntry fileInPatch, IList<FileEntryInformation> list)
        {
            bool isChanged = false;
            foreach (FileEntryInformation fileInBuldRecord in list)
            {
                if (fileInBuldRecord.FileName == fileInPatch.FileName
                    && fileInPatch.TargetPath.PathEquals(fileInBuldRecord.TargetPath))
                {
                    string checksumOfSourceFileInBuildMachine = fileInBuldRecord.FileChecksum;

                    string checksumOfDestinationFileInInstalledMachine =
                        NativeCallsSequencer.Sequencer.GetChecksum(fileInPatch.SourceFullPath);

                    // The record's checksum is compared ordinally with the checksum of the patch
                    // file's source path, so any difference, including case, means changed.
                    if (String.CompareOrdinal(checksumOfSourceFileInBuildMachine, checksumOfDestinationFileInInstalledMachine) != 0)
                    {
                        isChanged = true;
                    }
                    break;
                }
            }
            return isChanged;
        }

        /// <summary>
        /// To avoid FxCop errors and to make event more secure
        /// </summary>
        internal static void FireEvent(EventHandler eventHandler, object sender, EventArgs e)
        {
            // The handler arrives as a parameter, so the null check and the call use the same
            // delegate even if the event field changes in between.
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }

        /// <summary>
        /// One place to create instance from a type (to catch all required cast exceptions)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static object CreateInstance(Type type)
        {
            //instantiate the corresponding type.
            object instance = null;
            // Returns null for a null type, or when neither constructor attempt succeeds.
            // Exceptions from the constructors are swallowed.
            if (type != null)
            {
                try
                {
                    //to select most applicable constructor
                    instance = Activator.CreateInstance(type);
                }
                catch
                {
                }

                //to select a private constructor
                if (instance == null)
                {
                    try
                    {
                        // The second attempt also accepts a non-public parameterless constructor.
                        instance = Activator.CreateInstance(type, true);
                    }
                    catch
                    {
                    }
                }
            }
            return instance;
        }

        internal static bool IsNullOrEquals(object defaultValue, object value)
        {
            // Both arguments are object, so == compares references. Equal boxed values in
            // different boxes do not count as equal.
            return ((value == null) || (value == defaultValue));
        }

        internal static uint EnumFileAttributeTypeSum = 519u;


        internal readonly static Version EmptyVersion = null;

        /// <summary>
        /// Temp directory which can be used by the Installer Builder for temporary stuffs.
        /// </summary>
        internal readonly static string TempDirectory = System.IO.Path.GetTempPath() + "National Instruments\\MIB\\Temp\\";


        /// <summary>
        /// This method would increment the version by 1. Handles the case when one of the fields is saturated.
        /// </summary>
        /// <param name="productVersion"></param>
        internal static Version IncrementVersion(Version productVersion)
        {
            // Revision is not carried over, so the result always has three fields.
            uint major = (uint)productVersion.Major;
            uint minor = (uint)productVersion.Minor;
            uint build = (uint)productVersion.Build;

            MdfHelper.IncrementVersion(ref major, ref minor, ref build);

            return new Version((int)major, (int)minor, (int)build);

        }

        /// <summary>
        /// Build wraps at 65535 and minor at 255. For example, 1.2.7 becomes 1.2.8, and 1.2.65535
        /// becomes 1.3.0. These limits match Validator's maximum version of 255.255.65535.
        /// </summary>
        internal static void IncrementVersion(ref uint majorVersion, ref uint minorVersion, ref uint buildNumber)
        {
            if (buildNumber == ushort.MaxValue)
            {
                buildNumber = 0;
                // The minor number only changes once build has wrapped to 0.
                if (minorVersion == byte.MaxValue)
                {
                    minorVersion = 0;
                    if (majorVersion == byte.MaxValue)
                    {
                        majorVersion = 0;
                    }
                    else
                    {
                        majorVersion = majorVersion + 1;
                    }

                }

                else
                {
                    minorVersion = minorVersion + 1;
                }

            }
            else
            {
                buildNumber = buildNumber + 1;
            }

        }

        #endregion Methods
    }
}
