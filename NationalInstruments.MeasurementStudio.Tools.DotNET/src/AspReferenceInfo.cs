using System;
using NationalInstruments.MeasurementStudio.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Helper class for the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AspProjectWizard"/>
    /// and <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.DotNETProjectWizard"/> classes.
    /// The <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AspReferenceInfo"/> class
    /// helps ensure that an ASP.NET project gets exactly one reference to each
    /// referenced DLL, even if they were passed in from a library archive.
    /// </summary>
    internal class AspReferenceInfo
    {
        private string _path;
        private string _name;
        private string _version;
        private bool _inBinFolder;

        /// <summary>
        /// Initializes an <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AspReferenceInfo"/> 
        /// object with the specified values.
        /// </summary>
        /// <param name="path">The path to the reference.</param>
        /// <param name="name">The name of the reference.</param>
        /// <param name="version">The full version of the assembly.</param>
        /// <param name="inBinFolder">
        /// <see langword="true"/> if the reference is in the bin directory, as it would be if passed in
        /// via a library archive; otherwise, <see langword="false"/>.
        /// </param>
        public AspReferenceInfo(string path, string name, string version, bool inBinFolder)
        {
            // All three text values must be non-empty; the bin-folder flag accepts either value.
            ParameterCheck.ValidateNotEmpty(path, "path");
            ParameterCheck.ValidateNotEmpty(name, "name");
            ParameterCheck.ValidateNotEmpty(version, "version");

            this._path = path;
            this._name = name;
            this._version = version;
            this._inBinFolder = inBinFolder;
        }

        /// <summary>
        /// Gets the path to the reference.
        /// </summary>
        public string Path
        {
            get { return _path; }
        }

        /// <summary>
        /// Gets the name of the reference.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the full version of the assembly.
        /// </summary>
        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Gets <see langword="true"/> if the reference is in the bin directory, as it would be if passed in
        /// via a library archive; otherwise, <see langword="false"/>.
        /// </summary>
        public bool InBinFolder
        {
            get { return _inBinFolder; }
        }

        /// <summary>
        /// Returns <see langword="true"/> if the value of the passed-in <see cref="System.Object"/> is an
        /// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AspReferenceInfo"/> object
        /// and the paths of the two objects are the same, ignoring case.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="System.Object"/> to compare to this <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.AspReferenceInfo"/> object.
        /// </param>
        public override bool Equals(Object obj)
        {
            // Two references are equal when their paths match ignoring case; name, version and
            // bin-folder flag are not compared.
            AspReferenceInfo otherRef = obj as AspReferenceInfo;
            if (otherRef == null)
                return false;
            return StringUtility.CompareNoCase(this._path, otherRef.Path);
        }

        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the path under the invariant ignore-case comparison that Equals uses.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(_path);
        }
    }
}
