/*
 * Holds one file record parsed from the build configuration file by the reader.
 */
namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class FileEntryInformation
    {
        internal FileEntryInformation()
        {
        }

        /// <summary>
        /// Built by MdfHelper.GetPath from the three path lines of the record.
        /// </summary>
        public InstallationPath TargetPath
        {
            get;
            set;
        }
        
        public string ComponentGuid
        {
            get;
            set;
        }

        public string FileChecksum
        {
            get;
            set;
        }
        public string ComponentKey
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }
    }
}
