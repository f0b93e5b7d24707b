using EnvDTE;
using System.Collections.ObjectModel;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls
{
    /// <summary>
    /// This class represents information about out-dated references that are associated with a project.
    /// </summary>
    public class OutdatedProject : BaseElement
    {
        private readonly Project _project;
        private readonly ObservableCollection<OutdatedReference> _outdatedReferenceList = new ObservableCollection<OutdatedReference>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OutdatedProject"/> class.
        /// </summary>
        public OutdatedProject()
        {
        }

        /// <summary>
        /// A project built with the parameterless constructor has no Project, and Name would then
        /// throw.
        /// </summary>
        internal OutdatedProject(Project project)
        {
            _project = project;
        }

        /// <summary>
        /// Gets the project that contains the references.
        /// </summary>
        public Project Project
        {
            get
            {
                return _project;
            }
        }

        /// <summary>
        /// Gets the name of the project that contains the references.
        /// </summary>
        public string Name
        {
            get
            {
                return _project.Name;
            }
        }

        /// <summary>
        /// Gets the details of out-dated references that are associated with a project.
        /// </summary>
        public ObservableCollection<OutdatedReference> OutdatedReferences
        {
            get
            {
                return _outdatedReferenceList;
            }
        }

        /// <summary>
        /// Copies the project's state to every reference, including null when the project is in the
        /// mixed state.
        /// </summary>
        internal override void UpdateCheckedStates()
        {
            // Uses IsCheckedInternal so each reference doesn't recount its siblings and reset this
            // project while the loop runs.
            foreach (var outdatedRef in OutdatedReferences)
            {
                outdatedRef.IsCheckedInternal = IsChecked;
            }
        }
    }
}
