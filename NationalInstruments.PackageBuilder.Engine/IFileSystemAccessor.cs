namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Read/write access to files and folders on the disk.
    /// </summary>
    public interface IFileSystemAccessor
    {
        bool IsDirectory(string path);

        bool FileExists(string path);

        bool DirectoryExists(string path);

        /// <summary>
        /// True when a file or a folder exists at path.
        /// </summary>
        bool PathExists(string path);

        string PathCombine(params string[] paths);

        string[] GetFiles(string path);

        string[] GetFiles(string path, string searchPattern);

        string[] GetDirectories(string path);

        /// <summary>
        /// The folder the running assembly was loaded from.
        /// </summary>
        string GetAssemblyDirectory();
    }
}
