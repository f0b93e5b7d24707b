/*
 * Collects .NET assembly directory paths from registry keys supplied by the IMsDotNETRegistryKeys
 * service, and reads license strings from that service's Licenses key. GetClassLibraryDirectories
 * walks two root keys through the tuple overload of FindAssemblyDirectories. That overload turns
 * each "v"-prefixed subkey name into a Version and hands the subkey to the string overload, which
 * gathers existing directories from key values and recurses into every subkey. Both services are
 * fetched once in the constructor and kept in fields, and several interface properties throw
 * InvalidOperationException on any read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Win32;
namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    internal class Directories : ServiceProvider, IMsDotNETDirectories
    {
        IMsDirectories _directories = null;
        IMsDotNETRegistryKeys _registryKeys = null;

        /// <summary>
        /// Both services are required. A missing one makes construction fail with a fatal
        /// ServiceException, so instance members use the fields without null checks.
        /// </summary>
        public Directories(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            _directories = serviceProvider.GetService(typeof(IMsDirectories)) as IMsDirectories;
            if (_directories == null)
            {
                throw new ServiceException(typeof(IMsDirectories), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }
            _registryKeys = serviceProvider.GetService(typeof(IMsDotNETRegistryKeys)) as IMsDotNETRegistryKeys;
            if (_registryKeys == null)
            {
                throw new ServiceException(typeof(IMsDotNETRegistryKeys), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }
        }

        /// <summary>
        /// Any read throws; no list is ever produced.
        /// </summary>
        [Obsolete]
        public List<string> ClassLibraries
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Returns an empty list when regKeys is null. Entries from the ClassLibraries key come
        /// first, then those from the framework assembly-folders key. Each entry pairs a directory
        /// with the version parsed from the subkey it was found under, so a directory listed under
        /// two version subkeys appears twice.
        /// </summary>
        internal static List<Tuple<string, Version>> GetClassLibraryDirectories(IMsDotNETRegistryKeys regKeys)
        {
            List<Tuple<string, Version>> classLibraryDirectories = new List<Tuple<string, Version>>();

            if (regKeys != null)
            {
                FindAssemblyDirectories(classLibraryDirectories, regKeys.ClassLibraries);
                FindAssemblyDirectories(classLibraryDirectories, regKeys.DotNETFrameworkAssemblyFoldersRegistryKey);
            }
            return classLibraryDirectories;
        }

        public List<string> Licenses
        {
            get
            {
                List<string> licenses = new List<string>();
                // Each subkey name of the Licenses key is used as the name to look up. A missing
                // or empty value (default string.Empty) is skipped, so the result holds only
                // non-empty strings, in subkey-name order.
                foreach (string licenseKeyName in _registryKeys.Licenses.GetSubKeyNames())
                {
                    string license = RegistryUtility.GetStringValue(_registryKeys.Licenses, licenseKeyName, string.Empty);
                    if (!string.IsNullOrEmpty(license))
                    {
                        licenses.Add(license);
                    }
                }
                return licenses;
            }
        }

        /// <summary>
        /// Throws on every read, as does VisualStudioItemTemplatesCache below.
        /// </summary>
        public string VisualStudioProjectTemplatesCache
        {
            get { throw new InvalidOperationException(); }
        }

        public string VisualStudioItemTemplatesCache
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// A null paths argument is replaced by a new list, so callers must use the returned list
        /// rather than the one they passed. Only subkeys whose names start with "v" are considered:
        /// "v4.0.30319" parses to 4.0.30319 and is walked, while "v3.5" parses to Major 3 and is
        /// skipped.
        /// </summary>
        internal static List<Tuple<string, Version>> FindAssemblyDirectories(List<Tuple<string, Version>> paths, RegistryKey key)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            if (paths == null)
            {
                paths = new List<Tuple<string, Version>>();
            }
            string[] subNames = key.GetSubKeyNames();
            if (subNames != null)
            {
                foreach (string subKeyName in subNames)
                {
                    if (subKeyName.StartsWith("v"))
                    {
                        try
                        {
                            // A fresh list per version subkey keeps one version's directories from
                            // suppressing another's, and each directory found is tagged with that
                            // subkey's version.
                            List<string> directoryPaths = new List<string>();
                            Version targetFramework = new Version(subKeyName.Substring(1));

                            if (targetFramework.Major >= 4) // We load only 4.x and above
                            {
                                FindAssemblyDirectories(directoryPaths, key.OpenSubKey(subKeyName));
                                directoryPaths.ForEach(x => paths.Add(new Tuple<string, Version>(x, targetFramework)));
                            }
                        }
                        catch
                        {
                            // VB6 writes the version number as "v" and hence the conversion will fail. Ignore!
                        }
                    }
                }
            }
            return paths;
        }

        /// <summary>
        /// Gathers, depth first, every string value of the key and of all its subkeys that names a
        /// directory existing on disk at the time of the call. A path already in the list is not
        /// added again, so the list keeps first-seen order without duplicates.
        /// </summary>
        internal static List<string> FindAssemblyDirectories(List<string> paths, RegistryKey key)
        {
            ParameterCheck.ValidateNotNull(paths, "paths");
            ParameterCheck.ValidateNotNull(key, "key");
            string[] defaultValues = RegistryUtility.GetStringValues(key);
            if (defaultValues != null)
            {
                foreach (string path in defaultValues)
                {
                    if (Directory.Exists(path) && !paths.Contains(path))
                    {
                        paths.Add(path);
                    }
                }
            }
            string[] subNames = key.GetSubKeyNames();
            if (subNames != null)
            {
                foreach (string subName in subNames)
                {
                    // The recursive call adds into this same shared list, applying the same
                    // existence and duplicate checks.
                    foreach (string directory in FindAssemblyDirectories(paths, key.OpenSubKey(subName)))
                    {
                        if (!paths.Contains(directory))
                        {
                            paths.Add(directory);
                        }
                    }
                }
            }
            return paths;
        }
    }
}
