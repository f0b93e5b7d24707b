using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Service that runs locking commands one at a time.
    /// </summary>
    public interface ICommandLockingService
    {
        Task ExecuteCommandAsync(LockingCommand paneAction);
        void CancelCurrentCommand();
        bool CanCancelCurrentCommand();
        /// <summary>
        /// CancelCurrentCommand acts on the running command; this one acts on the queue.
        /// </summary>
        void CancelCommandQueue();
    }
}
