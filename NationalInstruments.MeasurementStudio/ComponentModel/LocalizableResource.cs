using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace NationalInstruments.MeasurementStudio.ComponentModel
{
    /// <summary>
    /// Looks up a string by key in a resource class (a generated Resources class with a static
    /// ResourceManager property), as the Localizable attributes need.
    /// </summary>
    internal static class LocalizableResource
    {
        public static string GetString(Type resourceType, string key)
        {
            ParameterCheck.ValidateNotNull(resourceType, "resourceType");
            ParameterCheck.ValidateNotEmpty(key, "key");

            PropertyInfo property = resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            ResourceManager manager = property == null ? null : property.GetValue(null, null) as ResourceManager;
            string value = manager == null ? null : manager.GetString(key, CultureInfo.CurrentUICulture);
            return value ?? key;
        }
    }
}
