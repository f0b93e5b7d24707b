/*
 * Wraps the support VI that reports LabVIEW versions for a list of files. Each source path is
 * checked on disk first. Missing files become error text and a false result, while the existing
 * ones are still sent to the VI in a single call. For example, with three files of which one is
 * missing, the VI receives two paths, errors holds one message and the method returns false.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    sealed class GetLVVersionForFilesVI : System.IDisposable
    {
        /// <summary>
        /// Name of the VI for which this wrapper is written.
        /// </summary>
        internal const string VIName = "GetLVVersionsOfVIs.vi";

        private readonly LVInterop _lvInterop;
        private readonly LVSupportVI _lVSupportVI;
        internal GetLVVersionForFilesVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lVSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        /// <summary>
        /// The returned flag reflects only the file existence check. The version list is whatever
        /// the VI returns for the paths it was given.
        /// </summary>
        internal bool Call(List<LVFile> unprocessedFiles, out List<LVVersionInfo> versionInfo, out List<string> errors)
        {
            bool status = true;
            var input = new Input_GetLVVersionForUnprocessedFiles();
            errors = new List<string>();
            List<string> viPaths = new List<string>();
            foreach (LVFile unprocessedFile in unprocessedFiles)
            {
                string sourcePath = unprocessedFile.SourcePath;
                // The existence check happens here, before the VI runs. The VI is called even when
                // viPaths ends up empty.
                if(File.Exists(sourcePath))
                {
                    viPaths.Add(sourcePath);
                }
                else
                {
                    status = false;
                    errors.Add(string.Format("File was not found: '{0}'.", sourcePath));
                }
            }
            input.VIPaths = viPaths.ToArray();
            _lVSupportVI.Call(input, out Output_GetLVVersionForUnprocessedFiles output);
            // The output array is copied into a new list, so later changes to the list do not
            // touch the deserialized output.
            versionInfo = new List<LVVersionInfo>(output.VersionInfo);

            return status;
        }

        /// <summary>
        /// Serializable class representing inputs of GetLVVersionsOfVIs.vi.
        /// </summary>
        [DataContract]
        private class Input_GetLVVersionForUnprocessedFiles
        {
            [DataMember]
            public string[] VIPaths = { };
        }

        /// <summary>
        /// Serializable class representing outputs of GetLVVersionsOfVIs.vi.
        /// </summary>
        [DataContract]
        private class Output_GetLVVersionForUnprocessedFiles
        {
            [DataMember]
            public LVVersionInfo[] VersionInfo = { };
        }

        /// <summary>
        /// Only the LVSupportVI is released; the LVInterop stays with whoever passed it in.
        /// </summary>
        public void Dispose()
        {
            _lVSupportVI?.Dispose();
        }
    }
}
