/*
 * Runs queued commands one at a time on a single background consumer thread. ExecuteCommandAsync
 * enqueues a LockingCommand and waits on its completion handle. For each command, the consumer
 * sends a lock message for its busy panes, optionally asks for a pane to be shown, and runs the
 * function with its own cancellation token. It then holds the lock for at least one second unless
 * cancelled, and unlocks once the queue is empty. CancelCurrentCommand cancels the running
 * command, and CancelCommandQueue stops the consumer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// One unit of queued work; the caller that enqueued it waits on CompletedHandle.
    /// </summary>
    public class LockingCommand
    {
        public IEnumerable<Pane> BusyPanes
        {
            get;
        }

        public Pane? PaneToShow
        {
            get;
            set;
        }

        public string BusyCaption
        {
            get;
            set;
        }

        public Func<CancellationToken, Task> FunctionToExecute
        {
            get;
        }

        public LockingCommand(Func<CancellationToken, Task> functionToExecute, Pane busyPane) : this(functionToExecute, new[] { busyPane })
        {
        }

        /// <summary>
        /// Set by MarkComplete once the function has ended in any way, and also for commands still
        /// queued when the consumer stops before disposal.
        /// </summary>
        public ManualResetEventSlim CompletedHandle
        {
            get;
        } = new ManualResetEventSlim();

        public LockingCommand(Func<CancellationToken, Task> functionToExecute, IEnumerable<Pane> busyPanes)
        {
            FunctionToExecute = functionToExecute;
            BusyPanes = busyPanes;
        }

        public void MarkComplete()
        {
            CompletedHandle.Set();
        }
    }

    public class CommandLockingService : ICommandLockingService, IDisposable
    {
        private readonly BlockingCollection<LockingCommand> _commandQueue = new BlockingCollection<LockingCommand>();
        private readonly IMessenger _messenger;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        private bool _disposed;
        /// <summary>
        /// Non-null only while a command runs or sits in its minimum-lock delay;
        /// CanCancelCurrentCommand reads it.
        /// </summary>
        private CancellationTokenSource _currentCommandCancellationToken;

        public CommandLockingService(IMessenger messenger)
        {
            _messenger = messenger;

            new Thread(async () => await ObserveCommandQueueAsync(_tokenSource.Token)).Start();
        }

        public async Task ExecuteCommandAsync(LockingCommand paneAction)
        {
            _commandQueue.Add(paneAction);

            // The wait occupies a thread-pool thread, so the caller resumes only after the command
            // and its minimum lock time are done.
            await Task.Run(() => { paneAction.CompletedHandle.Wait(); });
        }

        public void CancelCurrentCommand()
        {
            // The cancelling message goes out even when nothing is running; the cancel also cuts
            // short the minimum-lock delay.
            _messenger.Send(new CommandCancellingMessage());
            _currentCommandCancellationToken?.Cancel();
        }

        public bool CanCancelCurrentCommand()
        {
            return _currentCommandCancellationToken != null;
        }

        public void CancelCommandQueue()
        {
            // Mark the blocking collection as done so that when the queue is empty, the
            // queue observing thread will resume execution and gracefully end
            _commandQueue.CompleteAdding();
            // Cancelling also stops the consumer at its next take rather than after the queue
            // drains; its finally block then releases the skipped commands.
            _tokenSource.Cancel();
        }

        private async Task ObserveCommandQueueAsync(CancellationToken queueToken)
        {
            try
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                foreach (var paneCommand in _commandQueue.GetConsumingEnumerable(queueToken))
                {
                    // A new source per command limits a cancel to the command now running.
                    _currentCommandCancellationToken = new CancellationTokenSource();
                    _messenger.Send(new CommandLockMessage(paneCommand.BusyPanes, paneCommand.BusyCaption));

                    if (paneCommand.PaneToShow.HasValue)
                    {
                        _messenger.Send(new ShowPaneMessage(paneCommand.PaneToShow.Value));
                    }

                    stopwatch.Restart();
                    try
                    {
                        await paneCommand.FunctionToExecute(_currentCommandCancellationToken.Token);
                    }
                    catch (OperationCanceledException) // not a full catch all. Allows exceptions to bubble up.
                    {
                    }
                    finally
                    {
                        try
                        {
                            var elapsedTime = stopwatch.ElapsedMilliseconds;
                            // Pads short commands to one second: a command taking 300 ms is
                            // followed by a 700 ms delay.
                            if (elapsedTime < 1000 && _currentCommandCancellationToken != null)
                            {
                                await Task.Delay(1000 - (int) elapsedTime, _currentCommandCancellationToken.Token);
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        finally
                        {
                            _currentCommandCancellationToken = null;
                            // Unlocking only when nothing is queued keeps the panes locked across
                            // back-to-back commands.
                            if (_disposed || _commandQueue.Count == 0)
                            {
                                _messenger.Send(new CommandUnlockMessage());
                            }

                            // Sits in the innermost finally, so the caller is released even when
                            // the function throws something other than a cancellation.
                            paneCommand.MarkComplete();
                        }
                    }

                    if (_disposed) break;
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Releases callers of commands that were still queued when the loop stopped.
                while (!_disposed && _commandQueue.TryTake(out var pendingCommand))
                {
                    pendingCommand.MarkComplete();
                }
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Disposes of the <see cref="BlockingCollection{T}" /> and the cancellation token
        ///     sources that are instantiated in this class.
        /// </summary>
        /// <param name="disposing">True if class is being disposed of, false if finalizing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                _commandQueue?.Dispose();
                _tokenSource?.Dispose();
                _currentCommandCancellationToken?.Dispose();
                _currentCommandCancellationToken = null;
            }

            _disposed = true;
        }
        #endregion
    }
}
