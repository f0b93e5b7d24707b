/*
 * Holds a dock pane's captions, pane kind and active flag. It registers the pane with the command
 * dispatcher as it is constructed.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class PaneViewModelBase : ViewModelBase, IPaneViewModelBase
    {
        /// <summary>
        /// Uses the same text for the docked caption.
        /// </summary>
        public PaneViewModelBase(string caption, Pane paneType, IPaneCommandDispatcher paneCommandDispatcher)
            : this(caption, caption, paneType, paneCommandDispatcher)
        {
        }

        public PaneViewModelBase(string caption, string dockedCaption, Pane paneType, IPaneCommandDispatcher paneCommandDispatcher)
        {
            Caption = caption;
            TabCaption = caption;
            DockedCaption = dockedCaption;
            PaneType = paneType;
            // Registration runs last, so the dispatcher receives a pane whose properties are
            // already set.
            paneCommandDispatcher.RegisterPane(this);
        }

        public virtual string Caption { get; }

        public string TabCaption { get; }

        public string DockedCaption { get; }

        /// <summary>
        /// Virtual so the DevExpress POCO proxy can add change notification.
        /// </summary>
        public virtual bool IsActive { get; set; }

        public Pane PaneType { get; }
    }
}
