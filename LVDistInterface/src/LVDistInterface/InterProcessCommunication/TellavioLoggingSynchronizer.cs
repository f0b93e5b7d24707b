/*
 * Scopes one call so that its log output is fully delivered before the scope ends. Construction
 * resets the server's completion signal. Disposal opens a client channel to the same pipe, sends
 * OperationComplete, and blocks until the server has received it. Typical use is a using block
 * around the call whose log messages should be awaited.
 */
using System;
using System.ServiceModel;
using NationalInstruments.TestStand.InterProcessCommunication.Common;

namespace LVDistInterface.InterProcessCommunication
{
    public sealed class TellavioLoggingSynchronizer : IDisposable
    {
        private TellavioLogHandlerServer Server { get; }

        public TellavioLoggingSynchronizer(TellavioLogHandlerServer server)
        {
            Server = server;
            // This reset must happen before the call starts; otherwise a signal left over from an
            // earlier call would end the wait immediately.
            Server.PrepareCall();
        }

        private void ReleaseUnmanagedResources()
        {
            // The outer try swallows every failure, so disposal never throws. If OperationComplete
            // itself fails, the wait is skipped.
            try
            {
                var messageBinding = TellavioLogHandlerConstants.GetBinding();
                var endPointAddress = new EndpointAddress(TellavioLogHandlerConstants.ServicePipeAddress);
                var messageChannel =
                    ChannelFactory<ITellavioLogMessageHandler>.CreateChannel(messageBinding, endPointAddress);

                try
                {
                    // Send a message to the server to signal that the call is finished
                    messageChannel.OperationComplete();
                    Server.WaitForAllMessagesLogged();
                }
                finally
                {
                    // A channel left open is closed gracefully, and one in any other state is
                    // aborted. If Close throws, Abort is used as a fallback so the channel is not
                    // left half-open.
                    var channelObject = (ICommunicationObject)messageChannel;
                    try
                    {
                        if (channelObject.State == CommunicationState.Opened)
                        {
                            channelObject.Close();
                        }
                        else
                        {
                            channelObject.Abort();
                        }
                    }
                    catch (Exception)
                    {
                        channelObject.Abort();
                    }
                }
            }
            catch (Exception)
            {
                // We cannot throw here as the exception will not be caught
            }
        }

        private void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so the completion sequence
            // does not run a second time from the finalizer thread.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// If the object is never disposed, the finalizer runs the same channel call and wait.
        /// </summary>
        ~TellavioLoggingSynchronizer()
        {
            Dispose(false);
        }
    }
}
