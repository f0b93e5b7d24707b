using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls
{
    /// <summary>
    /// This class represents information about an out-dated reference.
    /// </summary>
    public class OutdatedReference : BaseElement
    {
        private readonly OutdatedProject _project;
        private readonly ReferenceInfo _referenceInfo;
        private readonly AspReferenceInfo _aspReferenceInfo;
        private readonly ClassLibrary _latestLibrary;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutdatedReference"/> class.
        /// </summary>
        public OutdatedReference()
        {
        }

        /// <summary>
        /// Exactly one of the reference info fields is set per instance; the other stays null and
        /// the getters below test them in this order.
        /// </summary>
        internal OutdatedReference(OutdatedProject project, ReferenceInfo referenceInfo, ClassLibrary latestLibrary)
        {
            _project = project;
            _referenceInfo = referenceInfo;
            _latestLibrary = latestLibrary;
        }

        internal OutdatedReference(OutdatedProject project, AspReferenceInfo aspReferenceInfo, ClassLibrary latestLibrary)
        {
            _project = project;
            _aspReferenceInfo = aspReferenceInfo;
            _latestLibrary = latestLibrary;
        }

        /// <summary>
        /// Gets the name of the out-dated reference.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                string name = string.Empty;
                if (_referenceInfo != null)
                {
                    name = _referenceInfo.Name;
                }
                else if (_aspReferenceInfo != null)
                {
                    name = _aspReferenceInfo.Name;
                }

                return name;
            }
        }

        /// <summary>
        /// Gets the version of the out-dated reference in the project.
        /// </summary>
        public Version ReferencedAssemblyVersion
        {
            // Returns null when neither reference info is set; new Version throws if the stored
            // string isn't a valid version.
            get
            {
                Version version = null;
                if (_referenceInfo != null)
                {
                    version = new Version(_referenceInfo.Version);
                }
                else if (_aspReferenceInfo != null)
                {
                    version = new Version(_aspReferenceInfo.Version);
                }

                return version;
            }
        }

        /// <summary>
        /// Gets the path of the out-dated reference in the project.
        /// </summary>
        public string ReferencedAssemblyPath
        {
            get
            {
                string path = string.Empty;
                if (_referenceInfo != null)
                {
                    path = _referenceInfo.Path;
                }
                else if (_aspReferenceInfo != null)
                {
                    path = _aspReferenceInfo.Path;
                }

                return path;
            }
        }

        /// <summary>
        /// Gets the latest version of the out-dated reference that is installed on the machine.
        /// </summary>
        public Version LatestAssemblyVersion
        {
            // Throws if the parameterless constructor was used, since no latest library is set
            // then.
            get
            {
                return _latestLibrary.AssemblyName.Version;
            }
        }

        /// <summary>
        /// Gets the path of the latest version of the out-dated reference that is installed on the machine.
        /// </summary>
        public string LatestAssemblyPath
        {
            get
            {
                return _latestLibrary.Path;
            }
        }

        internal ReferenceInfo ReferenceInfo
        {
            get
            {
                return _referenceInfo;
            }
        }

        internal AspReferenceInfo AspReferenceInfo
        {
            get
            {
                return _aspReferenceInfo;
            }
        }

        internal ClassLibrary LatestClassLibrary
        {
            get
            {
                return _latestLibrary;
            }
        }

        /// <summary>
        /// Recounts the siblings after this reference changes and sets the project to true when all
        /// are ticked, false when none are, and null (indeterminate) otherwise.
        /// </summary>
        internal override void UpdateCheckedStates()
        {
            int checkeditems = 0;
            foreach (OutdatedReference item in _project.OutdatedReferences)
            {
                if (item.IsChecked == true)
                {
                    checkeditems++;
                }
            }

            // An empty list gives 0 == 0 here, so the project becomes true before the zero test is
            // reached.
            if (checkeditems == _project.OutdatedReferences.Count)
            {
                _project.IsCheckedInternal = true;
            }
            else if (checkeditems == 0)
            {
                _project.IsCheckedInternal = false;
            }
            else
            {
                _project.IsCheckedInternal = null;
            }
        }
    }
}
