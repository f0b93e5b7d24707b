/*
 * Forwards each call to the static File, Directory, Path and Assembly members of the .NET library
 * and keeps no state between calls.
 */
using System.IO;
using System.Reflection;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Files and folders on the disk, through System.IO. Listing a folder that does not exist gives
    /// nothing.
    /// </summary>
    public class FileSystemAccessor : IFileSystemAccessor
    {
        /// <summary>
        /// Same test as DirectoryExists: a path to a file, or to nothing, gives false.
        /// </summary>
        public bool IsDirectory(string path)
        {
            return Directory.Exists(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public bool PathExists(string path)
        {
            return FileExists(path) || DirectoryExists(path);
        }

        public string PathCombine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public string[] GetFiles(string path)
        {
            // The pattern "*" matches every file name directly in the folder, not in its
            // subfolders.
            return GetFiles(path, "*");
        }

        public string[] GetFiles(string path, string searchPattern)
        {
            // Checking first keeps Directory.GetFiles from throwing DirectoryNotFoundException and
            // returns an empty array instead.
            return Directory.Exists(path) ? Directory.GetFiles(path, searchPattern) : new string[0];
        }

        public string[] GetDirectories(string path)
        {
            return Directory.Exists(path) ? Directory.GetDirectories(path) : new string[0];
        }

        public string GetAssemblyDirectory()
        {
            // GetExecutingAssembly is the assembly holding this class, not the host executable.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
