/*
 * Service object that turns incoming log calls into MessageLogged events and tracks whether the
 * client has signalled completion through a reset/set/wait event.
 */
using System;
using System.Threading;
using NationalInstruments.TestStand.InterProcessCommunication.Common;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;
using System.ServiceModel;

namespace LVDistInterface.InterProcessCommunication
{
    /// <summary>
    /// Single concurrency means WCF dispatches only one call at a time to this instance, so event
    /// handlers never run concurrently with each other or with OperationComplete. Single instance
    /// mode is what the hosting ServiceHost constructor needs.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class TellavioLogHandlerServerImpl : ITellavioLogMessageHandler
    {
        public event EventHandler<MessageLoggedEventArgs> MessageLogged;

        public void LogMessage(LogLevel level, int code, string message, LdiLogDetails details)
        {
            var loginMessage = new LdiLogMessage(level, code, message, details);
            MessageLogged?.Invoke(this, new MessageLoggedEventArgs(loginMessage));
        }

        /// <summary>
        /// Starts unsignalled and, once Set, stays signalled until Initialize resets it. A later
        /// wait without a reset therefore returns at once.
        /// </summary>
        private readonly ManualResetEventSlim _allMessagesLogged = new ManualResetEventSlim();

        public void OperationComplete()
        {
            _allMessagesLogged.Set();
        }

        public void Initialize()
        {
            _allMessagesLogged.Reset();
        }

        public void WaitForAllMessagesLogged()
        {
            // No timeout is given, so this blocks until OperationComplete arrives.
            _allMessagesLogged.Wait();
        }
    }
}
