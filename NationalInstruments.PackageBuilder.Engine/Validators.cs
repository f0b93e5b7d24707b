using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Checks of user input. Each returns the error text for the user, or null when the value is
    /// valid.
    /// </summary>
    public static class Validators
    {
        /// <summary>
        /// The longest full path Windows handles without long-path support.
        /// </summary>
        public const int MaximumPathLength = 260;

        private static readonly char[] InvalidWindowsFileNameCharacters = "<>:\"/\\|?*".ToCharArray();

        private static readonly Regex ReservedWindowsFileName = new Regex(@"^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(\..*)?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Four dot-separated numbers at most, each from 0 to 65535.
        /// </summary>
        private static readonly Regex DeployableVersion = new Regex(@"^\d+(\.\d+){0,3}$");

        /// <summary>
        /// A digit first, then letters, digits and . + ~ -.
        /// </summary>
        private static readonly Regex PackageManagerVersion = new Regex(@"^[0-9][A-Za-z0-9.+~-]*$");

        public static string ValidateNonEmptyString(string value, bool useFileSystemTypeInMessage = true)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return null;
            }
            return useFileSystemTypeInMessage ? "The file or directory name cannot be empty." : "The value cannot be empty.";
        }

        /// <summary>
        /// An empty value is valid; one of white space only is not.
        /// </summary>
        public static string ValidateNonWhiteSpaceString(string value)
        {
            return !string.IsNullOrEmpty(value) && string.IsNullOrWhiteSpace(value) ? "The value cannot consist of white space only." : null;
        }

        public static string ValidateAsWindowsFileName(string fileName)
        {
            if (fileName.IndexOfAny(InvalidWindowsFileNameCharacters) >= 0 || fileName.Any(char.IsControl))
            {
                return $"The name cannot contain any of the following characters: {new string(InvalidWindowsFileNameCharacters)}";
            }
            if (ReservedWindowsFileName.IsMatch(fileName))
            {
                return $"'{fileName}' is a name reserved by Windows.";
            }
            if (fileName.EndsWith(" ", StringComparison.Ordinal) || fileName.EndsWith(".", StringComparison.Ordinal))
            {
                return "The name cannot end with a space or a period.";
            }
            return null;
        }

        /// <summary>
        /// The path of fileName in directoryPath must not exceed MaximumPathLength.
        /// </summary>
        public static string ValidatePathLength(string directoryPath, string fileName)
        {
            var path = NiLongPath.Combine(directoryPath, fileName);
            return path.Length > MaximumPathLength ? $"The path '{path}' is longer than {MaximumPathLength} characters." : null;
        }

        /// <summary>
        /// Names are compared ignoring case.
        /// </summary>
        public static string ValidateUniqueName(string newName, IEnumerable<string> existingNames)
        {
            return existingNames.Any(name => name.OrdinalEquals(newName, true)) ? $"The name '{newName}' is already in use." : null;
        }

        public static string ValidateDeployableVersion(string version)
        {
            if (version != null && DeployableVersion.IsMatch(version) && version.Split('.').All(field => int.TryParse(field, out var number) && number <= ushort.MaxValue))
            {
                return null;
            }
            return $"'{version}' is not a valid version. Use up to four numbers from 0 to 65535 separated by periods, such as 1.0.0.0.";
        }

        public static string ValidatePackageManagerVersion(string version)
        {
            return version != null && PackageManagerVersion.IsMatch(version)
                ? null
                : $"'{version}' is not a valid version. A version starts with a digit and holds only letters, digits and the characters . + ~ -";
        }
    }
}
