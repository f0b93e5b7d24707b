/*
 * A WPF user control that binds to itself so its markup can list the outdated projects kept in one
 * observable collection.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.WPFControls
{
    /// <summary>
    /// Interaction logic for UpdateProjectReferencesUserControl.xaml
    /// </summary>
    public partial class UpdateProjectReferencesUserControl : UserControl
    {
        /// <summary>
        /// The collection is never replaced, so callers fill it through OutdatedProjects and the
        /// bound view sees adds and removals.
        /// </summary>
        private readonly ObservableCollection<OutdatedProject> _outdatedProjectList = new ObservableCollection<OutdatedProject>();
        public UpdateProjectReferencesUserControl()
        {
            InitializeComponent();

            // Makes bindings resolve OutdatedProjects on this control.
            this.DataContext = this;
        }

        public ObservableCollection<OutdatedProject> OutdatedProjects
        {
            get
            {
                return _outdatedProjectList;
            }
        }
    }
}
