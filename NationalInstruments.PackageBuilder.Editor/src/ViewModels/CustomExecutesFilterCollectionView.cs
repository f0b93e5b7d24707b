/*
 * Supplies the six step-and-schedule choices that decide which custom executes are shown. The view
 * is built over one static list of selections, grouped into Install and Uninstall by each
 * selection's Group. Its current item is what CurrentStep and CurrentSchedule report to the list
 * that filters on them. Each selection also gives a display Name for its pair.
 */
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class CustomExecutesFilterCollectionView : ListCollectionView
    {
        public CustomExecutesFilterCollectionView()
            : base(Items)
        {
            // Grouping on the Group property splits the six selections into two groups of three,
            // Install first and then Uninstall.
            GroupDescriptions.Add(new PropertyGroupDescription("Group"));
        }

        /// <summary>
        /// Sealed, so the virtual call in the constructor can only reach this body, which just
        /// returns the base collection.
        /// </summary>
        public sealed override ObservableCollection<GroupDescription> GroupDescriptions => base.GroupDescriptions;

        /// <summary>
        /// Defaults to the third selection, Install with PostAll. This is separate from the view's
        /// current item, which is what CurrentStep reads.
        /// </summary>
        public CustomExecutesFilterSelection SelectedFilter { get; set; }  = Items.ElementAt(2);

        /// <summary>
        /// Static, so it already exists when the constructor passes it to the base class. The order
        /// here is the order in which the selections appear within each group.
        /// </summary>
        private static readonly List<CustomExecutesFilterSelection> Items = new List<CustomExecutesFilterSelection>
        {
            new CustomExecutesFilterSelection
            {
                Step = StepType.Install,
                Schedule = ScheduleType.Pre
            },

            new CustomExecutesFilterSelection
            {
                Step = StepType.Install,
                Schedule = ScheduleType.Post
            },

            new CustomExecutesFilterSelection
            {
                Step = StepType.Install,
                Schedule = ScheduleType.PostAll
            },

            new CustomExecutesFilterSelection
            {
                Step = StepType.Uninstall,
                Schedule = ScheduleType.Pre
            },

            new CustomExecutesFilterSelection
            {
                Step = StepType.Uninstall,
                Schedule = ScheduleType.Post
            },

            new CustomExecutesFilterSelection
            {
                Step = StepType.Uninstall,
                Schedule = ScheduleType.PostAll
            }
        };

        /// <summary>
        /// Casts the selection the view is positioned on, so a current item must exist. With none,
        /// the cast yields null and reading Step throws.
        /// </summary>
        public StepType CurrentStep => ((CustomExecutesFilterSelection) CurrentItem).Step;

        public ScheduleType CurrentSchedule => ((CustomExecutesFilterSelection) CurrentItem).Schedule;
    }

    public class CustomExecutesFilterSelection
    {
        public StepType Step { get; set; }

        public ScheduleType Schedule { get; set; }

        public string Name
        {
            get
            {
                if (Step == StepType.Install && Schedule == ScheduleType.Pre)
                {
                    return "Pre Install";
                }

                if (Step == StepType.Install && Schedule == ScheduleType.Post)
                {
                    return "Post Install";
                }

                if (Step == StepType.Install && Schedule == ScheduleType.PostAll)
                {
                    return "Post All Install";
                }

                if (Step == StepType.Uninstall && Schedule == ScheduleType.Pre)
                {
                    return "Pre Uninstall";
                }

                if (Step == StepType.Uninstall && Schedule == ScheduleType.Post)
                {
                    return "Post Uninstall";
                }

                if (Step == StepType.Uninstall && Schedule == ScheduleType.PostAll)
                {
                    return "Post All Uninstall";
                }

                // Any pair other than the six above has no name.
                return null;
            }
        }

        public string Group
        {
            get
            {
                switch (Step)
                {
                    case StepType.Install:
                        return "Install";
                    case StepType.Uninstall:
                        return "Uninstall";
                    default:
                        return null;
                }
            }
        }
    }
}
