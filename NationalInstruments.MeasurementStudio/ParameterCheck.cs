using System;
using System.IO;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// Checks the arguments of public members and throws the matching argument exception.
    /// </summary>
    public static class ParameterCheck
    {
        /// <summary>
        /// Marks an argument that any value may take.
        /// </summary>
        public static void NoValidation(object value, string name)
        {
        }

        /// <summary>
        /// Any bool is valid; kept so every argument is named once.
        /// </summary>
        public static void ValidateBool(bool value, string name)
        {
        }

        /// <summary>
        /// Any char is valid; kept so every argument is named once.
        /// </summary>
        public static void ValidateChar(char value, string name)
        {
        }

        public static void ValidateNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void ValidateNotNull<TKey, TValue>(System.Collections.Generic.IDictionary<TKey, TValue> value, string name)
        {
            ValidateNotNull((object)value, name);
        }

        public static void ValidateNotNull<T>(System.Collections.Generic.ICollection<T> value, string name)
        {
            ValidateNotNull((object)value, name);
        }

        public static void ValidateNotEmpty(string value, string name)
        {
            ValidateNotNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException(PublicResources.ArgumentEmpty, name);
            }
        }

        public static void ValidateNotEmpty(Guid value, string name)
        {
            if (value == Guid.Empty)
            {
                throw new ArgumentException(PublicResources.ArgumentEmpty, name);
            }
        }

        /// <summary>
        /// Throws an ArgumentException with the caller's own message for a null or empty string.
        /// </summary>
        public static void ValidateNotEmptyWithCustomErrorMessage(string value, string message)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(message);
            }
        }

        public static void ValidateNotZero(IntPtr value, string name)
        {
            if (value == IntPtr.Zero)
            {
                throw new ArgumentException(PublicResources.ArgumentZero, name);
            }
        }

        public static void ValidateFileExists(string path, string name)
        {
            ValidateNotEmpty(path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format(System.Globalization.CultureInfo.CurrentCulture, PublicResources.FileNotFoundFormat, path), path);
            }
        }

        /// <summary>
        /// Throws when the value is not a member of its enum; a flags enum takes any combination
        /// of its members.
        /// </summary>
        public static void ValidateEnum(Enum value, string name)
        {
            ValidateNotNull(value, name);
            Type type = value.GetType();
            if (Enum.IsDefined(type, value))
            {
                return;
            }
            if (type.IsDefined(typeof(FlagsAttribute), false))
            {
                ulong bits = Convert.ToUInt64(value, System.Globalization.CultureInfo.InvariantCulture);
                foreach (object member in Enum.GetValues(type))
                {
                    bits &= ~Convert.ToUInt64(member, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (bits == 0)
                {
                    return;
                }
            }
            throw new ArgumentOutOfRangeException(name, value, PublicResources.ArgumentOutOfRange);
        }

        public static void ValidateRange<T>(T value, T minimum, T maximum, string name) where T : IComparable<T>
        {
            if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
            {
                throw new ArgumentOutOfRangeException(name, value, PublicResources.ArgumentOutOfRange);
            }
        }
    }
}
