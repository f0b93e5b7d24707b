using System;
using Microsoft.Win32;

namespace NationalInstruments.MeasurementStudio.Win32
{
    /// <summary>
    /// Reads registry keys and values.
    /// </summary>
    public static class RegistryUtility
    {
        /// <summary>
        /// Opens the subkey only to test for it and disposes it at once. A missing subkey gives
        /// false, not an exception.
        /// </summary>
        public static bool KeyExists(RegistryKey key, string subKeyName)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            ParameterCheck.ValidateNotNull(subKeyName, "subKeyName");
            using (RegistryKey subKey = key.OpenSubKey(subKeyName))
            {
                return subKey != null;
            }
        }

        public static bool ValueExists(RegistryKey key, string valueName)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            // A missing value reads back as null, so this is false for it.
            return key.GetValue(valueName) != null;
        }

        public static bool ValueExists(RegistryKey key, string subKeyName, string valueName)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            ParameterCheck.ValidateNotNull(subKeyName, "subKeyName");
            using (RegistryKey subKey = key.OpenSubKey(subKeyName))
            {
                // A missing subkey gives false rather than an exception.
                return subKey != null && subKey.GetValue(valueName) != null;
            }
        }

        /// <summary>
        /// Returns the value as a string; throws an MStudioException when it is absent.
        /// </summary>
        public static string GetStringValue(RegistryKey key, string valueName)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            object value = key.GetValue(valueName);
            if (value == null)
            {
                throw new MStudioException(string.Format(System.Globalization.CultureInfo.CurrentCulture, PublicResources.RegistryValueNotFoundFormat, key.Name, valueName), PublicResources.RepairOrReinstallMeasurementStudio, Interfaces80.ErrorType.InstallationError);
            }
            // Values that are not strings come back through ToString, so a DWORD of 5 gives "5".
            return value.ToString();
        }

        /// <summary>
        /// Returns the value of a subkey as a string; throws an MStudioException when the subkey or
        /// the value is absent.
        /// </summary>
        public static string GetStringValue(RegistryKey key, string subKeyName, string valueName)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            ParameterCheck.ValidateNotNull(subKeyName, "subKeyName");
            using (RegistryKey subKey = key.OpenSubKey(subKeyName))
            {
                if (subKey == null)
                {
                    throw new MStudioException(string.Format(System.Globalization.CultureInfo.CurrentCulture, PublicResources.RegistryKeyNotFoundFormat, key.Name + "\\" + subKeyName), PublicResources.RepairOrReinstallMeasurementStudio, Interfaces80.ErrorType.InstallationError);
                }
                // The subkey stays open until the value is read. A missing value is then reported
                // under the subkey's full name.
                return GetStringValue(subKey, valueName);
            }
        }

        /// <summary>
        /// Returns the key's string values, in the order of their names.
        /// </summary>
        public static string[] GetStringValues(RegistryKey key)
        {
            ParameterCheck.ValidateNotNull(key, "key");
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
            foreach (string valueName in key.GetValueNames())
            {
                // Values that are not strings are skipped, so the array can be shorter than the
                // list of names.
                string value = key.GetValue(valueName) as string;
                if (value != null)
                {
                    values.Add(value);
                }
            }
            return values.ToArray();
        }
    }
}
