using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Specifies the infomation about a load Merge Module.
    /// </summary>
    public class MergeModuleLoadInfo
    {
        #region Constructors
        internal MergeModuleLoadInfo() 
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The path to the MSM file that was loaded.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            internal set
            {
                _path = value;
            }
        }

        /// <summary>
        /// The ID that MDF uses to track this MSM component for patching.
        /// </summary>
        public string Id
        {
            get
            {
                // Callers always get a string; a null assigned through the internal setter reads
                // back as empty.
                if (_id == null)
                {
                    return string.Empty;
                }
                return _id;
            }
            internal set
            {
                _id = value;
            }
        }

        /// <summary>
        /// The paths of the MSM file that must also be loaded for this MSM file to install properly.
        /// </summary>
        public ReadOnlyCollection<string> MissingMsms
        {
            get
            {
                // AsReadOnly wraps the live list, so a collection obtained earlier also shows
                // entries added later. Callers cannot modify it.
                return _missingMsms.AsReadOnly();
            }
        }

        /// <summary>
        /// The paths of the additional auto-loaded MSM files.
        /// </summary>
        public ReadOnlyCollection<string> AddedMsms
        {
            get
            {
                return _addedMsms.AsReadOnly();
            }
        }
        #endregion

        #region Internal Members
        /// <summary>
        /// These are internal so the loader fills them directly. They start empty, so a module with
        /// no dependencies reports empty collections.
        /// </summary>
        internal List<string> _missingMsms = new List<string>();
        internal List<string> _addedMsms = new List<string>();
        #endregion

        #region Private Members
        private string _path = "";
        private string _id = "";
        #endregion
    }
}
