using System;
using System.Reflection;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Base of the classes whose fixed set of instances is handed out by public static properties,
    /// like the members of an enumeration.
    /// </summary>
    public abstract class EnumObject
    {
        /// <summary>
        /// Gets the name the instance is saved under.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the type that declares the instances.
        /// </summary>
        public abstract Type UnderlyingType { get; }

        /// <summary>
        /// Compares the instance with another one of the same kind.
        /// </summary>
        protected virtual int CompareParameters(EnumObject other)
        {
            return string.CompareOrdinal(Name, other.Name);
        }

        /// <summary>
        /// Returns the instance of <paramref name="type"/> whose Name is <paramref name="name"/>.
        /// </summary>
        /// <exception cref="ArgumentException">No public static property of the type holds an
        /// instance with that name.</exception>
        public static EnumObject Parse(Type type, string name)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                EnumObject value = property.GetValue(null, null) as EnumObject;
                if (value != null && value.Name == name)
                {
                    return value;
                }
            }

            throw new ArgumentException(name, "name");
        }
    }
}
