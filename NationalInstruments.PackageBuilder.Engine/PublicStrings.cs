using System;
using System.Linq;
using System.Reflection;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Shared lookups of user-facing strings.
    /// </summary>
    public static class PublicStrings
    {
        /// <summary>
        /// Finds a property's display string among string classes named after the object's type.
        /// </summary>
        public static class PropertyStringLookup
        {
            /// <summary>
            /// Returns the constant named propertyName in the class of nestedTypes named after
            /// objectType plus "Strings". When no class is named after objectType (such as a
            /// generated subclass), its base types are tried. Null when nothing matches.
            /// </summary>
            public static string GetLocalizedString(Type objectType, string propertyName, Type[] nestedTypes)
            {
                for (var type = objectType; type != null; type = type.BaseType)
                {
                    var stringsClass = nestedTypes.FirstOrDefault(t => t.Name == type.Name + "Strings");
                    if (stringsClass != null)
                    {
                        var field = stringsClass.GetField(propertyName, BindingFlags.Public | BindingFlags.Static);
                        return field?.IsLiteral == true ? (string)field.GetRawConstantValue() : null;
                    }
                }
                return null;
            }
        }
    }
}
