using System;
using System.Linq;

namespace NationalInstruments.Core
{
    /// <summary>
    /// Reads the attributes placed on enumeration values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The attribute of type T on the value's field, or null.
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }
    }
}
