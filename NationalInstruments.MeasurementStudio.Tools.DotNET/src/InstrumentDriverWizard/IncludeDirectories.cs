/*
 * Builds the default header include search list from two HKLM registry values: the IVI standard
 * root and the VXIPNP framework path. "include" is appended to each, and only directories that
 * exist are kept, IVI first. The list is rebuilt on every read of the property, so registry
 * changes show up without caching.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal static class IncludeDirectories
    {
        public static List<string> DefaultDirectories
        {
            get
            {
                List<string> directories = new List<string>();
                string includeDirectory = GetIncludeDirectory(@"SOFTWARE\Ivi", "IviStandardRootDir");
                string vxipnpIncludeDirectory = GetIncludeDirectory(@"SOFTWARE\VXIPNP_Alliance\VXIPNP\CurrentVersion", "Framework_Path");

                if (includeDirectory != null && Directory.Exists(includeDirectory))
                    directories.Add(includeDirectory);
                if (vxipnpIncludeDirectory != null && Directory.Exists(vxipnpIncludeDirectory))
                    directories.Add(vxipnpIncludeDirectory);

                return directories;
            }
        }

        private static object GetValue(string key, string name)
        {
            ParameterCheck.ValidateNotEmpty(key, "key");
            ParameterCheck.ValidateNotEmpty(name, "name");

            // A missing key yields null, and RegistryKey.GetValue also returns null for a missing
            // value name.
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(key))
            {
                return (registryKey == null) ? null : registryKey.GetValue(name);
            }
        }

        private static string GetIncludeDirectory(string key, string name)
        {
            ParameterCheck.ValidateNotEmpty(key, "key");
            ParameterCheck.ValidateNotEmpty(name, "name");

            // The as cast turns any non-string value, such as a DWORD, into null, so it is treated
            // like an absent entry.
            string directory = GetValue(key, name) as string;

            // For example, a stored value of Root becomes Root\include.
            return (directory == null) ? null : Path.Combine(directory, "include");
        }
    }
}
