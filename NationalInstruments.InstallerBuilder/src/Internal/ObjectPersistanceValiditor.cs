using System.Xml;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// This class is used for validation of the deserialized object instance.
    /// If any cut-off happens in the Xml File then the instance may belong to 
    /// basic type instead of the actual object that should have been deserialized
    /// for that particular step. So Installer set validation flag in the file 
    /// initially and it will validate the persistence object loaded at the last 
    /// step of  loading file.
    /// </summary>
    internal class ObjectPersistanceValiditor
    {
        bool _isLoadedFromXmlFile;
        object _faultyObject;
        bool _isValid = true;

        string _errorMessage = "";

        /// <summary>
        /// Default PersistanceValidator which doesnt interfere with the whole Persistance architecture
        /// </summary>
        public readonly static ObjectPersistanceValiditor Default = new ObjectPersistanceValiditor();

        /// <summary>
        /// Only the shared Default uses this constructor, so Default is always valid and not marked
        /// as loaded from a file.
        /// </summary>
        private ObjectPersistanceValiditor()
        {
            _isLoadedFromXmlFile = false;
        }

        internal ObjectPersistanceValiditor(string errorMessage = "", object faultyObject = null)
        {
            // Every instance built through this constructor is invalid and marked as loaded from a
            // file, so creating one always reports a failure, optionally with the object at fault.
            _isValid = false;
            _isLoadedFromXmlFile = true;

            _errorMessage = errorMessage;
            _faultyObject = faultyObject;
        }

        internal bool IsValid
        {
            get
            {
                return _isValid;
            }
        }

        internal string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
        }

        internal bool IsLoadedFromXmlFile
        {
            get
            {
                return _isLoadedFromXmlFile;
            }
        }

        internal object FaultyObject
        {
            get
            {
                return _faultyObject;
            }
        }
       
    }
}
