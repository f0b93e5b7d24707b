using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Win32;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Parameter validator.
    /// </summary>
    internal static class Validator
    {

        public const int MaximumExecutableName = 50;
        /// <summary>
        /// Validates the argument which throws argument null exception if the argument is null.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parameterName"></param>
        public static void ThrowIfNullArgument(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Validates the argument which throws argument null exception with a message if the argument is null
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parameterName"></param>
        /// <param name="message"></param>
        public static void ThrowIfNullArgument(object value, string parameterName, string message)
        {
            if (value == null)
            {
                throw new ArgumentNullException(message, parameterName);
            }
        }

        /// <summary>
        /// Validates the argument which throws file not found exception if the file doesnt exist.
        /// </summary>
        /// <param name="sourcePath"></param>
        public static void ThrowIfFileNotFound(string sourcePath)
        {
            // The empty name does not appear in the exception.
            ThrowIfFileNotFound(sourcePath, "");
        }

        /// <summary>
        /// Validates the argument which throws file not found exception with a message if the file doesnt exist.
        /// </summary>
        /// <param name="sourcePath"></param>
        public static void ThrowIfFileNotFound(string sourcePath, string name)
        {
            // A null or empty path also fails File.Exists, so it throws as well.
            if (!File.Exists(sourcePath))
            {
                throw new FileNotFoundException("Specified file not found.");
            }
        }

        /// <summary>
        /// The entries are uppercase because the caller uppercases the path before comparing, which
        /// makes the check case-insensitive.
        /// </summary>
        public static readonly List<string> ImageExtensions = new List<string>() { ".JPG", ".JPE", ".BMP", ".GIF", ".PNG" };
        /// <summary>
        /// Validates the argument which throws argument exception if the file is not a image.
        /// </summary>
        /// <param name="imagePath"></param>
        public static void ThrowIfNotImage(string imagePath)
        {
            foreach (string imageExtension in Validator.ImageExtensions)
            {
                // Only the extension at the end of the path counts. A null path throws
                // NullReferenceException here.
                if (imagePath.ToUpper().EndsWith(imageExtension))
                {
                    return;
                }
            }

            throw new ArgumentException("Not an image file.");

        }

        /// <summary>
        /// Validates the argument which throws argument exception if the enum value 
        /// specified is invalid or not defined.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        public static void ThrowIfInvalidEnum(object value, Type type, string name)
        {
            // Enum.IsDefined only accepts named values, so an unnamed combination of flags fails.
            // A value of the wrong type makes IsDefined itself throw.
            if (!Enum.IsDefined(type, value))
            {
                throw new ArgumentException("Invalid enum value.", name);
            }
        }

        /// <summary>
        /// Validates the argument which throws argument exception if the flag value 
        /// specified is greater than the sum of all flags.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sumValue"></param>
        /// <param name="name"></param>
        public static void ThrowIfInvalidEnumFlag(UInt32 value, UInt32 sumValue, string name)
        {
            // Only an upper bound is checked. With a sum of 7, the value 5 passes, and so does any
            // value up to 7, whether or not its bits are all defined.
            if (value > sumValue)
            {
                throw new ArgumentException("Invalid enum value.", name);
            }
        }

        /// <summary>
        /// Validates the argument which throws argument exception if the value 
        /// specified is not found.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void ThrowIfDirectoryNotFound(string value, string name)
        {
            if (!Directory.Exists(value))
            {
                throw new ArgumentException("Directory does not exist.", name);
            }
        }

        /// <summary>
        /// Validates the argument which throws argument exception if the value 
        /// specified is an empty guid.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void ThrowIfInvalidGuid(Guid value, string name)
        {
            // Only Guid.Empty is rejected. Any other value passes.
            if (value == Guid.Empty)
            {
                throw new ArgumentException("Invalid GUID string.", name);
            }
        }

        /// <summary>
        /// Validates the argument which throws argument ot of range exception if the argument value 
        /// specified is negative value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void ThrowIfNegative(int value, string name)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(name, "value is less than 0.");
            }
        }

        /// <summary>
        /// Ensures the argument is non zero or throws an exception.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        public static void ThrowIfZeroValue(int value, string name)
        {
            if (value == 0)
            {
                throw new ArgumentOutOfRangeException(name, "value is 0.");
            }
        }

        /// <summary>
        /// Throws an argument exception stating that the product was not found.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="e"></param>
        public static void ThrowProductNotFound(string product, Exception e)
        {
            throw new ArgumentException("specified product not found.", e);
        }

        /// <summary>
        /// returns the string value from object or returns null.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetToString(object value)
        {
            if (value != null)
            {
                // A null value gives null here, whereas GetToStringNonNull gives "".
                return value.ToString();
            }

            return null;
        }

        /// <summary>
        /// returns the non-null string value from object or returns empty if the object is null.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetToStringNonNull(object value)
        {
            string returnVal = "";

            if (value != null)
            {
                // Booleans become "true" or "false" instead of "True" or "False", and Guids become
                // uppercase with braces.
                if (value is Boolean)
                {
                    returnVal = value.ToString().ToLower();
                }
                else if (value is Guid)
                {
                    returnVal = GetGuidString((Guid)value);
                }
                else
                {
                    returnVal = value.ToString();
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Converts the string to guid.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Guid ToGuid(string value)
        {
            // A null or empty string maps to Guid.Empty. Malformed text makes the Guid constructor
            // throw FormatException.
            if (!String.IsNullOrEmpty(value))
            {
                return new Guid(value);
            }

            return Guid.Empty;
        }


        /// <summary>
        /// Throws the exception if the directory is not creatable.
        /// </summary>
        /// <param name="value">name of the directory to be created.</param>
        public static void ThrowIfDirectoryNotCreatable(string value)
        {
            // This creates the directory as a side effect. The exception, if any, comes from
            // Directory.CreateDirectory.
            if (!Directory.Exists(value))
            {
                Directory.CreateDirectory(value);
            }
        }

        /// <summary>
        /// Throws if the string is empty.
        /// </summary>
        /// <param name="value">The value.</param>
        public static void ThrowIfEmptyString(string value, string name)
        {
            // Only "" is rejected. Null and whitespace pass.
            if (value == string.Empty)
            {
                throw new ArgumentException(name + " is an empty string.");
            }
        }

        public static void ThrowIfLargerThanMaxLength(string value,int maxLength)
        {
            ThrowIfNullArgument(value, "value");

            // A length equal to maxLength passes.
            if (value.Length > maxLength)
            {
                throw new ArgumentException(string.Format("Maximum allowed string length is {0}",maxLength));

            }
        }

        /// <summary>
        /// Throws if the enumerable is empty.
        /// </summary>
        /// <param name="enumerable">The enumerable.</param>
        public static void ThrowIfEmptyCollection(IEnumerable enumerable, string name)
        {
            if (enumerable == null)
            {
                throw new ArgumentException(name + " is null.");
            }

            // Enumerates at most one item to prove the sequence is non-empty. A sequence that can
            // be read only once loses that item.
            foreach (object item in enumerable)
            {
                return;
            }

            throw new ArgumentException(name + " is empty.");
        }

        /// <summary>
        /// Throws the exception if the source is less than or equal to limit.
        /// </summary>
        /// <param name="value">source value.</param>
        /// <param name="limitValue">limit value.</param>
        /// <param name="parameterName">name of the value in the source var.</param>
        public static void ThrowIfLessThanOrEuqal(int value, int limitValue, string parameterName)
        {
            // Equal throws, so value must be strictly greater than limitValue.
            if (value <= limitValue)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }


        /// <summary>
        /// Validates whether the file is creatable and throws an exceptions if not.
        /// </summary>
        /// <param name="value"></param>
        public static void ThrowIfFileNotCreatable(string value)
        {
            //it doesnt exist, so it should be created.
            if (!File.Exists(value))
            {
                string fileName;
                string location;

                //get the file name and folder location
                MdfHelper.ExtractLocationAndFileName(value, out fileName, out location, "value");

                // The parent folders are created before the file. An existing file is left
                // untouched.
                Directory.CreateDirectory(location);

                // Creates an empty file and closes the handle straight away, so that later writers
                // can open it.
                File.Create(value).Close();
            }
        }

        /// <summary>
        /// Throws the excepion if the path doesn't start with a root (say C:\ or \\Comptuer Name/blahblah) 
        /// </summary>
        /// <param name="absolutePath"></param>
        /// <param name="parameterName"></param>
        public static void ThrowIfNotAbsolutePath(string absolutePath, string parameterName)
        {
            // Path.IsPathRooted is also true for "\\dir" and "C:dir", so such paths pass as
            // absolute.
            if (!Path.IsPathRooted(absolutePath))
            {
                throw new ArgumentException(parameterName + "is not an absolute Path");
            }
        }

        /// <summary>
        /// Throws the excepion if the path starts with a root (say C:\ or \\Comptuer Name/blahblah) 
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="parameterName"></param>
        public static void ThrowIfNotRelativePath(string relativePath, string parameterName)
        {
            if (Path.IsPathRooted(relativePath))
            {
                throw new ArgumentException(parameterName + "is a rooted path");
            }
        }

        /// <summary>
        /// Throws the exception if the installation directory path is not valid.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameterName"></param>
        public static void ThrowIfInvalidDirectoryPath(string path, string parameterName)
        {
            // The double-backslash check applies anywhere in the path, including the start, so a
            // path beginning with "\\\\" is rejected. A null path throws NullReferenceException.
            if (PathContainsInvalidCharacters(path) ||
                path.Contains("\\\\") || //double slashes should not be there in the middle.
                path.Contains("::")) // double colon should not be there.
            {
                throw new ArgumentException("Invalid path.");
            }
        }

        private static bool PathContainsInvalidCharacters(string path)
        {
            foreach (char invalidPathChars in Path.GetInvalidPathChars())
            {
                if (path.Contains(invalidPathChars.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Throws the exception if the value is not of the specified type.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="kind"></param>
        public static void ThrowIfInvalidValueType(object value, RegistryValueKind kind, string parameterName)
        {
            // Unknown is treated like String here and requires a string. DWord requires uint, not
            // int.
            if ((kind == RegistryValueKind.Unknown && value is string) ||
                kind == RegistryValueKind.DWord && value is uint ||
                kind == RegistryValueKind.Binary && value is byte[] ||
                kind == RegistryValueKind.ExpandString && value is string ||
                kind == RegistryValueKind.String && value is string)
            {
                return;
            }
            else
            {
                // Kinds not listed above fall through without throwing, whatever the value.
                if (kind == RegistryValueKind.Unknown && !(value is string))
                {
                    throw new ArgumentException("Specified value is not an string");
                }
                else if (kind == RegistryValueKind.DWord && !(value is uint))
                {
                    throw new ArgumentException("Specified value is not an UInt32");
                }
                else if (kind == RegistryValueKind.Binary && !(value is byte[]))
                {
                    throw new ArgumentException("Specified value is not byte[]");
                }
                else if (kind == RegistryValueKind.ExpandString && !(value is string))
                {
                    throw new ArgumentException("Specified value is not a string");
                }
                else if (kind == RegistryValueKind.String && !(value is string))
                {
                    throw new ArgumentException("Specified value is not a string");
                }
            }
        }

        /// <summary>
        /// Throws the exception if the current operating system is lower the given base operating system.
        /// </summary>
        /// <param name="os"></param>
        /// <param name="baseOS"></param>
        /// <param name="parameterName"></param>
        public static void ThrowIfOSVersionIsLower(SupportedOperatingSystem os, SupportedOperatingSystem baseOS, string parameterName)
        {
            // A version equal to baseOS passes. Only a strictly lower one throws.
            if (os.IsLowerVersionThan(baseOS))
            {
                throw new ArgumentException("Operating system version is lesser than " + baseOS.Name, parameterName);
            }
        }

        public static void ThrowIfOSVersionIsGreater(SupportedOperatingSystem os, SupportedOperatingSystem baseOS, string parameterName)
        {
            if (os.IsHigherVersionThan(baseOS))
            {
                throw new ArgumentException("Operating system version is higher than " + baseOS.Name, parameterName);
            }
        }

        /// <summary>
        /// Throws the exception if the specified char is not a letter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parameterName"></param>
        public static void ThrowIfNotAlphabet(char value, string parameterName, string message)
        {
            if (!char.IsLetter(value))
            {
                throw new ArgumentException(message, parameterName);
            }
        }

        /// <summary>
        /// Throws the exception when build output config file is not creatable.
        /// </summary>
        /// <param name="file"></param>
        public static void ThrowBuildOutputConfigFileNotCreatable(string file)
        {
            throw new ApplicationException("Failed to create build output file at " + file);
        }

        public static void ThrowIfHigherVersionThan(Version value, Version maxVersion, string parameterName)
        {
            if (value > maxVersion)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }

        public static void ThrowIfLowerVersionThan(Version value, Version minVersion, string parameterName)
        {
            if (value < minVersion)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }

        public static string GetGuidString(Guid upgradeCode)
        {
            // Produces an uppercase GUID with hyphens, in the form
            // "{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}".
            return "{" + upgradeCode.ToString().ToUpper() + "}";
        }

        public static void ThrowInvalidProjectId()
        {
            throw new FormatException("Invalid installer.");
        }

        public static void ThrowIfTrue(bool value, string message)
        {
            if (value)
            {

                throw new Exception(message);
            }

        }

        public static void ThrowIfFalse(bool value, string message)
        {
            if (!value)
            {

                throw new Exception(message);
            }

        }

        public static void ThrowIfNullPointer(UIntPtr value, string parameter)
        {
            if (value == UIntPtr.Zero)
            {
                throw new ArgumentNullException("Invalid handle value.", parameter);
            }
        }

        /// <summary>
        /// The same ceiling that MdfHelper.IncrementVersion wraps at: major and minor up to 255,
        /// build up to 65535.
        /// </summary>
        private static Version MaxVersion = new Version("255.255.65535");
        public static void ThrowIfInvalidVersion(Version version, string parameter)
        {
            if (version > MaxVersion)
            {
                throw new ArgumentOutOfRangeException("Version should be within the range 0.0.0 to 255.255.65535", parameter);
            }
        }


        /// <summary>
        /// Throws the exception.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void ThrowException(string message = null, Exception e = null)
        {
            // With a null message, e is not attached to the thrown exception.
            if (message == null)
            {
                throw new Exception();
            }
            else
            {
                throw new Exception(message, e);
            }
        }

        /// <summary>
        /// Throws the exception.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void ThrowArgumentException(string message = null, Exception e = null)
        {
            if (message == null)
            {
                throw new ArgumentException();
            }
            else
            {
                throw new ArgumentException(message, e);
            }
        }
    }
}
