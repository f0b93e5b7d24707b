/*
 * Runs the relay's service object through one logged message. A handler on MessageLogged collects
 * each message that LogMessage forwards. WaitForAllMessagesLogged blocks until OperationComplete
 * is called.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LVDistInterface.InterProcessCommunication;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;
using Xunit;

namespace LVDistInterface.Tests
{
    /// <summary>
    /// The relay's service object, called as the pipe host calls it (Mono's named-pipe transport
    /// does not carry these calls).
    /// </summary>
    public class LogRelayTests
    {
        [Fact]
        public void LoggedMessageReachesTheSubscribersAndCompletionReleasesTheWait()
        {
            var service = new TellavioLogHandlerServerImpl();
            var received = new List<LdiLogMessage>();
            service.MessageLogged += (sender, args) => received.Add(args.Message);
            service.Initialize();

            service.LogMessage(LogLevel.Warn, 7, "disk low", LdiLogDetails.CreateList("Files", new[] { "a.vi", "b.vi" }));
            // The wait blocks, so it runs on another thread. The 100 ms check shows it has not
            // returned before OperationComplete, and the later 5 s wait shows that
            // OperationComplete releases it.
            var wait = Task.Run(() => service.WaitForAllMessagesLogged());
            Assert.False(wait.Wait(100));
            service.OperationComplete();

            Assert.True(wait.Wait(5000));
            var message = Assert.Single(received);
            Assert.Equal(LogLevel.Warn, message.Level);
            Assert.Equal(7, message.Code);
            Assert.Equal("disk low", message.Message);
            // Details built with CreateList keep "Files" as their single column header.
            Assert.Equal(new[] { "Files" }, message.Details.ColumnHeaders);
        }
    }
}
