/*
 * Hosts a TellavioLogHandlerServerImpl instance as a WCF service on the pipe address from
 * TellavioLogHandlerConstants, and exposes its log event and completion wait. The host opens in
 * the constructor, so messages can arrive as soon as construction returns. A call is bracketed by
 * PrepareCall, which clears the completion signal, and WaitForAllMessagesLogged, which blocks
 * until a client reports OperationComplete. TellavioLoggingSynchronizer drives that pair.
 */
using System;
using System.ServiceModel;
using NationalInstruments.TestStand.InterProcessCommunication.Common;

namespace LVDistInterface.InterProcessCommunication
{
    public sealed class TellavioLogHandlerServer : IDisposable
    {
        /// <summary>
        /// Subscriptions go straight to the hosted instance, so handlers are invoked by whatever
        /// thread the service uses to dispatch LogMessage.
        /// </summary>
        public event EventHandler<MessageLoggedEventArgs> MessageLogged
        {
            add => Singleton.MessageLogged += value;
            remove => Singleton.MessageLogged -= value;
        }

        private ServiceHost ServiceHost { get; }
        private TellavioLogHandlerServerImpl Singleton { get; }

        public TellavioLogHandlerServer()
        {
            Singleton = new TellavioLogHandlerServerImpl();
            // Passing an instance rather than a type makes every incoming call use this one
            // object; WCF requires the service to be marked InstanceContextMode.Single for this
            // constructor.
            ServiceHost = new ServiceHost(Singleton);
            var serverBinding = TellavioLogHandlerConstants.GetBinding();
            ServiceHost.AddServiceEndpoint(typeof(ITellavioLogMessageHandler), serverBinding,
                TellavioLogHandlerConstants.ServicePipeAddress);
            ServiceHost.Open();
        }

        public void PrepareCall()
        {
            Singleton.Initialize();
        }

        public void WaitForAllMessagesLogged()
        {
            Singleton.WaitForAllMessagesLogged();
        }

        public void Dispose()
        {
            // Close is attempted before the explicit Dispose of the host.
            ServiceHost?.Close();
            ((IDisposable) ServiceHost)?.Dispose();
        }
    }
}
