using NationalInstruments.PackageBuilder.Editor.Views;
using System.ComponentModel;
using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// A pane whose commands can be locked while asynchronous work runs. The cancel pair lets the
    /// view enable cancelling only while it makes sense.
    /// </summary>
    public interface IPaneWithCommandLocking : IPaneViewModelBase
    {
        /// <summary>
        /// Caption to show when the view is displaying the lock busy screen
        /// </summary>
        string BusyCaption { get; }
        
        /// <summary>
        /// True if the underlying ViewModel is busy
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// True if the underlying ViewModel is busy and commands should be deactivated
        /// </summary>
        bool IsLocked { get; }

        /// <summary>
        /// True if the underlying ViewModel is cancelling.
        /// This isn't mutually exclusive from Busy, but will be when it's locks the commands needed to cancel.
        /// </summary>
        bool IsCancelling { get; }

        // Methods
        void CancelAsyncAction();
        /// <summary>
        /// Command guard for CancelAsyncAction. Views should check it before invoking the cancel.
        /// </summary>
        bool CanCancelAsyncAction();
    }

    /// <summary>
    /// Base contract for every dockable pane. It raises PropertyChanged so that captions and active
    /// state stay bound.
    /// </summary>
    public interface IPaneViewModelBase : INotifyPropertyChanged
    {
        // Metadata of the current view - may change based on data available
        string Caption { get; }
        /// <summary>
        /// There are separate captions for tab and docked display, so each can be shorter or longer
        /// than Caption.
        /// </summary>
        string TabCaption { get; }
        string DockedCaption { get; }

        bool IsActive { get; set; }

        // Identity
        Pane PaneType { get; }
    }

    /// <summary>
    /// A pane that shows a tree of view models mirrored from models. TViewModel must be a
    /// reference-type tree node.
    /// </summary>
    public interface IPaneWithItemsViewModelBase<TViewModel, TModel> :
        IPaneWithCommandLocking,
        ISupportSelection,
        ISupportParentViewModel
    where TViewModel : class, ITreeNodeViewModel
    {
        /// <summary>
        /// The service this pane uses to learn about data updates.
        /// </summary>
        IDataUpdateService DataUpdateService { get; }

        /// <summary>
        /// Owns the tree of models and viewmodels that compose the secondary import tree and a count of items in the view
        /// </summary>
        IMirrorTreeViewModel<TViewModel, TModel> TreeViewModel { get; }
    }
}
