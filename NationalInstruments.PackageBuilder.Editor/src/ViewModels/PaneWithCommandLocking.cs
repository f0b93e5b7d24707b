/*
 * Tracks the application-wide command lock for one pane through messenger messages. A lock message
 * marks the pane locked, and also busy when its pane type is among the busy panes, optionally with
 * a new busy caption. An unlock clears both flags. A cancelling message sets IsCancelling until
 * the next lock arrives. Cancelling is forwarded to the command locking service and is offered
 * only while no cancel is already underway.
 */
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class PaneWithCommandLocking : PaneViewModelBase, IPaneWithCommandLocking
    {
        protected ICommandLockingService CommandLockingService { get; }

        public virtual string BusyCaption { get; protected set; } = "Busy...";

        public virtual bool IsBusy { get; protected set; }

        public virtual bool IsLocked { get; protected set; }

        public virtual bool IsCancelling { get; protected set; }

        public PaneWithCommandLocking(
            string caption,
            Pane paneType,
            IPaneCommandDispatcher paneCommandDispatcher,
            IMessenger messenger,
            ICommandLockingService commandLockingService)
            : this(caption, caption, paneType, paneCommandDispatcher, messenger, commandLockingService)
        { }

        public PaneWithCommandLocking(
            string caption,
            string dockedCaption,
            Pane paneType,
            IPaneCommandDispatcher paneCommandDispatcher,
            IMessenger messenger,
            ICommandLockingService commandCommandLockingService)
            : base(caption, dockedCaption, paneType, paneCommandDispatcher)
        {
            CommandLockingService = commandCommandLockingService;
            // Handlers are registered with this pane as recipient, so each pane instance receives
            // its own copy of every message.
            messenger.Register<CommandLockMessage>(this, OnCommandLockMessage);
            messenger.Register<CommandUnlockMessage>(this, OnCommandUnlockMessage);
            messenger.Register<CommandCancellingMessage>(this, OnCommandCancellingMessage);
        }

        public void CancelAsyncAction()
        {
            CommandLockingService?.CancelCurrentCommand();
        }

        public bool CanCancelAsyncAction()
        {
            // Returns false when no locking service was supplied.
            return
                !IsCancelling &&
                (CommandLockingService?.CanCancelCurrentCommand() ?? false);
        }

        protected virtual void OnCommandLockMessage(CommandLockMessage message)
        {
            // A new lock starts a new command, so any earlier cancelling state is cleared here;
            // unlocking leaves it untouched.
            IsCancelling = false;
            IsLocked = true;
            IsBusy = message.BusyPanes.Any(x => PaneType == x);
            // A null caption keeps the previous BusyCaption, which starts as "Busy..." and is not
            // reset on unlock.
            if (IsBusy && message.BusyCaption != null)
            {
                BusyCaption = message.BusyCaption;
            }
        }

        protected virtual void OnCommandUnlockMessage(CommandUnlockMessage message)
        {
            IsBusy = false;
            IsLocked = false;
        }

        protected virtual void OnCommandCancellingMessage(CommandCancellingMessage message)
        {
            IsCancelling = true;
        }
    }
}
